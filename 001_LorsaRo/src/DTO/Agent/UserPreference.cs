namespace LorsaRo.DTO.Agent
{
    /// <summary>
    /// One named preference of an agent, stored as a string.
    /// </summary>
    public class UserPreference
    {
        /// <summary>
        /// ID du compte, généralement constant sauf cas où 
        /// un utilisateur travaillerait pour plusieurs structures
        /// </summary>
        public int IdCompte { get; set; }

        public int IdAgent { get; set; }

        public string PreferenceName { get; set; }

        /// <summary>
        /// Stored as text; the reader converts it to the type it needs.
        /// </summary>
        public string PreferenceValue { get; set; }
    }
}
