namespace LorsaRo.Enums.Inscription
{
    /// <summary>
    /// Ordre et exclusivité des moyens de contact (email, SMS) utilisés pour l'envoi des messages.
    /// </summary>
    public enum ContactMeanSendingOrder
    {
        /// <summary>
        /// These are stored values. None (0) means no contact mean.
        /// </summary>
        None = 0,
        EmailFirst = 10,
        SMSFirst = 20,
        EmailOnly = 110,
        SMSOnly = 120,
        BothAny = 230,
    }
}
