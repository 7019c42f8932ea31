/*
 * Carries one row that combines device fields (IDDevice, Libelle_Device, ImmatDevice and a
 * nullable Statut_Device) with IDFCompte, LibCompte and IDSite.
 */
namespace LorsaRo.Models.QueryResults
{
    /// <summary>
    /// Résultat de la requête GetDevicePropWithIsSuperUserProperties.
    /// </summary>
    public class GetDevicePropWithIsSuperUserProperties
    {
        public int IDDevice { get; set; }
        public string Libelle_Device { get; set; }
        public int? Statut_Device { get; set; }
        public string ImmatDevice { get; set; }
        public int IDFCompte { get; set; }
        public string LibCompte { get; set; }
        public int IDSite { get; set; }
    }
}
