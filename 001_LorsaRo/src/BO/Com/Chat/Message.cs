namespace LorsaRo.BO.Com.Chat
{
    /// <summary>
    /// MessageExpediteur may be null, and MessageTexte starts as an empty string.
    /// </summary>
    public class Message
    {
        #region Propriétés
        public UserChat?  MessageExpediteur { get; set; }

        /// <summary>
        /// Message texte
        /// </summary>
        public string     MessageTexte { get; set; } = string.Empty;
        
        /// <summary>
        /// Date et heure d'envoi du message
        /// </summary>
        public DateTime   MessageEnvoyeLe { get; set; }
        #endregion

        #region Methodes
        public Message()
        {
            // The send time is in UTC, stamped when the object is built rather than when it is
            // sent.
            MessageEnvoyeLe = DateTime.UtcNow;
        }
        #endregion
    }
}
