namespace LorsaRo.Enums.TicketingPromptElement
{
    /// <summary>
    /// Ces valeurs définissent certaines entrée clavier pour les textboxes du TicketingPrompt
    /// </summary>
    public enum DataType
    {
        /// <summary>
        /// This sets the keyboard layout only; it does not validate input. Default (0) gives the
        /// standard keyboard.
        /// </summary>
        Default = 0,

        /// <summary>ouvre le clavier numérique</summary>
        PhoneNumber = 1,

        /// <summary>ouvre le clavier numérique pour un numéro de téléphone mobile</summary>
        MobilePhoneNumber = 2,

        /// <summary>affiche le @ sur le clavier</summary>
        Email = 3
    }
}
