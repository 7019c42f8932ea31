namespace LorsaRo.Enums
{
    public static partial class TicketingPromptElement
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
            Email = 3,

            // Names the callers use for the same keyboards; an alias gives the same ToString(), so
            // the type strings written and compared stay equal.
            Phone = PhoneNumber,
            TEL_FR = PhoneNumber,
            Mobile = MobilePhoneNumber,
            TelephoneSMS = MobilePhoneNumber,
            MOBILE_FR = MobilePhoneNumber,
            EMAIL = Email,
            Text = Default,
            String = Default,
            TEXT = Default
        }
    }
}
