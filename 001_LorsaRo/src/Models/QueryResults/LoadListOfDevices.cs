/*
 * Describes one device with its status, site, label, ImmatDevice and type label. siteorder is a
 * non-nullable int that is 0 when unset.
 */
namespace LorsaRo.Models.QueryResults
{
    public class LoadListOfDevices
    {
        public int IDDevice { get; set; }
        public int? Statut_Device { get; set; }
        public int? IDFSite { get; set; }
        public int siteorder { get; set; }
        public string? Libelle_Device { get; set; }
        public string? ImmatDevice { get; set; }
        public string? Type_Libelle { get; set; }
    }
}
