/*
 * Describes one IDSite with its account, label, code, postal address, and Infos, ScrollText and
 * Autres_Infos text. It also holds numeric status and type beside the text Type and Statut, audit
 * fields, an optional IDFParent, country code, time zone and _Permalink.
 */
namespace LorsaRo.Models.QueryResults
{
    public class SelectSiteResult
    {
        public int IDSite { get; set; }
        /// <summary>
        /// Only IDSite and IDFCompte are non-nullable, and every other field may be null.
        /// </summary>
        public int IDFCompte { get; set; }
        public string? Libelle { get; set; }
        public string? Code_Site { get; set; }
        public string? Adresse { get; set; }
        public string? Code_Postal { get; set; }
        public string? Ville { get; set; }
        public string? Pays { get; set; }
        public string? Infos { get; set; }
        public string? ScrollText { get; set; }
        public string? Autres_Infos { get; set; }
        public int? Statut_Site { get; set; }
        public int? Type_Site { get; set; }
        public DateTime? Date_Creation { get; set; }
        public DateTime? Date_Modification { get; set; }
        public string? Auteur { get; set; }
        public string? Type { get; set; }
        public string? Statut { get; set; }
        public int? IDFParent { get; set; }
        public string? SiteCountryCode { get; set; }
        /// <summary>
        /// Plain text, which this class neither parses nor validates.
        /// </summary>
        public string? SiteTimeZone { get; set; }
        public string? _Permalink { get; set; }
    }
}
