/*
 * Describes one site with nullable IDFParent, type and status values and free-text Autres_Infos.
 * It has the fields of LoadListOfSitesResult except siteorder.
 */
namespace LorsaRo.Models.QueryResults
{
    public class LoadListOfSearchSitesResult
    {
        public int IDSite { get; set; }
        public string? Libelle { get; set; }
        public int? IDFParent { get; set; }
        public int? Type_Site { get; set; }
        public int? Statut_Site { get; set; }
        public string? Autres_Infos { get; set; }
    }
}
