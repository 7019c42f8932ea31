namespace LorsaRo.DTO.DevicesCommunication
{
    /// <summary>
    /// Verbes du télécommandage (valeurs 0..7, ne pas renuméroter).
    /// </summary>
    public enum RemoteInputVerb
    {
        /// <summary>Active la réception du télécommandage.</summary> 
        Arm,

        /// <summary>
        /// The implicit values run from 0 to 7 in declaration order. Add members only at the end.
        /// </summary>
        Disarm,

        /// <summary>Contrôle simple.</summary> 
        Tap,
        LongPress,
        Swipe,

        /// <summary>Touche nommée.</summary> 
        Key,

        /// <summary>Saisie de texte.</summary> 
        Text,
        
        /// <summary>Affichage du player.</summary> 
        ShowPlayer,
    }
}
