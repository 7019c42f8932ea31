using System;

namespace SyleTia.Classes.Abstractions
{
    /// <summary>
    /// Début ou fin d'une navigation du navigateur intégré.
    /// </summary>
    public sealed class WebBrowserNavigationEventArgs : EventArgs
    {
        public WebBrowserNavigationEventArgs(bool isSuccess, string url, int httpStatusCode)
        {
            IsSuccess = isSuccess;
            Url = url;
            HttpStatusCode = httpStatusCode;
        }

        /// <summary>Vrai si la navigation a abouti (toujours vrai au démarrage).</summary>
        public bool IsSuccess { get; }

        /// <summary>Adresse concernée, null si inconnue.</summary>
        public string Url { get; }

        /// <summary>Code HTTP de la réponse, 0 quand le moteur ne le donne pas.</summary>
        public int HttpStatusCode { get; }
    }
}
