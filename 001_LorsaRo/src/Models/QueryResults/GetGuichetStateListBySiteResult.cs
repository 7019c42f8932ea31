/*
 * Holds one row of IDGuichet, IDFSite and related fields; only the two key integers are
 * non-nullable, and they read 0 when never assigned.
 */
namespace LorsaRo.Models.QueryResults
{
    public class GetGuichetStateListBySiteResult
    {
        public int IDGuichet { get; set; }
        public int IDFSite { get; set; }
        public string? Libelle_Guichet { get; set; }
        public string? Code_Guichet { get; set; }
        public int? Statut_Guichet { get; set; }
        public int? Type_Guichet { get; set; }
        public int? StateGuichet { get; set; }
        public DateTime? UpdateDate { get; set; }
        public string? Identifiant { get; set; }
    }
}
