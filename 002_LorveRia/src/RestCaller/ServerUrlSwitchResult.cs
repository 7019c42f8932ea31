using LorsaRo.DTO.DevicesCommunication;

namespace LorveRia.RestCaller
{
    /// <summary>
    /// Résultat d'un essai de changement d'URL du serveur depuis le terminal.
    /// </summary>
    public sealed class ServerUrlSwitchResult
    {
        /// <summary>Construit un résultat à partir des valeurs déjà connues.</summary>
        internal ServerUrlSwitchResult(ServerUrlSwitchOutcome outcome, string requestedUrl, string normalizedUrl
            , DeviceIdentityInfo? deviceInfo, string detail)
        {
            Outcome = outcome;
            RequestedUrl = requestedUrl;
            NormalizedUrl = normalizedUrl;
            DeviceInfo = deviceInfo;
            Detail = detail;
        }

        /// <summary>Vrai si l'adresse a été commutée.</summary>
        public bool IsApplied => Outcome == ServerUrlSwitchOutcome.Applied;

        /// <summary>Issue détaillée de l'essai.</summary>
        public ServerUrlSwitchOutcome Outcome { get; }

        /// <summary>Adresse telle qu'elle nous a été fournie.</summary>
        public string RequestedUrl { get; }

        /// <summary>Adresse normalisée réellement testée.</summary>
        public string NormalizedUrl { get; }

        /// <summary>Informations renvoyées par la cible.</summary>
        public DeviceIdentityInfo? DeviceInfo { get; }

        /// <summary>Détail textuel de la cause d'un refus.</summary>
        public string Detail { get; }

        /// <summary>
        /// Only the requested URL and the detail appear here; the normalised URL and the device
        /// information are left out.
        /// </summary>
        public override string ToString()
        {
            // The detail is appended only when it is non-empty, so a successful switch gives a
            // one-part line.
            return $"[SERVER-URL] {Outcome} demande='{RequestedUrl}'"
                + (string.IsNullOrEmpty(Detail) ? string.Empty : $" — {Detail}");
        }
    }
}
