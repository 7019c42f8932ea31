using System;

namespace LorsaRo.DTO.DevicesCommunication
{
    /// <summary>
    /// One live-update subscription: a connection bound to a ticket or to a device.
    /// </summary>
    public class TicketsLive
    {
        /// <summary>
        /// Key prefixes keep ticket ids and device plates apart, so ticket 12 and a device named
        /// "12" never collide.
        /// </summary>
        public const string prefixTicketID = "Ticket___";
        public const string prefixDeviceID = "Device___";

        private string _connectionId;
        public string ConnectionId
        {
            get { return _connectionId; }
            set { _connectionId = value; }
        }

        /// <summary>
        /// Clé de jointure d'un abonnement live. Préfixée d'un espace de noms pour que les abonnements
        /// basés sur un numéro de ticket et ceux basés sur une immatriculation de device restent
        /// distincts dans les calculs d'abonnements pertinents. Les chaînes collectées depuis les
        /// requêtes serveur sont automatiquement préfixées selon que la valeur est sous forme d'entier (ticket) ou non (immatriculation device).
        /// </summary>
        public string Identifier
        {
            get
            {
                // A positive ticket takes precedence over a device plate when both are set.
                if (TicketID > 0) return prefixTicketID + TicketID.ToString();
                if (!string.IsNullOrWhiteSpace(DeviceImmat)) return prefixDeviceID + DeviceImmat;
                // With neither a ticket nor a plate, each read returns a new value, so this key
                // never matches any other subscription.
                return "Random" + Guid.NewGuid().ToString();
            }
        }

        public long TicketID { get; set; }
        public int SiteID { get; set; }
        public int CompteID { get; set; }
        /// <summary>
        /// Identifiant du guichet auquel est reliée la gestion de la source du signal. Ce n'est pas le guichet qui doit également évoluer dans la connexion du consommateur.
        /// </summary>
        public int? GuichetID { get; set; }
        public int TaskID { get; set; }
        public int KnownStatus { get; set; }
        public int Type { get; set; }

        public string DeviceImmat { get; set; }

        /// <summary>
        /// Defaults to the UTC time at which the object is created.
        /// </summary>
        public DateTime UtcDateConnection { get; set; } = DateTime.UtcNow;

        public TicketsLive()
        {
            // The default constructor sets GuichetID to 0, not null, and creates a new connection
            // id.
            this.TicketID = 0;
            this.SiteID = 0;
            this.CompteID = 0;
            this.GuichetID = 0;
            this.ConnectionId = System.Guid.NewGuid().ToString();
        }
        public TicketsLive(long pidticket, int pidSite, int pidcompte)
        {
            this.TicketID = pidticket;
            this.SiteID = pidSite;
            this.CompteID = pidcompte;
        }
        public TicketsLive(long pidticket, int pidSite, int pidcompte, string pDeviceImmat)
        {
            this.TicketID = pidticket;
            this.SiteID = pidSite;
            this.CompteID = pidcompte;
            // A blank plate is stored as null, so Identifier falls back to the random form.
            DeviceImmat = !string.IsNullOrWhiteSpace(pDeviceImmat) ? pDeviceImmat : null;
        }
        public TicketsLive(long pidticket, int pidSite, int pidcompte, int? pGuichetID, string pDeviceImmat)
        {
            this.TicketID = pidticket;
            this.SiteID = pidSite;
            this.CompteID = pidcompte;
            this.GuichetID = pGuichetID;
            this.DeviceImmat = pDeviceImmat;
        }
    }
}
