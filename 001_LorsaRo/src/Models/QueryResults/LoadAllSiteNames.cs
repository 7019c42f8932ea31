/*
 * Lists one site's IDSite, Libelle, _Permalink and Adresse, and every text field is nullable.
 */
namespace LorsaRo.Models.QueryResults
{
    public class LoadAllSiteNames
    {
        public int IDSite { get; set; }
        public string? Libelle { get; set; }
        public string? _Permalink { get; set; }
        public string? Adresse { get; set; }
    }
}
