namespace LorsaRo.Enums.TicketingPromptElement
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
        DropDown
    }
}
