using System;
using System.Net;
using System.Net.Http;

namespace LorveRia.Realtime
{
    /// <summary>
    /// Détection d'un échec de connexion dû à un hub introuvable côté serveur
    /// (404/405), typiquement quand le client n'utilise pas le SDK SignalR attendu
    /// par le serveur. Un handler <c>ConnectFailed</c> peut s'en servir pour
    /// informer clairement l'utilisateur.
    /// </summary>
    public static class SignalRHubMismatch
    {
        /// <summary>
        /// Retourne vrai si l'exception (ou l'une de ses causes internes) ressemble à
        /// un 404/405 sur le hub — votre <see cref="SignalRConnectionOptions.ConnectFailed"/>
        /// handler peut alors afficher un message ciblé.
        /// </summary>
        public static bool IsWrongHubError(Exception ex)
        {
            // Walks the whole InnerException chain, because the SDK can wrap the HTTP failure one
            // or more levels deep.
            for (var current = ex; current != null; current = current.InnerException)
            {
                // The typed status code is checked first. When the code is absent on an
                // HttpRequestException, only the message text below can match.
                if (current is HttpRequestException hre && hre.StatusCode.HasValue)
                {
                    if (hre.StatusCode.Value == HttpStatusCode.NotFound ||
                        hre.StatusCode.Value == HttpStatusCode.MethodNotAllowed)
                    {
                        return true;
                    }
                }

                var message = current.Message;
                if (string.IsNullOrEmpty(message)) continue;
                // Message text is the fallback for exceptions that carry no status code. These
                // literals follow the wording HttpClient uses, so other wording will not match.
                if (message.Contains("StatusCode: 404") ||
                    message.Contains("StatusCode: 405") ||
                    message.Contains("404 (Not Found)") ||
                    message.Contains("405 (Method Not Allowed)"))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
