using LorsaRo.Models.QueryResults;

namespace LorsaRo.Interfaces.Repository
{
    /// <summary>
    /// Contract for city lookup and import.
    /// </summary>
    public interface IGeoNames_CitiesRepository
    {
        /// <summary>
        /// Get city auto complete
        /// </summary>
        /// <returns>IEnumerable&lt;string&gt; citiesFound</returns>
        Task<IEnumerable<string>> GetCityAutoComplete(int count,string prefixText);

        /// <summary>
        /// Get city auto complete avec id et countrycode
        /// </summary>
        /// <returns>citiesFound</returns>
        Task<IEnumerable<CityAutoCompleteResult>> GetCityAutoCompleteWithId(int count, string prefixText);

        /// <summary>
        /// Return the count of rows in the table
        /// </summary>
        Task<int> GetCountFromTable();

		/// <summary>
		/// Import the cities in DB.
		/// </summary>
		/// <param name="UnPaquet">the list of cities</param>
		Task<int> ImportCities(string UnPaquet);

        /// <summary>
        /// loc, country and city together narrow the match; more than one geonameid may come back.
        /// </summary>
        Task<IEnumerable<LorsaRo.Models.QueryResults.SelectGeonameidbyCityNameAndCountryResult>> SelectGeonameidbyCityNameAndCountry(string loc, string country, string city);
    }
}
