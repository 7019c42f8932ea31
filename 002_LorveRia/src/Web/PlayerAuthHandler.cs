using LorveRia.Security;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace LorveRia.Web
{
    /// <summary>
    /// DelegatingHandler HttpClient qui releve la pAuth.md en lecture seule depuis la securite device (A-AVA-069/071)
    /// et horodate chaque requete HTTP, pour que le serveur conditionne certains endpoints a une securite device intacte.
    /// Ajoute PAR-DESSUS Authorization (on ne la remplace jamais). Pur : aucune dependance UI ;
    /// la lecture sort de PlayerIdentity.Provider (lambda injectee au demarrage) et le calcul de LorveRia.Security.PlayerAuthStamp.
    /// Doit rester SANS AUCUN TIMEOUT ni RESTRICTION : c'est un pur hook de la pipeline qui laisse passer l'appel.
    /// </summary>
    public sealed class PlayerAuthHandler : DelegatingHandler
    {
        /// <summary>
        /// Stamping is done before forwarding and never alters the outcome. Any stamping error is
        /// swallowed and the request goes out unchanged.
        /// </summary>
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            TryStamp(request);
            return base.SendAsync(request, cancellationToken);
        }

        private static void TryStamp(HttpRequestMessage request)
        {
            try
            {
                var provider = PlayerIdentity.Provider;
                if (provider == null)
                    return;

                PlayerIdentitySnapshot snap = provider();
                // Devices with an id of zero or less are not stamped.
                if (snap == null || snap.IDDevice <= 0)
                    return;

                // Headers are only added for the host of the configured server root, so device
                // identity is never sent to other hosts. The port and scheme are not compared.
                if (!SameHost(request.RequestUri, snap.ServerRoot))
                    return;

                var headers = PlayerAuthStamp.BuildHeaders(snap);
                foreach (var kv in headers)
                    Set(request, kv.Key, kv.Value);
            }
            catch
            {
                // horodatage best-effort : ne jamais bloquer l'appel HTTP
            }
        }

        private static void Set(HttpRequestMessage req, string name, string value)
        {
            // Remove first so that a resent or reused request ends up with one value rather than a
            // duplicate header.
            req.Headers.Remove(name);
            req.Headers.TryAddWithoutValidation(name, value);
        }

        private static bool SameHost(Uri requestUri, string serverRoot)
        {
            if (requestUri == null || !requestUri.IsAbsoluteUri || string.IsNullOrEmpty(serverRoot))
                return false;
            try
            {
                Uri srvRoot = new Uri(serverRoot, UriKind.Absolute);
                return string.Equals(requestUri.Host, srvRoot.Host, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }
    }
}
