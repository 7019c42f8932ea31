using System;

namespace LorsaRo.DTO.DevicesCommunication.PWA_Push
{
    /// <summary>
    /// Web-push subscription attached to a ticket.
    /// </summary>
    public class Device
    {
        public int Id { get; set; }
        /// <summary>
        /// N  ticket ou grouaprr
        /// </summary>
        public long IDFTicket { get; set; }
        public DateTime DateTicket { get; set; }
        /// <summary>
        /// id FK site du PWA
        /// </summary>
        public int IDFSite { get; set; }
        /// <summary>
        /// id FK Compte du PWA
        /// </summary>
        public int IDFCompte { get; set; }
        /// <summary>
        /// Nom du ticket à afficher dans les notif
        /// </summary>
        public string Name { get; set; }

        #region ajout Pusher 20211221
        /// <summary>
        /// Endpoint and keys of the browser push subscription; all three are needed to send a
        /// message.
        /// </summary>
        public string PushEndpoint { get; set; }
        public string PushP256DH { get; set; }
        public string PushAuth { get; set; }
        #endregion

        #region Methodes
        public bool IsValid()
        {
            // Valid only when endpoint, P256DH and auth are all non-blank.
            return !string.IsNullOrWhiteSpace(PushP256DH)
                && !string.IsNullOrWhiteSpace(PushEndpoint)
                && !string.IsNullOrWhiteSpace(PushAuth);
        }
        #endregion
    }
}
