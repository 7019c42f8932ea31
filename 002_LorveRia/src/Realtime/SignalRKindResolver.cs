using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace LorveRia.Realtime
{
    /// <summary>
    /// Probe the server to decide which SignalR SDK to use *before* a connection
    /// is built.
    ///
    /// <para>Calls <c>GET {serverRoot}/api/realtime/kind</c>. A 2xx response whose body
    /// contains <c>core</c> selects <see cref="SignalRClientKind.Core"/>; anything else
    /// falls back to <see cref="SignalRClientKind.Classic"/>.</para>
    ///
    /// <para><see cref="ResolveAsync"/> returns the kind only;
    /// <see cref="ResolveDetailedAsync"/> returns a <see cref="SignalRKindResolution"/>
    /// which also tells whether the result is stable or provisional.</para>
    /// </summary>
    public static class SignalRKindResolver
    {
        public const string CapabilityPath = "api/realtime/kind";

        public static readonly TimeSpan DefaultTimeout = TimeSpan.FromSeconds(4);

        // HttpClient handles connection pooling and TLS — share a single instance.
        private static readonly HttpClient _http = new HttpClient();

        /// <summary>
        /// Probe the server and resolve the SDK to use. The optional
        /// <paramref name="headers"/> are added to the probe request before it is sent
        /// (e.g. for a server behind an authenticating proxy).
        /// </summary>
        public static async Task<SignalRClientKind> ResolveAsync(string serverRoot, Action<string> log = null, TimeSpan? timeout = null, IDictionary<string, string> headers = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            var resolution = await ResolveDetailedAsync(serverRoot, log, timeout, headers, cancellationToken).ConfigureAwait(false);
            return resolution.Kind;
        }

        /// <summary>
        /// Variante stabilité — retourne un <see cref="SignalRKindResolution"/> avec le kind et
        /// l'indicateur <see cref="SignalRKindResolution.IsDefinitive"/>. Préférer cette
        /// surface dès qu'un consommateur doit <i>retenter</i> sur résultat provisoire plutôt que
        /// figer une valeur dans ses settings persistés.
        ///
        /// <para>Même paramètre optionnel <paramref name="headers"/> que
        /// <see cref="ResolveAsync"/> (null = aucun en-tête ajouté).</para>
        /// </summary>
        public static async Task<SignalRKindResolution> ResolveDetailedAsync(string serverRoot, Action<string> log = null, TimeSpan? timeout = null, IDictionary<string, string> headers = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // An empty root is treated as a definitive Classic result with no request made.
            // Retrying cannot change the outcome.
            if (string.IsNullOrWhiteSpace(serverRoot))
            {
                return Finish(log, new SignalRKindResolution(SignalRClientKind.Classic, isDefinitive: true, reason: "serverRoot vide"));
            }

            // La borne (DefaultTimeout par défaut) est portée par un CancellationTokenSource
            // composé avec le cancellationToken de l'appelant.
            var url = serverRoot.TrimEnd('/') + "/" + CapabilityPath;
            try
            {
                using (var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
                {
                    // The default bound is 4 s. Caller cancellation and this timer share the same
                    // catch, and are told apart there by the caller's token.
                    cts.CancelAfter(timeout ?? DefaultTimeout);
                    using (var request = new HttpRequestMessage(HttpMethod.Get, url))
                    {
                        // En-têtes opt-in appliqués sur la requête AVANT envoi.
                        // TryAddWithoutValidation pour tolérer les valeurs non standards sans lever.
                        if (headers != null)
                        {
                            foreach (var header in headers)
                            {
                                request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                            }
                        }
                        // ResponseContentRead buffers the body inside the bound, so the later
                        // ReadAsStringAsync is not left running without one.
                        using (var response = await _http.SendAsync(
                            request,
                            HttpCompletionOption.ResponseContentRead,
                            cts.Token).ConfigureAwait(false))
                        {
                            var code = (int)response.StatusCode;
                            if (!response.IsSuccessStatusCode)
                            {
                                // 5xx et 407/408/429 (blocage proxy ou surcharge transitoire)
                                // → provisoire ; autres 4xx → cause structurelle → définitif Classic.
                                bool transient = code >= 500 || code == 407 || code == 408 || code == 429;
                                return Finish(log, new SignalRKindResolution(
                                    SignalRClientKind.Classic,
                                    isDefinitive: !transient,
                                    reason: "HTTP " + code + " sur " + url));
                            }

                            // No token here. The body was already buffered by ResponseContentRead.
                            var body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                            // This is a case-insensitive substring test anywhere in the body.
                            // "Core", "{\"kind\":\"core\"}" or any text containing those letters
                            // selects Core. An empty 2xx body gives Classic.
                            if (!string.IsNullOrEmpty(body) && body.IndexOf("core", StringComparison.OrdinalIgnoreCase) >= 0)
                            {
                                return Finish(log, new SignalRKindResolution(
                                    SignalRClientKind.Core,
                                    isDefinitive: true,
                                    reason: "serveur Core détecté"));
                            }

                            // Réponse sans « core » → classic.
                            return Finish(log, new SignalRKindResolution(
                                SignalRClientKind.Classic,
                                isDefinitive: true,
                                reason: "réponse sans \"core\""));
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation is never definitive, whether it came from the caller or from the
                // timer. Only the reason text differs.
                bool userCancelled = cancellationToken.IsCancellationRequested;
                return Finish(log, new SignalRKindResolution(
                    SignalRClientKind.Classic,
                    isDefinitive: false,
                    reason: userCancelled ? "sonde annulée" : "délai de la sonde dépassé"));
            }
            catch (Exception ex)
            {
                // Network and DNS failures count as transient, so the result is provisional
                // Classic.
                return Finish(log, new SignalRKindResolution(
                    SignalRClientKind.Classic,
                    isDefinitive: false,
                    reason: "erreur '" + ex.Message + "'"));
            }
        }

        private static SignalRKindResolution Finish(Action<string> log, SignalRKindResolution resolution)
        {
            // Le diagnostic est émis depuis le record (source de vérité unique).
            if (log != null) log("[SignalRKindResolver] → " + resolution);
            return resolution;
        }
    }
}
