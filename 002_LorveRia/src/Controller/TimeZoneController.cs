using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using TimeZoneConverter;
using TimeZoneNames;

namespace LorveRia.Controller
{
    /// <summary>
    /// Time zone conversion plus country and time zone name lists, built from TimeZoneNames (IANA)
    /// and converted to Windows ids.
    /// </summary>
    public static class TimeZoneController
    {
        /// <summary>
        /// http://www.w3.org/TR/NOTE-datetime
        /// </summary>
        public const string dateISOFormatJS = "yyyy-MM-dd'T'HH:mm:ss.fffK";
        /// <summary>
        /// mois/jour/année
        /// </summary>
        public const string dateInternationalFormat = "MM/dd/yyyy HH:mm:ss";



        #region déclarations


        /// <summary>
        /// Read once at type initialisation, so a later change to the machine time zone is not
        /// seen.
        /// </summary>
        private static readonly string FallBackTimeZone = TimeZoneInfo.Local.Id;
        private static string _DefaultAppTimeZone = string.Empty;
        /// <summary>
        /// Time zone temps locale de configuration d'Belvario.
        /// Get returns the time zone of the machine, empty if it fails.
        /// </summary>
        public static string DefaultMachineAppTimeZone
        {
            get
            {
                try
                {
                    // Only a non-empty value is cached; an empty result is looked up again on the
                    // next read.
                    if (string.IsNullOrEmpty(_DefaultAppTimeZone))
                    {
                        var value = GetMachineTimeZone();
                        if (!string.IsNullOrEmpty(value))
                            _DefaultAppTimeZone = value;
                    }
                }
                catch { }
                return _DefaultAppTimeZone;
            }
        }

        private static string GetMachineTimeZone()
        {
            return FallBackTimeZone;
        }

        private static TimeZoneInfo _GetMachineTimeZoneInfo = null;
        public static TimeZoneInfo GetMachineTimeZoneInfo
        {
            get
            {
                try
                {
                    // TimeZoneInfo.Local is cached on first use and never refreshed.
                    if (_GetMachineTimeZoneInfo == null)
                        _GetMachineTimeZoneInfo = TimeZoneInfo.Local;
                    return _GetMachineTimeZoneInfo;
                }
                catch { }
                return null;
            }
        }


        /// <summary>
        /// retourne une liste du temps système
        /// </summary>
        public static ReadOnlyCollection<TimeZoneInfo> TimeZoneList
        {
            get
            {
                return TimeZoneInfo.GetSystemTimeZones();
            }
        }


        #endregion déclarations


        #region temps
        /// <summary>
        /// Convertit le temps datetime entre deux time zone
        /// </summary>
        /// <remarks>le temps entré est toujours local c'est à dire non formaté VOIR le setter de dateinscription qui le kind en local unkown</remarks>
        /// <param name="dt">temps datetime à convertir en DateTimeKind.Unspecified</param>
        /// <param name="src_ID">Id de la time zone source. Si Empty utilise le temps local</param>
        /// <param name="dest_ID">Id de la time zone destination. Si Empty utilise le temps local</param>
        /// <returns></returns>
        public static DateTime ConvertDt(DateTime dt, string src_ID, string dest_ID)
        {
            // Identical ids skip conversion, including two empty ids, which both mean the machine
            // zone.
            if (src_ID == dest_ID)
                return dt;
            try
            {
                // The kind is forced to Unspecified so ConvertTime treats dt as wall-clock time in
                // src, whatever kind it carried.
                DateTime dtUtc = DateTime.SpecifyKind(dt, DateTimeKind.Unspecified);
                TimeZoneInfo src = null, dest = null;

                if (string.IsNullOrWhiteSpace(src_ID))
                    src = GetMachineTimeZoneInfo;
                else
                    src = TimeZoneInfo.FindSystemTimeZoneById(src_ID);

                if (string.IsNullOrWhiteSpace(dest_ID))
                    dest = GetMachineTimeZoneInfo;
                else
                    dest = TimeZoneInfo.FindSystemTimeZoneById(dest_ID);

                return TimeZoneInfo.ConvertTime(dtUtc, src, dest);
            }
            catch (Exception e)
            {
                ErrorController.ManagedMailError(e, "TimeZoneManager.ConvertDt ERROR src_ID:" + src_ID + " ** dest_ID:" + dest_ID);
                // An unknown time zone id ends up here, and the input comes back unconverted.
                return dt; //on retourne le temps entré si problème
            }
        }

        #endregion temps

        #region time zones & country

        /// <summary>
        /// locale code / country full name
        /// </summary>
        /// <returns></returns>
        public static IDictionary<string, string> GetLanguages()
        {
            // TimeZoneNames codes use '_' while .NET culture names use '-', for example "pt_BR"
            // becomes "pt-BR".
            IEnumerable<string> langCodes = TZNames.GetLanguageCodes().Select(x => x.Replace("_", "-"));
            return CultureInfo.GetCultures(CultureTypes.NeutralCultures).Where(x => langCodes.Contains(x.Name)).OrderBy(x => x.DisplayName).ToDictionary(x => x.Name, x => x.DisplayName);
        }


        public static string GetDefaultTZ(string countryCode, out string ctname)
        {

            var tzs = GetTimeZonesForCountry(countryCode, null, CultureInfo.CurrentUICulture);
            // Single throws if the country code is not found for the current UI language.
            var result = TZNames.GetCountryNames(CultureInfo.CurrentUICulture.Name).Single(e => e.Key == countryCode);
            ctname = result.Value;
            // The first time zone in TimeZoneNames order is used as the default; an empty string
            // means the country has none.
            return tzs.Count > 0 ? tzs.ElementAt(0).Key : string.Empty;
        }

        /// <summary>
        /// Fuseau avec liste filtré selon le pays choisi
        /// winzone/zonename
        /// </summary>
        /// <param name="country"></param>
        /// <param name="threshold"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        private static Dictionary<string, string> GetTimeZonesForCountry(string country, DateTimeOffset? threshold, CultureInfo culture)
        {
            var langCode = culture.Name;
            var tzdict = threshold == null ? TZNames.GetTimeZonesForCountry(country, langCode) : TZNames.GetTimeZonesForCountry(country, langCode, threshold.Value);

            var windowsTZ = new Dictionary<string, string>();
            foreach (var tz in tzdict)
            {
                // Several IANA zones can map to one Windows zone; only the first name is kept for
                // each.
                var winzone = TZConvert.IanaToWindows(tz.Key);
                if (!windowsTZ.ContainsKey(winzone))
                    windowsTZ.Add(winzone, tz.Value.ToUpper());
            }
            return windowsTZ;
        }

        /// <summary>
        /// renomme une clé dans une collection
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="dic"></param>
        /// <param name="fromKey"></param>
        /// <param name="toKey"></param>
        public static void RenameKey<TKey, TValue>(this IDictionary<TKey, TValue> dic, TKey fromKey, TKey toKey)
        {
            // Throws KeyNotFoundException if fromKey is absent. If toKey exists it is overwritten.
            TValue value = dic[fromKey];
            dic.Remove(fromKey);
            dic[toKey] = value;
        }


        /// <summary>
        /// Liste de tous les fuseaux actuel de la machine.
        /// system time zone ID / DisplayName
        /// </summary>
        /// <returns></returns>
        public static ReadOnlyCollection<TimeZoneInfo> GetSystemTimeZones()
        {
            return TimeZoneInfo.GetSystemTimeZones();
        }

        /// <summary>
        ///  fuseau avec toute liste de pays selon la langue choisie 
        /// zonetime id, countries time & filtered countries.
        /// ZoneCode / pays
        /// </summary>
        /// <param name="country"></param>
        /// <param name="threshold"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public static IDictionary<string, string> GetTimeZones(string country, DateTimeOffset? threshold, CultureInfo culture)
        {
            var langCode = culture.Name;
            if (country == null)
            {
                // With no country, zones from all countries are merged. A zone shared by several
                // countries keeps the label of the first country in the list.
                return TZNames.GetCountryNames(langCode).SelectMany(x => GetTimeZonesForCountry(x.Key, threshold, culture).Select(y => new
                {
                    CountryCode = x.Key,
                    Country = x.Value,
                    TimeZoneId = y.Key,
                    TimeZoneName = y.Value
                })).GroupBy(x => x.TimeZoneId).ToDictionary(x => x.Key, x => x.First().Country + " - " + x.First().TimeZoneName);
            }
            else
            {
                return GetTimeZonesForCountry(country, threshold, culture);
            }
        }

        /// <summary>
        /// country code / full name dans la langue de la culture donnée
        /// </summary>
        /// <param name="culture"></param>
        /// <returns></returns>
        public static IDictionary<string, string> GetCountry(CultureInfo culture)
        {
            var langCode = culture.Name;
            return TZNames.GetCountryNames(langCode);
        }

        #endregion time zone  & country
    }
}
