/*
 * Carries the same site fields as LoadListOfSearchSitesResult, plus siteorder, a non-nullable int
 * that reads 0 if never set.
 */
namespace LorsaRo.Models.QueryResults
{
    public class LoadListOfSitesResult
    {
        public int IDSite { get; set; }
        public string? Libelle { get; set; }
        public int? IDFParent { get; set; }
        public int? Type_Site { get; set; }
        public int? Statut_Site { get; set; }
        public string? Autres_Infos { get; set; }
        public int siteorder { get; set; }
    }
}
