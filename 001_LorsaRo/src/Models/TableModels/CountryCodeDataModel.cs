/*
 * Pairs a country code with its country name, both strings.
 */
namespace LorsaRo.Models.TableModels
{
    public class CountryCodeDataModel
    {
        public string CountryCD { get; set; }
        public string CountryName { get; set; }
    }
}
