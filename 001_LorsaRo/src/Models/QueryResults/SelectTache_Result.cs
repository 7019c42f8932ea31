/*
 * Describes one IDTache with its account, label, code, Infos, numeric status and type beside the
 * text Type and Statut, audit fields, an optional AmplitudeRDV, and the free-text AdditionalInfos
 * and TaskProperties.
 */
namespace LorsaRo.Models.QueryResults
{
    public class SelectTache_Result
    {
        public int IDTache { get; set; }
        public int IDFCompte { get; set; }
        public string? Libelle { get; set; }
        public string? Code_Tache { get; set; }
        public string? Infos { get; set; }
        public int? Statut_Tache { get; set; }
        public int? Type_Tache { get; set; }
        public DateTime? Date_Creation { get; set; }
        public DateTime? Date_Modification { get; set; }
        public string? Auteur { get; set; }
        public string? Type { get; set; }
        public string? Statut { get; set; }
        /// <summary>
        /// A nullable int, so null stays distinct from 0.
        /// </summary>
        public int? AmplitudeRDV { get; set; }
        public string? AdditionalInfos { get; set; }
        /// <summary>
        /// Kept as a raw string that this class does not parse.
        /// </summary>
        public string? TaskProperties { get; set; }
    }
}
