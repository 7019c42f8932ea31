using SyleTia.Classes.Helper;

namespace SyleTia.Classes.Diagnostics
{
    /// <summary>
    /// Journal de diagnostic de la lecture audio (annonces vocales, SoundPlayer).
    /// Actif seulement si le réglage <c>AudioDiagnostics</c> est coché.
    /// </summary>
    public static class AudioDiag
    {
        /// <summary>Vrai quand le réglage AudioDiagnostics est actif.</summary>
        public static bool Enabled => SettingsHelper.AppSettings?.AudioDiagnostics == true;

        /// <summary>Écrit la ligne dans le journal du player, seulement si <see cref="Enabled"/>.</summary>
        public static void Log(string message)
        {
            if (!Enabled) return;
            PlayerErrorHelper.WriteLogInfo(message);
        }
    }
}
