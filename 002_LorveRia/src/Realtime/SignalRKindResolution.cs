namespace LorveRia.Realtime
{
    /// <summary>
    /// Résultat de la sonde de capacité du serveur : le <see cref="Kind"/> retourné par
    /// <see cref="SignalRKindResolver"/> accompagné de sa <b>stabilité</b>.
    /// </summary>
    /// <remarks>
    /// Le fallback <c>Classic</c> couvre des causes structurelles comme des causes
    /// transitoires (timeout, serveur momentanément indisponible). Un consommateur qui
    /// persiste le kind peut consulter <see cref="IsDefinitive"/> pour ne pas figer un
    /// résultat provisoire et retenter plus tard.
    /// </remarks>
    public sealed class SignalRKindResolution
    {
        public SignalRKindResolution(SignalRClientKind kind, bool isDefinitive, string reason)
        {
            Kind = kind;
            IsDefinitive = isDefinitive;
            // A null reason is stored as empty, so ToString and log lines never show "null".
            Reason = reason ?? string.Empty;
        }

        /// <summary>Le kind effectivement retourné (Core / Classic), même en fallback.</summary>
        public SignalRClientKind Kind { get; }

        /// <summary>
        /// Vrai si le résultat est stable (réponse 2xx lue, ou erreur HTTP structurelle) ;
        /// faux si la sonde a retourné un fallback sur erreur transitoire (timeout, 5xx,
        /// 407/408/429, exception) — le consommateur peut alors vouloir retenter.
        /// </summary>
        public bool IsDefinitive { get; }

        /// <summary>Cause de la résolution, lisible pour les logs / messages UI.</summary>
        public string Reason { get; }

        /// <summary>
        /// Example output: "Classic (provisoire : HTTP 503 sur …)". Finish logs this text, so
        /// changing it changes the probe logs.
        /// </summary>
        public override string ToString()
            => Kind + (IsDefinitive ? " (définitif : " : " (provisoire : ") + Reason + ")";
    }
}
