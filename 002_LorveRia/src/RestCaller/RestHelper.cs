/*
 * Sends JSON requests over HTTP POST, DELETE and GET through the shared client from ConnectionWeb,
 * each bounded by a CancellationTokenSource that cancels after timeoutSec seconds (60 by default).
 * A successful response body is deserialized into T with case-insensitive property matching.
 * Failures are caught and turned into default(T) instead of being thrown, so callers such as
 * Inscription get null, or false for bool, whenever a call fails. Outcomes are reported to
 * HttpConnectionWatcher, and PostThis limits repeated failure logs through PostFailureGate. The
 * private GetAsync throws on a bad status, and its generic wrapper catches that.
 */
using LorveRia.Controller;
using LorveRia.Diagnostics;
using LorveRia.Web;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace LorveRia.RestCaller
{
    /// <summary>
    /// Helper for API calls via HTTP.
    /// </summary>
    public static class RestHelper
    {
        /// <summary>Backstop de timeout global (s) pour PostThis/DeleteThis/GetAsync : aucun appel HTTP ne peut
        /// bloquer indéfiniment si le serveur ne répond pas. Défaut 60 s, surchargeable par appel.</summary>
        public const int DefaultTimeoutSec = 60;

        /// <summary>
        /// Read options for parsing JSON responses (case-insensitive).
        /// </summary>
        private static readonly JsonSerializerOptions _readOptions = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true
        };

        /// <summary>Limite la trace des échecs d'un POST : une trace par épisode (clé URL + classe d'exception),
        /// avec le compte des occurrences supprimées depuis la trace précédente. Les timeouts restent hors
        /// limitation.</summary>
        internal static readonly EpisodeLogGate PostFailureGate = new EpisodeLogGate();

        /// <summary>
        /// Posts a JSON object to the server and deserializes the response.
        /// </summary>
        public static async Task<T?> PostThis<T>(string url, object? obj, Dictionary<string, string>? headerOptions = null, int timeoutSec = DefaultTimeoutSec)
        {
            TracerLog.WriteLogDebug($"[TRACE] PostThis >>> url='{url}' timeoutSec={timeoutSec}");
            using CancellationTokenSource cts = new CancellationTokenSource(TimeSpan.FromSeconds(timeoutSec));
            // The token from cts is passed only to SendAsync, so the timeout limits the wait for
            // the response and surfaces as the OperationCanceledException caught below.
            try
            {
                HttpClient client = ConnectionWeb.GetAnHttpClient;
                TracerLog.WriteLogDebug("[TRACE] PostThis client obtained (singleton)");
                // A null obj serializes to the JSON literal null, which is then sent as the
                // request body.
                string json = JsonSerializer.Serialize(obj);
                TracerLog.WriteLogDebug($"[TRACE] PostThis json serialized, length={json?.Length ?? -1}");
                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url);
                request.Content = new StringContent(json, Encoding.UTF8, "application/json");
                request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                if (headerOptions != null)
                {
                    foreach (var kvp in headerOptions)
                    {
                        // HttpRequestHeaders.Add throws on names it rejects, such as content
                        // headers; that exception lands in the general catch and the call returns
                        // default(T).
                        request.Headers.Add(kvp.Key, kvp.Value);
                    }
                }
                TracerLog.WriteLogDebug($"[TRACE] PostThis calling SendAsync");
                Stopwatch swSend = Stopwatch.StartNew();
                using HttpResponseMessage response = await client.SendAsync(request, cts.Token).ConfigureAwait(false);
                swSend.Stop();
                TracerLog.WriteLogDebug($"[TRACE] PostThis SendAsync done, elapsed={swSend.ElapsedMilliseconds}ms status={(int)response.StatusCode}");
                // A non-success status does not throw here: control falls through to the failure
                // log and event, then to the final return default(T).
                if (response.IsSuccessStatusCode)
                {
                    HttpConnectionWatcher.Instance.TriggerHttpEvent(new HttpConnectionWatcherProcessEventArgs
                    {
                        IsSuccessful = true,
                        Url = url,
                        CompletionTime = DateTime.UtcNow
                    });
                    TracerLog.WriteLogDebug($"[TRACE] PostThis calling ReadAsStreamAsync");
                    Stream stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
                    TracerLog.WriteLogDebug($"[TRACE] PostThis ReadAsStreamAsync done, calling DeserializeAsync");
                    // A body of JSON null yields null. A malformed body throws a JsonException,
                    // which the general catch handles after the success event has already been
                    // raised.
                    T? data = await JsonSerializer.DeserializeAsync<T>(stream, _readOptions).ConfigureAwait(false);
                    TracerLog.WriteLogDebug($"[TRACE] PostThis DeserializeAsync done <<< returning");
                    return data;
                }
                TracerLog.WriteLogInfo($" reponse not successful for url : {url}");
                HttpConnectionWatcher.Instance.TriggerHttpEvent(new HttpConnectionWatcherProcessEventArgs
                {
                    IsSuccessful = false,
                    Url = url,
                    CompletionTime = DateTime.UtcNow
                });
            }
            catch (OperationCanceledException toe)
            {
                // OperationCanceledException also covers TaskCanceledException, so both this
                // token's timeout and the client's own timeout land here; timeouts are logged
                // every time, bypassing PostFailureGate.
                TracerLog.WriteLogInfo($"PostThis TIMEOUT ({timeoutSec}s) for url '{url}' : {toe.Message}");
                HttpConnectionWatcher.Instance.TriggerHttpEvent(new HttpConnectionWatcherProcessEventArgs
                {
                    IsSuccessful = false,
                    Url = url,
                    CompletionTime = DateTime.UtcNow
                });
            }
            catch (Exception e)
            {
                // The episode key joins the exception type's full name and the URL, so two
                // exception types on the same URL are counted and logged separately.
                if (PostFailureGate.ShouldLog(e.GetType().FullName + "|" + url, out long suppressed))
                {
                    // With suppressed = 3, the log line and mail end with " (3 échec(s)
                    // identique(s)…)"; with 0 nothing is added.
                    string recap = suppressed > 0 ? $" ({suppressed} échec(s) identique(s) non remonté(s) depuis la trace précédente)" : string.Empty;
                    TracerLog.WriteLogInfo($"PostThis Exception for url '{url}' : {e.GetType().Name} {e.Message}{recap}");
                    ErrorController.ManagedMailError(e, $"PostThis.Insert ERROR  : {url}{recap}");
                }
                HttpConnectionWatcher.Instance.TriggerHttpEvent(new HttpConnectionWatcherProcessEventArgs
                {
                    IsSuccessful = false,
                    Url = url,
                    CompletionTime = DateTime.UtcNow
                });
            }
            // Reached after a non-success status or any caught exception, so a caller cannot tell
            // a failure from a response body that was JSON null.
            return default(T);
        }

        /// <summary>
        /// Sends a DELETE request with content and deserializes the response.
        /// </summary>
        public static async Task<T?> DeleteThis<T>(string url, object obj, Dictionary<string, string>? headerOptions = null, int timeoutSec = DefaultTimeoutSec)
        {
            using CancellationTokenSource cts = new CancellationTokenSource(TimeSpan.FromSeconds(timeoutSec));
            try
            {
                HttpClient client = ConnectionWeb.GetAnHttpClient;

                string json = JsonSerializer.Serialize(obj);
                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Delete, url);
                request.Content = new StringContent(json, Encoding.UTF8, "application/json");
                request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                if (headerOptions != null)
                {
                    foreach (var kvp in headerOptions)
                    {
                        request.Headers.Add(kvp.Key, kvp.Value);
                    }
                }
                using HttpResponseMessage response = await client.SendAsync(request, cts.Token).ConfigureAwait(false);
                // Unlike PostThis, a non-success status here raises no watcher event and writes no
                // log before returning default(T).
                if (response.IsSuccessStatusCode)
                {
                    HttpConnectionWatcher.Instance.TriggerHttpEvent(new HttpConnectionWatcherProcessEventArgs
                    {
                        IsSuccessful = true,
                        Url = url,
                        CompletionTime = DateTime.UtcNow
                    });
                    Stream stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
                    T? data = await JsonSerializer.DeserializeAsync<T>(stream, _readOptions).ConfigureAwait(false);
                    return data;
                }
            }
            catch (OperationCanceledException toe)
            {
                // A DELETE timeout is only logged; no watcher event is raised for it.
                TracerLog.WriteLogInfo($"DeleteThis TIMEOUT ({timeoutSec}s) for url '{url}' : {toe.Message}");
            }
            catch (Exception u)
            {
                // Every DELETE failure is mailed, with no episode gate.
                ErrorController.ManagedMailError(u, "DeleteThis.Insert ERROR:  : " + url);
                HttpConnectionWatcher.Instance.TriggerHttpEvent(new HttpConnectionWatcherProcessEventArgs
                {
                    IsSuccessful = false,
                    Url = url,
                    CompletionTime = DateTime.UtcNow
                });
            }
            return default(T);
        }

        /// <summary>
        /// Performs a GET request with headers and cancellation support.
        /// </summary>
        static async Task<string> GetAsync(string uri, Dictionary<string, string>? headerOptions, CancellationToken ct)
        {
            HttpClient client = ConnectionWeb.GetAnHttpClient;
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, uri);
            request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            if (headerOptions != null)
            {
                foreach (var kvp in headerOptions)
                {
                    request.Headers.Add(kvp.Key, kvp.Value);
                }
            }
            using HttpResponseMessage rep = await client.SendAsync(request, ct).ConfigureAwait(false);
            // A non-success status throws HttpRequestException, which the generic GetAsync catches
            // and reports as a failure.
            rep.EnsureSuccessStatusCode();
            return await rep.Content.ReadAsStringAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Performs a GET request and deserializes the response. Aucun appel ne peut rester pendu :
        /// timeout configurable (défaut <see cref="DefaultTimeoutSec"/> = 60 s) via CancellationToken,
        /// surcharge par endpoint si justifié.
        /// </summary>
        public static async Task<T?> GetAsync<T>(string uri, Dictionary<string, string>? headerOptions = null, int timeoutSec = DefaultTimeoutSec)
        {
            using CancellationTokenSource cts = new CancellationTokenSource(TimeSpan.FromSeconds(timeoutSec));
            // Starts as "[]" so the error mail shows "[]" when the failure happened before any
            // body was read; if deserialization fails, the mail carries the real body.
            string json = "[]";
            try
            {
                json = await GetAsync(uri, headerOptions, cts.Token).ConfigureAwait(false);
                // The success event fires before deserialization, so a body that fails to parse
                // produces both a success event and a failure event for the same call.
                HttpConnectionWatcher.Instance.TriggerHttpEvent(new HttpConnectionWatcherProcessEventArgs
                {
                    IsSuccessful = true,
                    Url = uri,
                    CompletionTime = DateTime.UtcNow
                });
                // Deserialize throws JsonException on malformed input and on an empty string; both
                // go to the general catch.
                return JsonSerializer.Deserialize<T>(json, _readOptions);
            }
            catch (OperationCanceledException toe)
            {
                TracerLog.WriteLogInfo($"GetAsync TIMEOUT ({timeoutSec}s) for uri '{uri}' : {toe.Message}");
                // For bool callers such as checkHorraireSiteAsync or SetPrinterStatus this returns
                // false, the same value as a real negative answer.
                return default(T);
            }
            catch (Exception e)
            {
                // Every GET failure is mailed with its URI and the response text, with no episode
                // gate.
                ErrorController.ManagedMailError(e, $"RestCaller.GetAsync ERROR: : {uri} - reponse : {json}");
                HttpConnectionWatcher.Instance.TriggerHttpEvent(new HttpConnectionWatcherProcessEventArgs
                {
                    IsSuccessful = false,
                    Url = uri,
                    CompletionTime = DateTime.UtcNow
                });
                return default(T);
            }
        }
    }
}
