/*
 * Keeps translated UI strings for the current culture in a dictionary that is mirrored to a JSON
 * file named after the culture's two-letter code in the player data folder. CustomTradDic hands
 * back the cached dictionary only while its "LNG" entry matches the current culture. Otherwise
 * ReadOrGenerateTrad loads that culture's file, or builds a fixed seed set from two resource
 * lookups and writes it. TryGetTrad fills missing keys from the same lookups and persists them.
 * Every access to the dictionary goes through one lock, and InvalidateCache empties the dictionary
 * so the next read reloads it.
 */
using LorveRia;
using LorsaRo.Enums;
using LorsaRo.Enums.Guichet;
using SyleTia.Classes.Helper;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace SyleTia.Classes
{
    public static class CustomPlayerTrad
    {
        /// <summary>
        /// Monitor locks are reentrant, so TryGetTrad can hold this lock and still go through the
        /// CustomTradDic getter, which takes it again.
        /// </summary>
        private static object _sync = new object();

        private static Dictionary<string, string> _CustomTradDic = new();

        public static Dictionary<string, string> CustomTradDic
        {
            get
            {
                lock (_sync)
                {
                    // A dictionary without "LNG", such as the empty one left by InvalidateCache,
                    // forces a reload. For example, a cache holding "LNG"="fr" after the culture
                    // switches to German is replaced by the contents of _CustomTrad_de.json.
                    if (_CustomTradDic != null && _CustomTradDic.ContainsKey("LNG") && _CustomTradDic["LNG"].Equals(AppContextParams.Ci.TwoLetterISOLanguageName, StringComparison.InvariantCultureIgnoreCase))
                        return _CustomTradDic;

                    _CustomTradDic = ReadOrGenerateTrad();
                    return _CustomTradDic;
                }
            }
            set
            {
                lock (_sync)
                {
                    _CustomTradDic = value;
                }
            }
        }

        /// <summary>
        /// Recomputed on each use from the current culture, so reads and writes always target the
        /// file of the active language.
        /// </summary>
        private static string FilePath => Path.Combine(AppContextParams.BelvarioPlayerDataFolder, string.Format("_CustomTrad_{0}.json", AppContextParams.Ci.TwoLetterISOLanguageName));

        public static bool TryGetTrad(string key, out string trad)
        {
            // The dictionary is read, mutated and written under the lock, so concurrent callers
            // do not race on Add or on the file write.
            bool test;
            lock (_sync)
            {
            test = CustomTradDic.TryGetValue(key, out trad);
            try
            {
                // On a miss, the PublicCaller resources are tried first and the Inscription
                // resources second. Only a non-blank result is stored and written to disk. The
                // method still returns the original cache result, so it returns false even when
                // the fallback has filled trad.
                if (!test)
                {
                    CultureInfo ci = AppContextParams.Ci;
                    string? traded = UsefullCommon.GetResourcesPublicCaller(key, ci);
                    if (string.IsNullOrWhiteSpace(traded))
                        traded = UsefullCommon.GetResourcesInscription(key, ci);

                    if (!string.IsNullOrWhiteSpace(traded))
                    {
                        trad = traded;
                        CustomTradDic.Add(key, traded);
                        // The whole dictionary is rewritten to the file on every new key, under
                        // the lock.
                        UsefullCommon.WriteJsonObjectToFile(CustomTradDic, FilePath);
                    }
                }
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError($"TryGetTrad ERROR key {key} found {test}", ex);
            }
            }

            return test;
        }

        /// <summary>
        /// B1-22: drop the cached dictionary so the next reader re-resolves from the
        /// current culture. Called when `AppContextParams.Ci` changes — without this,
        /// a cache populated under the previous culture stays in place and
        /// `CustomTradDic` keeps returning the OLD-culture file (silent regression).
        /// </summary>
        public static void InvalidateCache()
        {
            lock (_sync)
            {
                // Replacing the dictionary with an empty one, rather than with null, keeps the
                // getter's null check satisfied. The missing "LNG" entry then triggers the reload
                // on the next read.
                _CustomTradDic = new Dictionary<string, string>();
            }
        }

        private static Dictionary<string, string> ReadOrGenerateTrad()
        {
            var result = new Dictionary<string, string>();
            try
            {
                if (File.Exists(FilePath))
                {
                    // An existing file is used as it is; seed keys added below are not merged into
                    // an older file.
                    result = UsefullCommon.ReadJsonObjectFromFile<Dictionary<string, string>>(FilePath);
                }
                else
                {
                    var ci = AppContextParams.Ci;

                    // "LNG" is the marker the getter compares with the current culture, so every
                    // generated file carries it.
                    result.Add("LNG", ci.TwoLetterISOLanguageName);
                    result.Add("Guichet", UsefullCommon.GetResourcesPublicCaller("Guichet", ci));
                    result.Add("NumTicket", UsefullCommon.GetResourcesPublicCaller("NumTicket", ci));
                    result.Add("Nom", UsefullCommon.GetResourcesPublicCaller("Nom", ci));
                    result.Add("Etat", UsefullCommon.GetResourcesPublicCaller("Etat", ci));
                    result.Add("NTicketsAppeles", UsefullCommon.GetResourcesPublicCaller("NTicketsAppeles", ci));
                    result.Add("NoTicketCalled", UsefullCommon.GetResourcesPublicCaller("NoTicketCalled", ci));
                    result.Add("TempsAttenteEstime", UsefullCommon.GetResourcesPublicCaller("TempsAttenteEstime", ci));
                    result.Add("NbpersonnesQueue", UsefullCommon.GetResourcesPublicCaller("NbpersonnesQueue", ci));
                    // Counter states are keyed by their enum names, and each maps to the resource
                    // entry of the same name.
                    result.Add(GuichetState.Available.ToString(), UsefullCommon.GetResourcesPublicCaller("Available", ci));
                    result.Add(GuichetState.Busy.ToString(), UsefullCommon.GetResourcesPublicCaller("Busy", ci));
                    result.Add(GuichetState.Closed.ToString(), UsefullCommon.GetResourcesPublicCaller("Closed", ci));

                    result.Add("ChoixOperation", UsefullCommon.GetResourcesInscription("ChoixOperation", ci));
                    result.Add("NoTask", UsefullCommon.GetResourcesInscription("NoTask", ci));
                    result.Add("SiteClosed", UsefullCommon.GetResourcesInscription("SiteClosed", ci));
                    result.Add("InscriptionOK", UsefullCommon.GetResourcesInscription("InscriptionOK", ci));
                    result.Add("TakeYourTicket", UsefullCommon.GetResourcesInscription("TakeYourTicket", ci));
                    result.Add("TakeYourTicketError", UsefullCommon.GetResourcesInscription("TakeYourTicketError", ci));
                    result.Add("PleaseWait", UsefullCommon.GetResourcesInscription("PleaseWait", ci));
                    result.Add("RDVSaisir", UsefullCommon.GetResourcesInscription("RDVSaisir", ci));
                    result.Add("NoCounterAvailable", UsefullCommon.GetResourcesPublicCaller("NoCounterAvailable", ci));

                    UsefullCommon.WriteJsonObjectToFile(result, FilePath);
                }
            }
            catch (Exception ex)
            {
                // Whatever was built before the failure is returned. If "LNG" was never added, the
                // next read tries again.
                PlayerErrorHelper.SendError($"ReadOrGenerateTrad ERROR", ex);
            }

            return result;
        }
    }
}
