/*
 * Carries one autocomplete match: the FullCity text and its integer GeonameId.
 */
namespace LorsaRo.Models.QueryResults
{
    /// <summary>
    /// Résultat de <c>rqt_get_city_autocomplete</c>.
    /// </summary>
    public sealed class CityAutoCompleteResult
    {
        public string FullCity { get; set; }
        public int GeonameId { get; set; }
    }
}
