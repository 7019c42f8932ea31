/*
 * Describes one device together with its site label, its Infos and Properties text, and creation,
 * modification and Auteur audit fields.
 */
namespace LorsaRo.Models.QueryResults
{
    public class GetPlayerVersionsByIDFCompte
    {
        public int IDDevice { get; set; }
        /// <summary>
        /// Nullable, so a device can be held without any IDFSite.
        /// </summary>
        public int? IDFSite { get; set; }
        public string? Libelle_Device { get; set; }
        public string? ImmatDevice { get; set; }
        /// <summary>
        /// Infos and Properties are plain strings, and this class parses no structure inside them.
        /// </summary>
        public string? Infos { get; set; }
        public string? Properties { get; set; }
        public int? Type_Device { get; set; }
        public int? Statut_Device { get; set; }
        public DateTime? Date_Creation { get; set; }
        public DateTime? Date_Modification { get; set; }
        public string? Auteur { get; set; }
        public string? Libelle_Site { get; set; }
    }
}
