using System;

namespace LorsaRo.DTO.DevicesCommunication.PWA_Push
{
    /// <summary>
    /// Subscription lookup result for one ticket.
    /// </summary>
    public class PWASubStatus
    {
        public long IDFTicket { get; set; }
        /// <summary>
        /// pas vraiment util ?
        /// </summary>
        public bool Exist { get; set; }
        /// <summary>
        /// De l'api anti-cheater pour restituer un message d'erreur
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// pas vraiment util ?
        /// </summary>
        public DateTime UpdateUTCDateMessate { get; set; }

        /// <summary>
        /// Null when no subscription exists.
        /// </summary>
        public Device PWADevice { get; set; }
    }
}
