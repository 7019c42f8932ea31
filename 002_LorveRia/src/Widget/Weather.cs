/*
 * Fetches a multi-day weather forecast as XML, caches it and turns it into display objects.
 * GetWeatherAsync builds the request through GetURLWeather, either to a local handler under
 * BaseURL or straight to the provider with the API key, and stores a valid response in the shared
 * cache object, keyed by location, optional GeoNames id and language. GetCurrentConditions reads
 * the first forecast day of that document and GetForecast reads the days after it. Both fill
 * WeatherConditions with rounded values followed by localized unit suffixes. GetBelvarioEphemeride
 * is independent: it looks up a per-day text in resources by month and day.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using LorveRia.CommonResources;
using LorveRia.Controller;
using LorveRia.Web;
using LorsaRo.DTO.Weather;
using LorsaRo.Extensions;

namespace LorveRia.Widget
{
    public class Weather
    {

        /// <summary>
        /// When this stays empty and BaseURL is set, GetURLWeather sends requests to the local
        /// handler instead of the provider.
        /// </summary>
        public string WeatherAPIKey { get; set; } = string.Empty;
        /// <summary>
        /// {0} receives the API key, {1} the location or id and {3} the language code;
        /// GetURLWeather swaps the q parameter for id when the target is numeric.
        /// </summary>
        public const string URLDefaultMeteoProvider = "http://api.openweathermap.org/data/2.5/forecast/daily?APPID={0}&q={1}&lang={3}&&units=metric&mode=xml";
        public const string DefaultCity = "Paris, FRANCE";
        public const int DefaultDayNumberForeCast = 4;
        /// <summary>
        /// Days requested from the provider: the first day feeds GetCurrentConditions and the
        /// remaining ones feed GetForecast.
        /// </summary>
        private const int num_of_days = 9;

        /// <summary>
        /// Appended to BaseURL: {0} is the already URL-encoded location and {1} the two-letter
        /// language.
        /// </summary>
        private const string URLParamMeteo = "httphandlers/HandlerMeteo.ashx?Location={0}&lng={1}";
        /// <summary>
        /// Requête forcée sur un identifiant d'unité géographique (GeoNames) précis
        /// </summary>
        /// <remarks>
        /// Permet de lever l'ambiguïté lorsque plusieurs communes portent le même nom
        /// </remarks>
        private const string URLParamMeteoWithId = "httphandlers/HandlerMeteo.ashx?Location={0}&lng={1}&GeonameId={2}";
        private const string URLParamEphemeride = "httphandlers/HandlerEphemeride.ashx?LNG={0}&Mois={1}&Jour={2}";
        public string BaseURL { get; set; } = string.Empty;

        public Weather() { }

        public Weather(string basesiteurl)
        {
            BaseURL = basesiteurl;
        }

        public Weather(string key, string basesiteurl)
        {
            WeatherAPIKey = key;
            BaseURL = basesiteurl;
        }

        public string GetBelvarioEphemeride(string LNG, Int16 mois, Int16 jour)
        {
            // Resolves the two-letter code to a culture; when no culture is found the method
            // answers "N/A" without a resource lookup.
            CultureInfo currCultzInternal = UseFullItems.GetCultureByTwoLetterISOLanguageName(LNG);

            if (currCultzInternal != null)
            {
                // Zero-padded key, e.g. mois 3 and jour 7 give "03_07"; ResourceManager returns
                // null when no such key exists for that culture.
                string ephemkey = mois.ToString("D2") + "_" + jour.ToString("D2");
                return ResourceEphemeride.ResourceManager.GetString(ephemkey, currCultzInternal);
            }
            else
            {
                return "N/A";
            }
        }

        /// <summary>
        /// Génère l'URL appelée afin de récupérer le bulletin meteo
        /// </summary>
        /// <remarks>
        /// L'id, s'il est renseigné, prime sur {Location} ; en son absence, {Location} est utilisé.
        /// </remarks>
        private string GetURLWeather(string webserviceWeather, string weatherKey, string location, int daysnum, string lng, string geonameId)
        {
            string rururl = string.Empty;
            bool hasGeonameId = !string.IsNullOrWhiteSpace(geonameId);

            // The local handler is used only when BaseURL is set and no API key is configured; any
            // other combination calls the provider template with weatherKey.
            if (!string.IsNullOrEmpty(this.BaseURL) && string.IsNullOrEmpty(WeatherAPIKey))
            {
                rururl = this.BaseURL + (hasGeonameId
                    ? string.Format(URLParamMeteoWithId, location, lng, geonameId)
                    : string.Format(URLParamMeteo, location, lng));
            }
            else
            {
                // A non-blank geonameId takes precedence over the location text.
                string target = hasGeonameId ? geonameId : location;
                rururl = string.Format(webserviceWeather, weatherKey, target, daysnum.ToString(),
                    lng.ToLower());

                // A purely numeric target, e.g. geonameId "123", turns "&q=123" into "&id=123"; a
                // location made only of digits takes the same path.
                if (int.TryParse(target, out _))
                {
                    rururl = rururl.Replace("&q=", "&id=");
                }
            }

            return rururl;
        }

        public async System.Threading.Tasks.Task<XmlDocument> GetWeatherAsync(string location, System.Globalization.CultureInfo cul)
        {
            return await GetWeatherAsync(location, null, cul).ConfigureAwait(false);
        }

        /// <summary>
        /// Méteo par texte de ville, ou par identifiant d'unité géographique.
        /// </summary>
        /// <param name="geonameId">identifiant d'unité géographique (GeoNames) ; null/vide = requête nominale par ville</param>
        public async System.Threading.Tasks.Task<XmlDocument> GetWeatherAsync(string location, string geonameId, System.Globalization.CultureInfo cul)
        {
            XmlDocument xmlCond = null;
            // Raw location with commas and spaces turned into underscores, then the optional id,
            // then the language: "Paris, FRANCE" in French gives "Weather_Paris__FRANCEfr", and
            // with id 123 "Weather_Paris__FRANCE_id123fr".
            string cachekey = "Weather_" + location.Replace(",", "_").Replace(" ", "_") + (string.IsNullOrWhiteSpace(geonameId) ? string.Empty : "_id" + geonameId) + cul.TwoLetterISOLanguageName.ToLower();

            if (UseFullItems.GetCacheObject()[cachekey] == null)
            {
                // Only the URL receives the encoded location; the cache key above is built from
                // the raw text.
                xmlCond = await ConnectionWeb.ReadWebServiceAsXmlDocAsync(GetURLWeather(Weather.URLDefaultMeteoProvider, WeatherAPIKey, location.StrUrlEncode(), Weather.num_of_days, cul.TwoLetterISOLanguageName.ToLower(), geonameId)).ConfigureAwait(false);

                // Only documents that contain weatherdata/location are cached, so an error or
                // empty response is returned to this caller and fetched again on the next call.
                if ((xmlCond != null) && (xmlCond.SelectSingleNode("weatherdata/location") != null))
                {
                    // Absolute expiry of 10200 seconds, i.e. 2 hours 50 minutes after the fetch.
                    UseFullItems.GetCacheObject().Add(cachekey, xmlCond, DateTimeOffset.Now.AddSeconds(10200d), null);
                }
            }
            else
            {
                xmlCond = (XmlDocument)UseFullItems.GetCacheObject()[cachekey];
            }
            return xmlCond;
        }

        /// <summary>
        /// Builds today's conditions from the first forecast time node, returns null for a null
        /// document, and carries a provider error message in City.
        /// </summary>
        public WeatherConditions GetCurrentConditions(XmlDocument xmlConditions, CultureInfo cul)
        {
            // Created before the null check, but a null document still yields null, not an empty
            // object.
            WeatherConditions conditions = new(cul);

            if (xmlConditions == null)
            {
                return null;
            }

            XmlNodeList lsnloc = xmlConditions.SelectNodes("weatherdata/location");
            try
            {
                if (lsnloc.Count > 0)
                {
                    XmlNode ndloc = lsnloc[0];

                    if (ndloc != null)
                    {
                        conditions.City = ndloc["name"].InnerText;
                    }
                    else
                    {
                        conditions.City = string.Empty;
                    }
                }
                else
                {
                    // Provider error document: the message is cut at its first period, e.g. "city
                    // not found. Retry" gives City "city not found". If no error node exists,
                    // lsnloerr[0] is null and the access throws into the catch below.
                    XmlNodeList lsnloerr = xmlConditions.SelectNodes("error");
                    if (lsnloerr != null)
                    {
                        conditions = new(cul);
                        string strerrmsg = lsnloerr[0]["message"].InnerText;
                        if (strerrmsg.IndexOf(".") > -1)
                        {
                            strerrmsg = strerrmsg.Substring(0, strerrmsg.IndexOf("."));
                        }
                        conditions.City = strerrmsg;

                        return conditions;
                    }
                }

                XmlNodeList lsnforecast = xmlConditions.SelectNodes("weatherdata/forecast");

                if (lsnforecast != null)
                {
                    // Without a forecast node the result carries only City.
                    XmlNode ndForecast = lsnforecast[0];
                    if (ndForecast == null)
                    {
                        return conditions; //mode offline si ndForecast reste null
                    }

                    // The first time node is today's entry; GetForecast starts after it.
                    XmlNode ndtime = ndForecast.SelectNodes("time")[0];
                    conditions.Condition = ndtime.SelectSingleNode("symbol").Attributes["name"].Value.Capitalize();
                    conditions.Image = ndtime.SelectSingleNode("symbol").Attributes["number"].Value;
                    conditions.Code = ndtime.SelectSingleNode("symbol").Attributes["number"].Value;
                    // When the attribute is missing, ?. yields null and the concatenation leaves
                    // only the localized unit suffix.
                    conditions.TempC = ndtime.SelectSingleNode("temperature").Attributes["day"]?.Value.DoubleWeatherValRounded() + ResourceMeteo.ResourceManager.GetString("Centigrade", cul);
                    // The Celsius string is converted to Fahrenheit before rounding.
                    conditions.TempF = ndtime.SelectSingleNode("temperature").Attributes["day"]?.Value.CelCiusToFarenheight().DoubleWeatherValRounded() + ResourceMeteo.ResourceManager.GetString("Farenheit", cul);
                    conditions.Humidity = ndtime.SelectSingleNode("humidity").Attributes["value"]?.Value + "%";
                    // Metres per second become km/h, and the next line chains km/h to mph.
                    conditions.WindK = ndtime.SelectSingleNode("windSpeed").Attributes["mps"]?.Value.MpSToKmH().DoubleWeatherValRounded() + ResourceMeteo.ResourceManager.GetString("Kmh", cul);
                    conditions.WindM = ndtime.SelectSingleNode("windSpeed").Attributes["mps"]?.Value.MpSToKmH().KmfToMph().DoubleWeatherValRounded() + ResourceMeteo.ResourceManager.GetString("mph", cul);
                    // A missing precipitation value gives the literal "0.0", because the format
                    // string has no placeholder for cul to affect.
                    conditions.PrecipMM = ndtime.SelectSingleNode("precipitation").Attributes["value"] == null ? string.Format("0.0", cul) : ndtime.SelectSingleNode("precipitation").Attributes["value"]?.Value.DoubleWeatherValRounded();
                    conditions.PrecipMMPrecise = ndtime.SelectSingleNode("precipitation").Attributes["value"] == null ? string.Format("0.0", cul) : ndtime.SelectSingleNode("precipitation").Attributes["value"]?.Value.DoubleWeatherPrecipRounded();
                    conditions.PrecipInch = ndtime.SelectSingleNode("precipitation").Attributes["value"] == null ? string.Format("0.0", cul) : ndtime.SelectSingleNode("precipitation").Attributes["value"]?.Value.MmtoInch().DoubleWeatherValRounded();
                    conditions.DayOfWeek = ResourceMeteo.today;
                }
            }
            catch
            {
                // Any missing node or attribute above throws, and the result becomes a blank
                // object with no City, discarding values already set.
                conditions = new(cul);
            }

            return conditions;
        }

        /// <summary>
        /// Builds one WeatherConditions per forecast day after today, returning null for a null
        /// document; there is no try/catch, so a missing node or attribute throws to the caller.
        /// </summary>
        public List<WeatherConditions> GetForecast(XmlDocument xmlConditions, CultureInfo cul)
        {
            List<WeatherConditions> conditionsList = new();

            if (xmlConditions == null)
            {
                return null;
            }

            XmlNodeList lsnforecast = xmlConditions.SelectNodes("weatherdata/forecast/time");

            // Starts at index 1 to skip today; the 9 requested days give at most 8 entries, and
            // fewer time nodes give fewer entries.
            for (int i = 1; i < lsnforecast.Count; i++)
            {
                WeatherConditions conditions = new(cul);
                XmlNode ndForecast = lsnforecast[i];

                if (ndForecast == null)
                {
                    return conditionsList; //mode offline si ndForecast reste null
                }

                conditions.Condition = ndForecast.SelectSingleNode("symbol").Attributes["name"].Value.Capitalize();
                conditions.Image = ndForecast.SelectSingleNode("symbol").Attributes["number"].Value;
                conditions.Code = ndForecast.SelectSingleNode("symbol").Attributes["number"].Value;
                conditions.HighC = ndForecast.SelectSingleNode("temperature").Attributes["max"]?.Value.DoubleWeatherValRounded() + ResourceMeteo.ResourceManager.GetString("Centigrade", cul);
                conditions.LowC = ndForecast.SelectSingleNode("temperature").Attributes["min"]?.Value.DoubleWeatherValRounded() + ResourceMeteo.ResourceManager.GetString("Centigrade", cul);
                conditions.HighF = ndForecast.SelectSingleNode("temperature").Attributes["max"]?.Value.CelCiusToFarenheight().DoubleWeatherValRounded() + ResourceMeteo.ResourceManager.GetString("Farenheit", cul);
                conditions.LowF = ndForecast.SelectSingleNode("temperature").Attributes["min"]?.Value.CelCiusToFarenheight().DoubleWeatherValRounded() + ResourceMeteo.ResourceManager.GetString("Farenheit", cul);
                conditions.WindK = ndForecast.SelectSingleNode("windSpeed").Attributes["mps"]?.Value.MpSToKmH().DoubleWeatherValRounded() + ResourceMeteo.ResourceManager.GetString("Kmh", cul);
                conditions.WindM = ndForecast.SelectSingleNode("windSpeed").Attributes["mps"]?.Value.MpSToKmH().KmfToMph().DoubleWeatherValRounded() + ResourceMeteo.ResourceManager.GetString("mph", cul);
                conditions.PrecipMM = ndForecast.SelectSingleNode("precipitation").Attributes["value"] == null ? string.Format("0.0", cul) : ndForecast.SelectSingleNode("precipitation").Attributes["value"]?.Value.DoubleWeatherValRounded();
                conditions.PrecipMMPrecise = ndForecast.SelectSingleNode("precipitation").Attributes["value"] == null ? string.Format("0.0", cul) : ndForecast.SelectSingleNode("precipitation").Attributes["value"]?.Value.DoubleWeatherPrecipRounded();
                conditions.PrecipInch = ndForecast.SelectSingleNode("precipitation").Attributes["value"] == null ? string.Format("0.0", cul) : ndForecast.SelectSingleNode("precipitation").Attributes["value"]?.Value.MmtoInch().DoubleWeatherValRounded();
                // The day attribute is parsed with the invariant culture and rendered as a full
                // weekday name in cul, e.g. a Monday in French gives "lundi".
                conditions.DayOfWeek = Convert.ToDateTime(ndForecast.Attributes["day"].Value, CultureInfo.InvariantCulture).ToString("dddd", cul);
                conditionsList.Add(conditions);
            }

            return conditionsList;
        }
    }
}
