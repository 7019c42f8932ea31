/*
 * Describes one IDGuichet with its site, label, code, Infos, numeric status and type, audit dates
 * and Auteur, plus the text fields Type, Statut and Site. Its properties match SelectGuichetResult
 * one for one.
 */
namespace LorsaRo.Models.QueryResults
{
    public class SelectGuichetForDisplayResult
    {
        public int IDGuichet { get; set; }
        public int IDFSite { get; set; }
        public string? Libelle_Guichet { get; set; }
        public string? Code_Guichet { get; set; }
        public string? Infos { get; set; }
        public int? Statut_Guichet { get; set; }
        public int? Type_Guichet { get; set; }
        public DateTime? Date_Creation { get; set; }
        public DateTime? Date_Modification { get; set; }
        public string? Auteur { get; set; }
        public string? Type { get; set; }
        public string? Statut { get; set; }
        public string? Site { get; set; }
    }
}
