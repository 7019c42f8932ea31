namespace SyleTia.Classes.Helper
{
    /// <summary>
    /// Message de notification à afficher brièvement par-dessus le player
    /// (<see cref="WindowHelper.DisplayMessage"/>).
    /// </summary>
    public sealed class DisplayMessagePopUp
    {
        /// <summary>Titre (facultatif).</summary>
        public string Title { get; set; }

        /// <summary>Texte du message.</summary>
        public string Message { get; set; }

        /// <summary>Durée d'affichage en secondes (défaut : <see cref="WPFCommon.shortdisplaymessage"/>).</summary>
        public int DisplaySeconds { get; set; } = WPFCommon.shortdisplaymessage;
    }

    /// <summary>
    /// Nom réel de la fenêtre de notification : un nouveau message ferme celui déjà affiché sous
    /// le même nom avant de s'afficher.
    /// </summary>
    public enum RealNameMsgClose
    {
        /// <summary>Fenêtre des notifications du player.</summary>
        WdwNotificationDisplay
    }
}
