using FluentFTP;
using LorveRia.Controller;
using LorveRia.Tools;
using LorveRia.Web;
using LorsaRo.DTO;
using LorsaRo.DTO.APIQuery;
using LorsaRo.DTO.DevicesCommunication;
using LorsaRo.DTO.DigitalSignage;
using LorsaRo.DTO.Inscription;
using LorsaRo.DTO.Playlist;
using LorsaRo.Models.QueryResults;
using LorsaRo.Models.TableModels;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace LorveRia.RestCaller
{
    public class Inscription
    {
        /// <summary>
        /// Construct the full URL for POST requests.
        /// Removes any trailing slash from the base URL and appends the API prefix and path.
        /// </summary>
        /// <param name="baseUrl">The base URL.</param>
        /// <param name="path">The API endpoint path.</param>
        /// <param name="prefixApi">The API prefix (default is 'api').</param>
        /// <returns>The full start URL for POST requests.</returns>
        static string GetStartUrlForPosting(string baseUrl, string path, string prefixApi = "api")
        {
            return baseUrl.TrimEnd('/') + "/" + prefixApi + path;
        }

        /// <summary>
        /// Confirms an appointment asynchronously.
        /// </summary>
        public static async Task<ConfirmRDVResponse?> ConfirmAsync(string baseUrl, string codeRDV, int IDFSite, int idCompte)
        {
            // GET calls here use the "apinos" prefix, while the POST helpers default to "api".
            string prefixApi = "apinos";
            // The base URL is not trimmed here, so a trailing slash on baseUrl gives a double
            // slash in the request path.
            return await RestHelper.GetAsync<ConfirmRDVResponse>($"{baseUrl}/{prefixApi}/kiosk/ConfirmRDV/{codeRDV}/{idCompte}/{IDFSite}").ConfigureAwait(false);
        }

        /// <summary>
        /// Checks site operating hours asynchronously.
        /// </summary>
        public static async Task<bool> checkHorraireSiteAsync(string baseUrl, int idfCompte, int idSite, int type = 42)
        {
            string prefixApi = "apinos";
            return await RestHelper.GetAsync<bool>($"{baseUrl}/{prefixApi}/kiosk/checkHorraireSite/{idfCompte}/{idSite}/{type}").ConfigureAwait(false);
        }

        /// <summary>
        /// Lists task types asynchronously.
        /// </summary>
        public static async Task<IEnumerable<usp_asmx_TypeTacheDispoResult>> ListTypeTache2Async(string baseUrl, string lng, int idCompte, string taches, int idSite)
        {
            string prefixApi = "apinos";

            // Trimming first avoids a double slash between the base URL and the prefix.
            baseUrl = baseUrl.TrimEnd('/');

            // The final Trim removes a trailing slash only; when taches is empty the URL still
            // ends in "/lng/".
            string url = $"{baseUrl}/{prefixApi}/kiosk/ListTypeTache2/{idCompte}/{idSite}/{lng}/{taches}".Trim('/');

            // The result is null after a timeout or a failed call, because GetAsync<T> catches
            // errors and returns default.
            IEnumerable<usp_asmx_TypeTacheDispoResult>? r = await RestHelper.GetAsync<IEnumerable<usp_asmx_TypeTacheDispoResult>>(url).ConfigureAwait(false);
            return r;
        }

        /// <summary>
        /// Lists tasks asynchronously.
        /// </summary>
        public static async Task<IEnumerable<T_TacheDataModel>?> ListTache2Async(string baseUrl, int idCompte, int idSite, string lng, string taches)
        {
            IEnumerable<T_TacheDataModel>? r = null;
            string prefixApi = "apinos";
            try
            {
                // GetAsync<T> already catches its own errors, so this catch only sees exceptions
                // thrown before or outside that call.
                r = await RestHelper.GetAsync<IEnumerable<T_TacheDataModel>?>($"{baseUrl}/{prefixApi}/kiosk/ListTache/{idCompte}/{idSite}/{lng}/{taches}".Trim('/')).ConfigureAwait(false);
            }
            catch (Exception e2)
            {
                ErrorController.ManagedMailError(e2, "RestCaller.ListTache2Async ERROR");
            }
            return r;
        }

        /// <summary>
        /// Gets a parameter value asynchronously.
        /// </summary>
        public static async Task<string> GetStringParamAsync(string baseUrl, string name, string lng, int idCompte)
        {
            string prefixApi = "apinos";
            string uri = $"{baseUrl}/{prefixApi}/kiosk/GetParam/{idCompte}/{name}/{lng}";
            if (string.IsNullOrWhiteSpace(lng))
            {
                // Without a language the segment is dropped entirely, because an empty segment
                // would produce a "//" path.
                uri = $"{baseUrl}/{prefixApi}/kiosk/GetParam/{idCompte}/{name}";
            }

            // The body is deserialised as JSON, so the server must send a quoted JSON string; on
            // failure the result is null even though the return type is non-nullable string.
            string? res = await RestHelper.GetAsync<string?>(uri).ConfigureAwait(false);

            return res;
        }

        /// <summary>
        /// Sets printer status asynchronously.
        /// </summary>
        public static async Task<bool> SetPrinterStatus(string baseUrl, int IDCompte, int IDSite, int IDDevice, int printercode, string ImmatDevice)
        {
            string prefixApi = "apinos";
            // On a timeout or an error the result is default(bool), which is false, the same value
            // as a real "false" answer.
            return await RestHelper.GetAsync<bool>($"{baseUrl}/{prefixApi}/kiosk/SetPrinterStatus/{IDCompte}/{IDSite}/{IDDevice}/{printercode}/{ImmatDevice}").ConfigureAwait(false);
        }

        /// <summary>
        /// Gets device information asynchronously.
        /// </summary>
        public static async Task<DeviceIdentityInfo?> GetDeviceInfo(string baseUrl, string ImmatDevice)
        {
            string prefixApi = "apinos";
            DeviceIdentityInfo? reponse = await RestHelper.GetAsync<DeviceIdentityInfo?>($"{baseUrl}/{prefixApi}/kiosk/GetDeviceInfo/{ImmatDevice}").ConfigureAwait(false);

            return reponse;
        }

        #region Thanks to API NOS

        /// <summary>
        /// Upload a screenshot of the device screen to the server to be shown when human want to look at the device on Insights.
        /// </summary>
        /// <param name="baseUrl">The API base URL.</param>
        /// <param name="p">The upload screen shot parameter object.</param>
        /// <returns>Returns the response string from the server.</returns>
        public static async Task<string?> UploadScreenShot(string baseUrl, UploadScreenShotParam p)
        {
            // The result is null when the status is not a success or the call fails; PostThis
            // never throws to the caller.
            return await RestHelper.PostThis<string>(GetStartUrlForPosting(baseUrl, "/CalledTicket/UploadScreenShotFile")
                , p).ConfigureAwait(false);
        }

        /// <summary>
        /// Calls the API to get statistics asynchronously.
        /// </summary>
        public static async Task<List<string>?> GetStat2(string baseUrl, GetStat2Param p)
        {
            return await RestHelper.PostThis<List<string>>(GetStartUrlForPosting(baseUrl, "/CalledTicket/GetStat2")
                , p).ConfigureAwait(false);
        }

        /// <summary>
        /// Calls the API to get temporary forecast for tasks asynchronously.
        /// </summary>
        public static async Task<List<SelectTempPrevisionnelSoldezoType4Result>?> TempParTachePrevuPublic(string baseUrl, StatPublicParam? p)
        {
            return await RestHelper.PostThis<List<SelectTempPrevisionnelSoldezoType4Result>?>(GetStartUrlForPosting(baseUrl, "/CalledTicket/TempParTachePrevuPublic")
                , p).ConfigureAwait(false);
        }

        /// <summary>
        /// Calls the API to get statistics by task asynchronously.
        /// </summary>
        public static async Task<List<StatTempParTachePublicResult>?> StatParTachePublic(string baseUrl, StatPublicParam? p)
        {
            return await RestHelper.PostThis<List<StatTempParTachePublicResult>?>(GetStartUrlForPosting(baseUrl, "/CalledTicket/StatParTachePublic")
                , p).ConfigureAwait(false);
        }

        /// <summary>
        /// Calls the API to get queue waiting unique asynchronously.
        /// </summary>
        /// <param name="baseUrl">The API base URL.</param>
        /// <param name="p">The select queue called parameter object.</param>
        /// <returns>Returns a list of SelectPublicStateGuichetResult.</returns>
        public static async Task<List<SelectPublicStateGuichetResult>?> SelectQueueCalledFileUnique(string baseUrl, SelectQueueCalledParam p)
        {
            return await RestHelper.PostThis<List<SelectPublicStateGuichetResult>?>(GetStartUrlForPosting(baseUrl, "/CalledTicket/SelectQueueCalledFileUnique")
                , p).ConfigureAwait(false);
        }

        /// <summary>
        /// Calls the API to get virtual queue waiting people asynchronously.
        /// </summary>
        /// <param name="baseUrl">The API base URL.</param>
        /// <param name="p">The select queue called parameter object.</param>
        /// <returns>Returns a list of usp_SelectQueueCalledResult.</returns>
        public static async Task<List<usp_SelectQueueCalledResult>?> SelectWaitingPeopleFileVirtuelle(string baseUrl, SelectQueueCalledParam p)
        {
            return await RestHelper.PostThis<List<usp_SelectQueueCalledResult>?>(GetStartUrlForPosting(baseUrl, "/CalledTicket/SelectQueueWaitingFileVirtuelle")
                , p).ConfigureAwait(false);
        }

        /// <summary>
        /// Calls the API to get virtual queue called people asynchronously.
        /// </summary>
        /// <param name="baseUrl">The API base URL.</param>
        /// <param name="p">The select queue called parameter object.</param>
        /// <returns>Returns a list of usp_SelectQueueCalledResult.</returns>
        public static async Task<List<usp_SelectQueueCalledResult>?> SelectQueueCalledFileVirtuelle(string baseUrl, SelectQueueCalledParam p)
        {
            return await RestHelper.PostThis<List<usp_SelectQueueCalledResult>?>(GetStartUrlForPosting(baseUrl, "/CalledTicket/SelectQueueCalledFileVirtuelle")
                , p).ConfigureAwait(false);
        }

        /// <summary>
        /// Calls the API to get called people asynchronously.
        /// </summary>
        /// <param name="baseUrl">The API base URL.</param>
        /// <param name="p">The called people parameter object.</param>
        /// <returns>Returns a list of DTOCalledTicket.</returns>
        public static async Task<List<DTOCalledTicket>> CalledPeople(string baseUrl, CalledPeopleParam p)
        {
            // Despite the non-nullable return type, PostThis can return null on failure, so
            // callers should check the result.
            return await RestHelper.PostThis<List<DTOCalledTicket>>(GetStartUrlForPosting(baseUrl, "/CalledTicket/CalledPeople")
                , p).ConfigureAwait(false);
        }

        /// <summary>
        /// Calls the API to insert inscription (Reservation / appointment).
        /// </summary>
        /// <param name="baseUrl">The API base URL.</param>
        /// <param name="p">The call insert inscription parameter object.</param>
        /// <returns>Returns the CallInsertInscriptionResponse.</returns>
        public static async Task<CallInsertInscriptionResponse?> Insert(string baseUrl, CallInsertInscriptionParam p)
        {
            return await RestHelper.PostThis<CallInsertInscriptionResponse>(GetStartUrlForPosting(baseUrl, "/CalledTicket/InsertInscription")
                , p).ConfigureAwait(false);
        }

        #endregion Thanks to API NOS

        /// <summary>
        /// Calls the API to get the media element list asynchronously.
        /// </summary>
        /// <param name="baseUrl">The API base URL.</param>
        /// <param name="p">The get media element list parameter object.</param>
        /// <returns>Returns the list of PlaylistElements.</returns>
        public static async Task<List<PlaylistElement>> GetMediaElementList(string baseUrl, GetMediaElementListParam p)
        {
            // This can also be null on failure; callers must not assume an empty list.
            return await RestHelper.PostThis<List<PlaylistElement>>(GetStartUrlForPosting(baseUrl, "/CalledTicket/GetMediaElementList"), p).ConfigureAwait(false);
        }

        /// <summary>
        /// Calls the API to get the filtered public screen list asynchronously.
        /// </summary>
        /// <param name="baseUrl">The API base URL.</param>
        /// <param name="p">The get public screen parameter object.</param>
        /// <returns>Returns the list of ContentToDisplay.</returns>
        public static async Task<IEnumerable<ContentToDisplay>?> GetPublicScreenList(string baseUrl, GetPublicScreenParam? p)
        {
            // The URL is built once and shared by the trace and the call, so the log shows exactly
            // the address that was posted to.
            var url = GetStartUrlForPosting(baseUrl, "/CalledTicket/GetPublicScreenList");
            TracerLog.WriteLogInfo($"[TRACE] Inscription.GetPublicScreenList >>> url='{url}' DeviceIdentity='{p?.DeviceIdentity}'");
            var sw = Stopwatch.StartNew();
            // A null result here can mean a failed call or a server that returned JSON null; the
            // trace after the call cannot tell them apart.
            IEnumerable<ContentToDisplay>? res = await RestHelper.PostThis<IEnumerable<ContentToDisplay>>(url, p).ConfigureAwait(false);
            sw.Stop();
            TracerLog.WriteLogInfo($"[TRACE] Inscription.GetPublicScreenList <<< elapsed={sw.ElapsedMilliseconds}ms result={(res == null ? "null" : "non-null")}");
            return res;
        }
    }
}
