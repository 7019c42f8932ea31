namespace LorsaRo.DTO.APIQuery
{
    /// <summary>
    /// Public-screen request from a display.
    /// </summary>
    public class GetPublicScreenParam
    {
        public string queryString { get; set; }

        /// <summary>
        /// Check interval defaults to 60; null is still possible when sent explicitly.
        /// </summary>
        public int? TimerCheck { get; set; } = 60;

        public string DeviceIdentity { get; set; }

        public string MB_ScreenPath { get; set; }

        /// <summary>
        /// Defaults to 0.
        /// </summary>
        public int? BufferScreenNB { get; set; } = 0;

        public string PlayerVersion { get; set; }
        public string OSInfo { get; set; }

        /// <summary>
        /// Ajoute ou non les éléments HTML, l'application APK AlriTor, les AGILE ne demande pas
        /// Le logo AlriTor sur les écrans
        /// AGILE et AlriTor APK donnent en Lflxe Html, Taille écran width, height
        /// </summary>
        public bool AddHTML { get; set; } = true;
        /// <summary>
        /// Free text for the preview mode.
        /// </summary>
        public string PreviewMode { get; set; }

        /// <summary>
        /// idtpl écran optionnel à tester en preview seulement
        /// </summary>
        public int? idtpl { get; set; }
    }
}
