/*
 * Describes one row tying an IDFTache to an IDFGuichet and IDSite, with Libelle_Guichet,
 * SiteLibelle, SiteProperties and SiteTimeZone text, IDFCompte and Code_Tache.
 */
namespace LorsaRo.Models.QueryResults
{
    public class SelectbyIDAgentResult
    {
        public int IDFTache { get; set; }
        /// <summary>
        /// IDFAffectation and TypeLienTache are nullable while the other ids are not, so a row may
        /// lack these two.
        /// </summary>
        public int? IDFAffectation { get; set; }
        public int IDFGuichet { get; set; }
        public string? Libelle_Guichet { get; set; }
        public string? SiteLibelle { get; set; }
        public int IDSite { get; set; }
        public int? TypeLienTache { get; set; }
        public string? SiteProperties { get; set; }
        public string? SiteTimeZone { get; set; }
        public int IDFCompte { get; set; }
        public string? Code_Tache { get; set; }
    }
}
