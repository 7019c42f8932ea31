/*
 * Describes one site with its account, label, code and postal address fields. IDFParent is
 * nullable, so a site may carry no IDFParent value.
 */
namespace LorsaRo.Models.QueryResults
{
    public class GetSiteByIDCompteAndTypeSiteOrStatutSite
    {
        public int IDSite { get; set; }
        public int IDFCompte { get; set; }
        public string? Libelle { get; set; }
        public string? Code_Site { get; set; }
        public string? Adresse { get; set; }
        public int? IDFParent { get; set; }
        public string? Code_Postal { get; set; }
        public string? Ville { get; set; }
    }
}
