/*
 * Holds four settable values per row: IDsite and IDCompte as non-nullable ints, and DefaultLNG and
 * SiteLibelle as strings.
 */
namespace LorsaRo.Models.QueryResults
{
    public class GetTargetSitesResult
    {
        public string DefaultLNG { get; set; }
        public int IDsite { get; set; }
        public string SiteLibelle { get; set; }
        public int IDCompte { get; set; }
        
    }

}
