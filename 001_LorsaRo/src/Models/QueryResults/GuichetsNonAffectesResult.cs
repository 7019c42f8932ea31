/*
 * Describes one IDGuichet with its label, code, status and site.
 */
namespace LorsaRo.Models.QueryResults
{
    public class GuichetsNonAffectesResult
    {
        public int IDGuichet { get; set; }
        /// <summary>
        /// Initialised with null! only to silence nullable warnings; the value stays null until it
        /// is assigned, despite the non-nullable string type.
        /// </summary>
        public string Libelle_Guichet { get; set; } = null!;
        public string? Code_Guichet { get; set; }
        public int? Statut_Guichet { get; set; }
        public int IDFSite { get; set; }
    }
}
