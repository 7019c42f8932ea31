using LorsaRo.BO.Com.Chat;

namespace LorsaRo.DTO.DevicesCommunication
{
    /// <summary>
    /// Kind de message portant l'enveloppe de relais temps reel cross-pool (Â« mise a jour en temps reel Â»).
    /// </summary>
    public class RealtimeRelayEnvelope
    {
        /// <summary>
        /// Selects which of the optional members below carry meaning; receivers read only the
        /// members documented for that kind.
        /// </summary>
        public RealtimeRelayKind Kind { get; set; }

        public long TicketId { get; set; }

        public int SiteId { get; set; }

        public int TaskId { get; set; }

        /// <summary>
        /// Nullable ids are left null when the kind does not target an account or a counter.
        /// </summary>
        public int? IdCompte { get; set; }

        public int? GuichetId { get; set; }

        public int? NewStatus { get; set; }

        /// <summary>Agent emetteur du commentaire chat (<see cref="RealtimeRelayKind.RelayChatComment"/>).</summary>
        public UserChat? Agent { get; set; }

        /// <summary>Logins cibles d'une diffusion chat restreinte (<see cref="RealtimeRelayKind.RelayChatComment"/>).</summary>
        public string[]? Logins { get; set; }

        /// <summary>Texte libre porte par une diffusion de presence (<see cref="RealtimeRelayKind.RelayPresenceChanged"/>).</summary>
        public string Cmd { get; set; } = string.Empty;

        /// <summary>Adresse MAC de la borne porte par le geste a distance (<see cref="RealtimeRelayKind.RelayRemoteInputCommand"/>).</summary>
        public string Mac { get; set; } = string.Empty;

        /// <summary>Repertoire APINOS de la borne portant le contenu a ecouter (<see cref="RealtimeRelayKind.RelayListenDeviceRequest"/>).</summary>
        public string ServerPath { get; set; } = string.Empty;

        /// <summary>
        /// Defaults to empty rather than null, like the other string members, so receivers can read
        /// it without a null check.
        /// </summary>
        public string Text { get; set; } = string.Empty;

        /// <summary>Indicateur d'etat connecte/deconnecte (<see cref="RealtimeRelayKind.RelayPresenceChanged"/>).</summary>
        public bool PresenceJoin { get; set; }

        /// <summary>
        /// Defaults to empty when the sender leaves it unset.
        /// </summary>
        public string Origin { get; set; } = string.Empty;
    }
}
