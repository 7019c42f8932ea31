namespace LorsaRo.Enums.MailAlert
{
    /// <summary>
    /// Action réalisée sur l'alerte
    /// </summary>
    public enum ActionAlert
    {
        /// <summary>
        /// L'alerte n'est pas concernée
        /// </summary>
        Notconcerned = -1,
        /// <summary>
        /// Values from 0 up describe the outcome. -1 means the alert was not evaluated.
        /// </summary>
        Error = 0,
        AlertSent = 1,
        LimitNotReachOrNotActivated = 2,
        DelayBetweenAlertNotReachedOrNoDest = 3
    }
}
