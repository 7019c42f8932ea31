/*
 * Builds the player's web URLs and makes its server calls: the screen-to-display query, the ticket
 * print URL, the server version, application parameters, satisfaction votes, and syncing the
 * device's base info into local settings. Two static caches are shared: the screen URL, which
 * ResetUrlCache clears, and the server version, which is only refetched while it is blank. Every
 * async call catches its exceptions and reports them through PlayerErrorHelper instead of
 * throwing, so callers get a fallback value or nothing.
 */
using LorveRia;
using LorveRia.Web;
using LorsaRo.DTO.DevicesCommunication;
using LorsaRo.DTO.InscriptionQualification;
using LorsaRo.Extensions;
using SyleTia.Resources;
using System;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace SyleTia.Classes.Helper
{
    /// <summary>
    /// Appels web du player Avalonia : écran à afficher, version serveur, paramètres applicatifs,
    /// impression de ticket, satisfaction et sauvegarde des infos de base du device.
    /// </summary>
    public static class PlayerApiHelper
    {
        // ----- URL Helpers -----

        public static string URL_To_Get_Current_Screen
        {
            get
            {
                // The version, OS info and device identity are all URL-encoded before they go into
                // the query string.
                var VersionToUrlEncoded = LorveRia.AssemblyInfoHelper.GetAppVersion.StrUrlEncode();
                var OSInfoEncoded = WPFStaticTools.OSClientPlayerInfo.StrUrlEncode();
                var presentID = AppContextParams.DeviceIdentity.StrUrlEncode();

                // For identity "0000" the URL is rebuilt on every read and never stored in the
                // cache.
                if (AppContextParams.DeviceIdentity == "0000")
                {
                    return string.Format(PathToGetPublicScreenTodisplay, presentID, VersionToUrlEncoded, OSInfoEncoded);
                }

                // Once built, the cached URL ignores later changes to identity, version or OS info
                // until ResetUrlCache runs.
                if (string.IsNullOrEmpty(_url_To_Get_Current_Screen))
                {
                    _url_To_Get_Current_Screen = string.Format(PathToGetPublicScreenTodisplay, presentID, VersionToUrlEncoded, OSInfoEncoded);
                }

                return _url_To_Get_Current_Screen;
            }
        }

        /// <summary>
        /// Resetting to empty rather than null matches the IsNullOrEmpty test in the getter, so the
        /// next read rebuilds the URL.
        /// </summary>
        public static void ResetUrlCache()
        {
            _url_To_Get_Current_Screen = string.Empty;
        }

        /// <summary>
        /// A relative handler path with no server root: {0} is the device identity, {1} the player
        /// version, {2} the OS info.
        /// </summary>
        private const string PathToGetPublicScreenTodisplay = "HandlerGetPublicScreenToDisplay.ashx?DeviceIdentity={0}&PlayerVersion={1}&addhtml=true&OSInfo={2}";
        private static string _url_To_Get_Current_Screen = string.Empty;

        /// <summary>URL de l’impression du ticket client pour une inscription. Le
        /// <paramref name="senderElmtEncoded"/> est déjà encodé par l’appelant ; <c>widthmm</c> est ajouté
        /// quand <c>PrinterModeDocument</c> est off (largeur rouleau bornée à [48..80], 72 par défaut).</summary>
        public static string BuildPrintTicketUrl(this long idInscription, string senderElmtEncoded)
        {
            // ServerRoot is joined directly to "Ticket.aspx", so it must already end with a slash;
            // the same holds for the api paths below.
            string url = string.Format(
                "{0}Ticket.aspx?IDInscription={1}&IDFSite={2}&LNG_public={3}&IDCompte={4}&senderElmt={5}",
                AppContextParams.ServerRoot,
                idInscription,
                AppContextParams.IDSite,
                AppContextParams.Lng,
                AppContextParams.IDCompte,
                senderElmtEncoded);

            // If AppSettings is null, the comparison is false, so the width branch runs and falls
            // back to 72.
            if (SettingsHelper.AppSettings?.PrinterModeDocument == true)
                return url;
            int widthMm = SettingsHelper.AppSettings?.PrinterPaperWidthMm ?? 72;
            // Out-of-range widths are replaced, not clamped: 100 becomes 72, while 58 is kept and
            // produces "&widthmm=58" (invariant culture keeps plain digits).
            if (widthMm < 48 || widthMm > 80) widthMm = 72;
            return url + "&widthmm=" + widthMm.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        // ----- Service Web helper -----

        public static async Task<string> GetWebServerVersionAsync()
        {
            // Only an empty or whitespace value triggers a request, so an exception or a non-404
            // error leaves the field null and the next call retries.
            if (string.IsNullOrWhiteSpace(_serverVersion))
            {
                try
                {
                    using (HttpResponseMessage response = await ConnectionWeb.GetAnHttpClient.GetAsync(AppContextParams.ServerRoot + "api/IZServer/Version").ConfigureAwait(false))
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            // The body is a JSON string literal, so deserialising strips its
                            // quotes and escapes.
                            _serverVersion = JsonSerializer.Deserialize<string>(await response.Content.ReadAsStringAsync().ConfigureAwait(false), (JsonSerializerOptions)null);
                        }
                        else if (response.StatusCode == HttpStatusCode.NotFound)
                        {
                            // A 404 is cached as a fixed version string, so that endpoint is not
                            // queried again.
                            _serverVersion = "3.20 (ANT)";
                        }
                    }
                }
                catch (Exception ex)
                {
                    PlayerErrorHelper.SendError("PlayerApiHelper.GetWebServerVersionAsync ERROR", ex);
                }
            }
            return _serverVersion;
        }
        private static string _serverVersion = null;

        public static async Task<string> GetAppParamValueAsync(string paramKey, string DefaultValueReturn, string LNG = "")
        {
            // Starting from empty means a failed call leaves an empty result for the finally block
            // to replace.
            string retour = string.Empty;
            try
            {
                retour = await LorveRia.RestCaller.Inscription.GetStringParamAsync(AppContextParams.ServerRoot, paramKey, LNG, AppContextParams.IDCompte);
                // The watcher is told about success with the label "GetParam" and about failure
                // with a longer label, both stamped in UTC.
                HttpConnectionWatcher.Instance.TriggerHttpEvent(new HttpConnectionWatcherProcessEventArgs
                {
                    IsSuccessful = true,
                    Url = "GetParam",
                    CompletionTime = DateTime.UtcNow
                });
            }
            catch (Exception ex)
            {
                HttpConnectionWatcher.Instance.TriggerHttpEvent(new HttpConnectionWatcherProcessEventArgs
                {
                    IsSuccessful = false,
                    Url = "GetParamSoap.getStringParam.GetAppParamValue",
                    CompletionTime = DateTime.UtcNow,
                });
                PlayerErrorHelper.SendError("PlayerApiHelper.GetAppParamValueAsync ERROR ParamKey:" + paramKey, ex);
            }
            finally
            {
                // The finally block runs after success and after the catch, so the default covers
                // both a failed call and an empty or null reply; if the default is also empty, the
                // caller gets an empty string.
                if (string.IsNullOrEmpty(retour) && !string.IsNullOrEmpty(DefaultValueReturn))
                {
                    retour = DefaultValueReturn;
                }
            }
            return retour;
        }

        /// <summary>
        /// Envoi vote satisfaction au serveur.
        /// Endpoint : POST /api/InscriptionQualification/InsertInscription
        /// </summary>
        public static async Task SendSatisfactionVoteAsync(float note, string? comment, long? idInscription = null)
        {
            try
            {
                // IDTicket stays null when no inscription is given.
                var survey = new InscriptionQualificationSurvey
                {
                    IDFSite = AppContextParams.IDSite,
                    IDFCompte = AppContextParams.IDCompte,
                    Note = note,
                    IDTicket = idInscription,
                    Comments = comment
                };

                var json = JsonSerializer.Serialize(survey);
                using var content = new StringContent(json, Encoding.UTF8, "application/json");
                using var response = await ConnectionWeb.GetAnHttpClient
                    .PostAsync(AppContextParams.ServerRoot + "api/InscriptionQualification/InsertInscription", content)
                    .ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("PlayerApiHelper.SendSatisfactionVoteAsync", ex);
            }
        }

        /// <summary>
        /// Sauvegarde infos de base du device dans les settings locaux.
        /// </summary>
        public static async Task SaveBaseInfo(DeviceIdentityInfo? retour)
        {

            try
            {
                // Nothing is saved for the demo registration or for a blank registration or one
                // shorter than 6 characters.
                var param = SettingsHelper.AppSettings.ImmatDevice;

                if (WPFCommon.DemoImmat == param || string.IsNullOrWhiteSpace(param) || param.Length < 6)
                {
                    return;
                }

                if (retour is null)
                {
                    return;
                }

                // Server data is applied only when both ids are positive and a device label is
                // present; otherwise local settings stay as they are.
                if (retour.IDCompte > 0 && retour.IDSite > 0 && !string.IsNullOrWhiteSpace(retour.LibelleMateriel))
                {
                    // IDDevice counts as a change only when the server sends a positive value, so
                    // a zero from the server never forces a save.
                    if (retour.IDSite != SettingsHelper.AppSettings.IDSite
                        || retour.IDCompte != SettingsHelper.AppSettings.IDCompte
                        || retour.LibelleMateriel != SettingsHelper.AppSettings.LibelleDevice
                        || retour.TypeCompte != SettingsHelper.AppSettings.TypeCompte
                        || retour.AppUpdateURL != SettingsHelper.AppSettings.UpdateURL
                        || retour.SiteCountry != SettingsHelper.AppSettings.SiteCountry
                        || retour.CompteCountry != SettingsHelper.AppSettings.CompteCountry
                        || (retour.IDDevice > 0 && retour.IDDevice != SettingsHelper.AppSettings.DeviceID))
                    {
                        SettingsHelper.AppSettings.LibelleDevice = retour.LibelleMateriel;
                        SettingsHelper.AppSettings.IDSite = retour.IDSite;
                        SettingsHelper.AppSettings.IDCompte = retour.IDCompte;
                        SettingsHelper.AppSettings.UpdateURL = retour.AppUpdateURL;
                        SettingsHelper.AppSettings.SiteCountry = retour.SiteCountry;
                        SettingsHelper.AppSettings.CompteCountry = retour.CompteCountry;
                        // TypeCompte and DeviceID are overwritten only by positive values, while
                        // the label, site, account, update URL and countries are copied as
                        // received.
                        if (retour.TypeCompte > 0)
                        {
                            SettingsHelper.AppSettings.TypeCompte = retour.TypeCompte;
                        }
                        if (retour.IDDevice > 0)
                        {
                            SettingsHelper.AppSettings.DeviceID = retour.IDDevice;
                        }
                        // Settings are written only when at least one compared field differs, so
                        // repeated calls with unchanged data do not touch the disk.
                        await SettingsHelper.SaveAppSettingsAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures, including one from the save itself, are logged and not rethrown.
                PlayerErrorHelper.SendError("PlayerApiHelper.SaveBaseInfo", ex);
            }
        }


    }
}
