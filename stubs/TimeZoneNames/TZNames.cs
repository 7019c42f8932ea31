// Stand-in for the TimeZoneNames package (not served here): the members that
// LorveRia.Controller.TimeZoneController calls, written from those calls. Country names come from
// .NET's region data, the zones of a country from the system tz database (zone.tab), their names
// from .NET's TimeZoneInfo, and TimeZoneConverter resolves a zone that the machine knows only
// under its Windows id.
using System.Globalization;
using TimeZoneConverter;

namespace TimeZoneNames
{
    public static class TZNames
    {
        private const string ZoneTab = "/usr/share/zoneinfo/zone.tab";

        /// <summary>Languages names can be given in, written with '_' (pt_BR).</summary>
        public static IEnumerable<string> GetLanguageCodes()
        {
            return CultureInfo.GetCultures(CultureTypes.NeutralCultures)
                .Where(c => !string.IsNullOrEmpty(c.Name))
                .Select(c => c.Name.Replace('-', '_'));
        }

        /// <summary>ISO country code → country name in the language asked for.</summary>
        public static IDictionary<string, string> GetCountryNames(string languageCode)
        {
            return InLanguage(languageCode, () =>
            {
                var names = new SortedDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
                {
                    RegionInfo region;
                    try { region = new RegionInfo(culture.Name); }
                    catch (ArgumentException) { continue; }
                    if (region.TwoLetterISORegionName.Length == 2 && !names.ContainsKey(region.TwoLetterISORegionName))
                        names.Add(region.TwoLetterISORegionName, region.DisplayName);
                }
                return (IDictionary<string, string>)names;
            });
        }

        /// <summary>IANA zone id → zone name, for the zones the tz database lists for the country.</summary>
        public static IDictionary<string, string> GetTimeZonesForCountry(string countryCode, string languageCode)
        {
            return InLanguage(languageCode, () =>
            {
                var zones = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (string ianaId in ZonesOf(countryCode))
                {
                    TimeZoneInfo tz = Find(ianaId);
                    if (tz != null && !zones.ContainsKey(ianaId))
                        zones.Add(ianaId, tz.StandardName);
                }
                return (IDictionary<string, string>)zones;
            });
        }

        /// <summary>
        /// As above, keeping one zone for each set of zones that share their offsets from
        /// <paramref name="threshold"/> on (checked at each month start over a year).
        /// </summary>
        public static IDictionary<string, string> GetTimeZonesForCountry(string countryCode, string languageCode, DateTimeOffset threshold)
        {
            var all = GetTimeZonesForCountry(countryCode, languageCode);
            var kept = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var seen = new HashSet<string>();
            foreach (var zone in all)
            {
                TimeZoneInfo tz = Find(zone.Key);
                string offsets = string.Join(",", Enumerable.Range(0, 12)
                    .Select(m => tz.GetUtcOffset(threshold.UtcDateTime.AddMonths(m)).TotalMinutes));
                if (seen.Add(offsets))
                    kept.Add(zone.Key, zone.Value);
            }
            return kept;
        }

        private static IEnumerable<string> ZonesOf(string countryCode)
        {
            if (string.IsNullOrEmpty(countryCode) || !File.Exists(ZoneTab))
                yield break;
            foreach (string line in File.ReadLines(ZoneTab))
            {
                if (line.StartsWith('#'))
                    continue;
                string[] cols = line.Split('\t');
                if (cols.Length >= 3 && cols[0].Equals(countryCode, StringComparison.OrdinalIgnoreCase))
                    yield return cols[2];
            }
        }

        private static TimeZoneInfo Find(string ianaId)
        {
            try { return TimeZoneInfo.FindSystemTimeZoneById(ianaId); }
            catch (TimeZoneNotFoundException)
            {
                return TZConvert.TryIanaToWindows(ianaId, out string windowsId)
                    && TimeZoneInfo.TryFindSystemTimeZoneById(windowsId, out TimeZoneInfo tz) ? tz : null;
            }
        }

        private static T InLanguage<T>(string languageCode, Func<T> read)
        {
            CultureInfo previous = CultureInfo.CurrentUICulture;
            try
            {
                if (!string.IsNullOrEmpty(languageCode))
                    CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo(languageCode.Replace('_', '-'));
            }
            catch (CultureNotFoundException) { }
            try { return read(); }
            finally { CultureInfo.CurrentUICulture = previous; }
        }
    }
}
