using SyleTia.Classes.Helper;

namespace SyleTia.Classes.Diagnostics
{
    /// <summary>
    /// Journal de diagnostic de la vidéo (temps de création/destruction des lecteurs LibVLC).
    /// Actif seulement si le réglage <c>VideoDiagnostics</c> est coché.
    /// </summary>
    public static class VideoDiag
    {
        /// <summary>Vrai quand le réglage VideoDiagnostics est actif.</summary>
        public static bool Enabled => SettingsHelper.AppSettings?.VideoDiagnostics == true;

        /// <summary>Écrit la ligne dans le journal du player, seulement si <see cref="Enabled"/>.</summary>
        public static void Log(string message)
        {
            if (!Enabled) return;
            PlayerErrorHelper.WriteLogInfo(message);
        }
    }
}
