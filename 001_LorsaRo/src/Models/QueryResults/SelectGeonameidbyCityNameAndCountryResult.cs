/*
 * Pairs a geonameid with an ordering int, and both are 0 when unset.
 */
namespace LorsaRo.Models.QueryResults
{
    public class SelectGeonameidbyCityNameAndCountryResult
    {
        public int geonameid { get; set; }
        public int ordering { get; set; }
    }
}
