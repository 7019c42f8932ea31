/*
 * Describes one device row with a non-nullable IDDevice and nullable site, label, ImmatDevice,
 * type and status values.
 */
namespace LorsaRo.Models.QueryResults
{
    public class GetItemToAssociate
    {
        public int IDDevice { get; set; }
        public int? IDFSite { get; set; }
        public string? Libelle_Device { get; set; }
        public string? ImmatDevice { get; set; }
        public int? Type_Device { get; set; }
        public int? Statut_Device { get; set; }
    }
}
