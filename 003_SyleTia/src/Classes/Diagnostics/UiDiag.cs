using SyleTia.Classes.Helper;

namespace SyleTia.Classes.Diagnostics
{
    /// <summary>
    /// Journal de diagnostic de l'interface (construction des écrans, focus, blocages du
    /// thread UI). Actif seulement si le réglage <c>UiDiagnostics</c> est coché.
    /// </summary>
    public static class UiDiag
    {
        /// <summary>Vrai quand le réglage UiDiagnostics est actif.</summary>
        public static bool Enabled => SettingsHelper.AppSettings?.UiDiagnostics == true;

        /// <summary>Écrit la ligne dans le journal du player, seulement si <see cref="Enabled"/>.</summary>
        public static void Log(string message)
        {
            if (!Enabled) return;
            PlayerErrorHelper.WriteLogInfo(message);
        }
    }
}
