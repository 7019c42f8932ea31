using SyleTia.Classes.Helper;

namespace SyleTia.Classes.Diagnostics
{
    /// <summary>
    /// Journal de diagnostic des bandeaux défilants (marquee, scroller).
    /// Actif seulement si le réglage <c>ScrollerDiagnostics</c> est coché ; sinon
    /// <see cref="Log"/> n'écrit rien.
    /// </summary>
    public static class ScrollerDiag
    {
        /// <summary>Vrai quand le réglage ScrollerDiagnostics est actif.</summary>
        public static bool Enabled => SettingsHelper.AppSettings?.ScrollerDiagnostics == true;

        /// <summary>Écrit la ligne dans le journal du player, seulement si <see cref="Enabled"/>.</summary>
        public static void Log(string message)
        {
            if (!Enabled) return;
            PlayerErrorHelper.WriteLogInfo(message);
        }
    }
}
