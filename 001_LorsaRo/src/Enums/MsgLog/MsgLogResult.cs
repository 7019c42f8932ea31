namespace LorsaRo.Enums.MsgLog
{
    /// <summary>
    /// Résultat de l'envoi d'un message.
    /// </summary>
    public enum MsgLogResult
    {
        /// <summary>
        /// en attente d'envoi
        /// </summary>
        Pending = 0, 
        /// <summary>
        /// Pending is 0, so a new record defaults to pending.
        /// </summary>
        Failed = 1,
        OK = 2
    }
     
}
