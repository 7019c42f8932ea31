using Avalonia.Controls;
using Avalonia.Threading;
using SyleTia.Classes.Helper;

namespace SyleTia.Classes.Platform.Input
{
    /// <summary>
    /// Les vues hôtes natives (WebView2, surface VLC) sont posées au-dessus du compositing Avalonia. Sans les
    /// rendre transparentes aux entrées, le curseur au-dessus du média fait disparaître la barre de statut et
    /// empêche le survol de la galerie d'apparaître. L'application est posée par le code de la plateforme.
    /// </summary>
    public static class NativeInputPassThrough
    {
        /// <summary>Classe Win32 de la fenêtre WebView2 créée par Avalonia.Controls.WebView.</summary>
        public const string WebViewClass = "Chrome_WidgetWin_0";

        /// <summary>Classe Win32 de la surface de rendu VLC.</summary>
        public const string VlcVideoClass = "VLC video main";

        /// <summary>
        /// Set by the platform code. While it is null, Apply does nothing and nothing is retried.
        /// </summary>
        public static System.Func<Control, string, Result> PlatformApply { get; set; }

        /// <summary>
        /// Rend la vue native <paramref name="nativeClass"/> incapable de recevoir des entrées (souris, clavier,
        /// tactile). Sans plateforme reliée cette méthode ne fait rien.
        /// </summary>
        public static void Apply(Control host, string nativeClass, string traceName)
        {
            // Without a platform hook there is nothing to apply, so no dispatch to the UI thread
            // is queued.
            if (PlatformApply is null)
            {
                return;
            }
            // TryApply and its retry timer touch Avalonia controls, so they must run on the UI
            // thread; calls from other threads are posted there.
            if (Dispatcher.UIThread.CheckAccess())
            {
                TryApply(host, nativeClass, traceName, 1);
                return;
            }
            Dispatcher.UIThread.Post(() => TryApply(host, nativeClass, traceName, 1));
        }

        // A l'ouverture d'un média la surface de rendu se recrée et la vue native peut n'être pas prête au
        // premier essai : on rejoue, au plus MaxAttempts fois, tant que le contrôle est sous un TopLevel.
        private const int MaxAttempts = 5;
        /// <summary>
        /// With 5 attempts 300 ms apart, the native view has about 1.2 s after the first try to
        /// appear.
        /// </summary>
        private static readonly System.TimeSpan RetryDelay = System.TimeSpan.FromMilliseconds(300);

        private static void TryApply(Control host, string nativeClass, string traceName, int attempt)
        {
            // The hook is read into a local once, so it cannot turn null between the check and the
            // call.
            System.Func<Control, string, Result> apply = PlatformApply;
            // A host that has left the visual tree has no native window to search, so the retry
            // chain stops quietly.
            if (apply is null || TopLevel.GetTopLevel(host) is null)
            {
                return;
            }
            Result result;
            try
            {
                // A throwing hook is logged and never retried, unlike NotFound.
                result = apply(host, nativeClass);
            }
            catch (System.Exception ex)
            {
                PlayerErrorHelper.WriteLogError("[A-AVA-237] '" + traceName + "' : vue native non rendue transparente aux entrées", ex);
                return;
            }
            if (result == Result.Applied)
            {
                PlayerErrorHelper.WriteLogInfo($"[A-AVA-237] '{traceName}' : vue native ({nativeClass}) transparente aux entrées (essai {attempt})");
                return;
            }
            // NotFound = vue pas encore visible, on rejoue. AlreadyDone = fait, arrêt.
            if (result == Result.NotFound && attempt < MaxAttempts)
            {
                // Each retry is a fresh one-shot timer on the UI thread, so at most one attempt is
                // pending per Apply call.
                DispatcherTimer.RunOnce(() => TryApply(host, nativeClass, traceName, attempt + 1), RetryDelay);
                return;
            }
            if (result == Result.NotFound)
            {
                // Only NotFound at the last attempt reaches this log; AlreadyDone ends silently.
                PlayerErrorHelper.WriteLogInfo($"[A-AVA-237] '{traceName}' : vue native ({nativeClass}) introuvable après {attempt} essais — la galerie ne s'ouvrira pas au survol pendant ce média");
            }
        }

        /// <summary>
        /// Values returned by PlatformApply; only NotFound leads to a retry.
        /// </summary>
        public enum Result
        {
            NotFound = 0,
            AlreadyDone = 1,
            Applied = 2,
            // Names the desktop implementation returns for the same outcomes.
            Pending = NotFound,
            AlreadyDisabled = AlreadyDone,
            Disabled = Applied
        }
    }
}
