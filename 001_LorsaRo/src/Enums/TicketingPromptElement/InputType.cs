namespace LorsaRo.Enums
{
    public static partial class TicketingPromptElement
    {
        /// <summary>
        /// Ces valeurs définissent les types de champs affichés dans le TicketingPrompt
        /// </summary>
        public enum InputType
        {
            /// <summary>
            /// Le champ est une zone de texte éditable
            /// </summary>
            Textbox,

            /// <summary>
            /// Autre type de champ
            /// </summary>
            Other,

            /// <summary>
            /// Affichés dans une liste déroulante dans l'interface
            /// </summary>
            DropDown,

            /// <summary>Zone de texte masquée</summary>
            Password,

            // Names the callers use for the same controls; an alias gives the same ToString().
            TextBox = Textbox,
            Text = Textbox,
            DropDownList = DropDown,
            Liste = DropDown
        }
    }
}
