using System;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using LorsaRo.DTO.DevicesCommunication;

namespace LorveRia.RestCaller
{
    /// <summary>
    /// SERVER-URL-SWITCH — Switch the server URL in settings from a remote command,
    /// <b>safely</b>.
    ///
    /// The URL is swapped only if the server it points to reports the <i>same device</i>
    /// (same IDDevice) as the one saved in the settings. Otherwise nothing is applied.
    ///
    /// The caller supplies which base URL to compare against
    /// (<paramref name="currentServerRoot"/>) and how to apply the result
    /// (<paramref name="applyAsync"/>).
    /// </summary>
    public static class ServerUrlSwitch
    {
        /// <summary>Timeout of the verification HTTP call, in seconds.</summary>
        public const int VerifyTimeoutSec = 30;

        /// <summary>
        /// Single-instance gate: a second SERVER-URL-SWITCH received while one is in
        /// flight is dropped instead of racing the first one's settings write.
        /// </summary>
        private static int _busy;

        /// <summary>
        /// Strict reconnaissance: normalise the requested URL, check it is not just the
        /// server we already talk to, then call <c>GetDeviceInfo</c> and require the
        /// EXACT same device. Calls <paramref name="applyAsync"/> only on a genuine
        /// match, handing it the normalised URL and the server's report.
        ///
        /// Everything else is reported in <see cref="ServerUrlSwitchResult.Outcome"/>
        /// and applies nothing.
        /// </summary>
        public static async Task<ServerUrlSwitchResult> TrySwitchAsync(
            HttpClient client,
            string currentServerRoot,
            string requestedUrl,
            string immatDevice,
            int expectedIdDevice,
            Func<string, DeviceIdentityInfo, Task> applyAsync,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            if (client == null) throw new ArgumentNullException("client");
            if (applyAsync == null) throw new ArgumentNullException("applyAsync");

            // Non-blocking gate: CompareExchange sets _busy to 1 only if it was 0, so exactly one
            // caller proceeds and any concurrent caller gets Busy at once without waiting or
            // touching settings.
            if (Interlocked.CompareExchange(ref _busy, 1, 0) != 0)
                return Result(ServerUrlSwitchOutcome.Busy, requestedUrl, null, null, null);

            try
            {
                // Verification runs before any side effect; only an Applied outcome reaches
                // applyAsync, every other outcome is returned as is.
                var check = await VerifyAsync(client, currentServerRoot, requestedUrl, immatDevice, expectedIdDevice, cancellationToken).ConfigureAwait(false);
                if (check.Outcome != ServerUrlSwitchOutcome.Applied)
                    return check;

                // An exception from applyAsync propagates to the caller after the gate is
                // released; no result is returned in that case.
                await applyAsync.Invoke(check.NormalizedUrl, check.DeviceInfo).ConfigureAwait(false);
                return check;
            }
            finally
            {
                // Reset in finally so a throwing applyAsync, a failed verification or a
                // cancellation never leaves the gate stuck at 1, which would make every later
                // switch return Busy.
                Interlocked.Exchange(ref _busy, 0);
            }
        }

        /// <summary>
        /// The network half, with no side effects.
        /// </summary>
        internal static async Task<ServerUrlSwitchResult> VerifyAsync(
            HttpClient client,
            string currentServerRoot,
            string requestedUrl,
            string immatDevice,
            int expectedIdDevice,
            CancellationToken cancellationToken)
        {
            string normalized;
            if (!DeviceRequestCommand.TryNormalizeServerRoot(requestedUrl, out normalized))
                return Result(ServerUrlSwitchOutcome.InvalidUrl, requestedUrl, null, null, null);

            // Switching to the server already in use is reported as SameServer rather than
            // re-verified, so an echoed command does not rewrite the settings.
            if (DeviceRequestCommand.IsSameServerRoot(normalized, currentServerRoot))
                return Result(ServerUrlSwitchOutcome.SameServer, requestedUrl, normalized, null, null);

            // A blank local identity cannot be matched against anything.
            if (expectedIdDevice <= 0 || string.IsNullOrWhiteSpace(immatDevice))
            {
                return Result(ServerUrlSwitchOutcome.UnknownLocalDevice, requestedUrl, normalized, null,
                    "IDDevice des réglages=" + expectedIdDevice + ", immat='" + immatDevice + "'");
            }

            string url = BuildDeviceInfoUrl(normalized, immatDevice);

            string body;
            using (var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
            {
                // The linked source keeps the caller's token and adds its own 30 s limit, so
                // either one can cancel the request.
                cts.CancelAfter(TimeSpan.FromSeconds(VerifyTimeoutSec));
                try
                {
                    using (var request = new HttpRequestMessage(HttpMethod.Get, url))
                    {
                        request.Headers.Accept.ParseAdd("application/json");
                        using (var response = await client.SendAsync(request, cts.Token).ConfigureAwait(false))
                        {
                            if (!response.IsSuccessStatusCode)
                                return Result(ServerUrlSwitchOutcome.HttpError, requestedUrl, normalized, null, "HTTP " + (int)response.StatusCode + " sur " + url);
                            body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        }
                    }
                }
                catch (OperationCanceledException) when (!cancellationToken.IsCancellationRequested)
                {
                    return Result(ServerUrlSwitchOutcome.Unreachable, requestedUrl, normalized, null, "délai de " + VerifyTimeoutSec + " s dépassé sur " + url);
                }
                catch (HttpRequestException ex)
                {
                    return Result(ServerUrlSwitchOutcome.Unreachable, requestedUrl, normalized, null, url + " : " + ex.Message + (ex.InnerException != null ? " / " + ex.InnerException.Message : string.Empty));
                }
            }

            DeviceIdentityInfo info;
            try
            {
                // Case-insensitive names let the reply use any casing of IDDevice and the other
                // fields.
                info = JsonSerializer.Deserialize<DeviceIdentityInfo>(body, ReadOptions);
            }
            catch (JsonException ex)
            {
                return Result(ServerUrlSwitchOutcome.InvalidResponse, requestedUrl, normalized, null, "réponse illisible (" + ex.Message + ") : " + Excerpt(body));
            }

            // A JSON body of null deserialises to null without throwing, so it is checked
            // separately.
            if (info == null)
                return Result(ServerUrlSwitchOutcome.InvalidResponse, requestedUrl, normalized, null, "réponse vide");

            if (!IsSameDevice(info, expectedIdDevice))
            {
                return Result(ServerUrlSwitchOutcome.DeviceMismatch, requestedUrl, normalized, info,
                    "IDDevice attendu=" + expectedIdDevice + ", renvoyé=" + info.IDDevice);
            }

            return Result(ServerUrlSwitchOutcome.Applied, requestedUrl, normalized, info,
                "IDDevice=" + info.IDDevice + " reconnu, nouvelle URL='" + normalized + "'");
        }

        /// <summary>
        /// The same device on the new server, by the settings' IDDevice. The
        /// immatriculation is not compared here.
        /// </summary>
        public static bool IsSameDevice(DeviceIdentityInfo info, int expectedIdDevice)
        {
            // A non-positive expected id never matches, even if the server also reports 0 for an
            // unknown device.
            return expectedIdDevice > 0 && info != null && info.IDDevice == expectedIdDevice;
        }

        public static string BuildDeviceInfoUrl(string normalizedServerRoot, string immatDevice)
        {
            // The normalised root is concatenated directly, so it is expected to end with a slash.
            // The immat is escaped as one path segment, so a "/" in it becomes %2F instead of a
            // new segment.
            return normalizedServerRoot + "apinos/kiosk/GetDeviceInfo/" + Uri.EscapeDataString(immatDevice ?? string.Empty);
        }

        private static ServerUrlSwitchResult Result(ServerUrlSwitchOutcome outcome, string requested, string normalized, DeviceIdentityInfo info, string detail)
        {
            return new ServerUrlSwitchResult(outcome, requested, normalized, info, detail);
        }

        private static string Excerpt(string s)
        {
            if (string.IsNullOrEmpty(s)) return string.Empty;
            var oneLine = s.Replace("\r", " ").Replace("\n", " ");
            // Keeps log details to one line of at most 120 characters plus an ellipsis, e.g. a
            // 500-character body becomes its first 120 characters and "…".
            return oneLine.Length > 120 ? oneLine.Substring(0, 120) + "…" : oneLine;
        }

        private static readonly JsonSerializerOptions ReadOptions = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true
        };
    }
}
