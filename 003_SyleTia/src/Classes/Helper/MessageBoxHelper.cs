using System;
using System.Threading;
using System.Threading.Tasks;
using MsBox.Avalonia.Enums;

namespace SyleTia.Classes.Helper
{
    /// <summary>
    /// Wrapper du MessageBox Avalonia.
    /// Les boîtes s'ouvrent en popup modal dans la vue affichée (<c>IMsBox.ShowAsPopupAsync(owner)</c>)
    /// quand un hôte est disponible, sinon via <c>ShowAsync()</c> sur la fenêtre principale.
    ///
    /// Auto-close : on ferme manuellement via <c>IClose.Close()</c> sur la box
    /// retournée par <c>GetMessageBoxStandard(params)</c>, déclenché par un Task.Delay concurrent.
    /// </summary>
    public static class MessageBoxHelper
    {
        /// <summary>Show générique avec auto-close optionnel.
        /// Si <paramref name="autoCloseSec"/> > 0 et l'utilisateur ne clique pas dans ce délai,
        /// la fenêtre se ferme automatiquement en retournant <paramref name="defaultResult"/>.</summary>
        public static async Task<ButtonResult> ShowAsync(
            string caption, string message,
            ButtonEnum button = ButtonEnum.Ok,
            Icon icon = Icon.None,
            int autoCloseSec = 0,
            ButtonResult defaultResult = ButtonResult.None)
        {
            try
            {
                var dto = new MsBox.Avalonia.Dto.MessageBoxStandardParams
                {
                    ContentTitle = caption ?? string.Empty,
                    ContentMessage = message ?? string.Empty,
                    ButtonDefinitions = button,
                    Icon = icon,
                    WindowStartupLocation = Avalonia.Controls.WindowStartupLocation.CenterOwner
                };

                var box = MsBox.Avalonia.MessageBoxManager.GetMessageBoxStandard(dto);

                // Owner first (modal in-window). Fallback auto (fenêtre principale) si pas d'owner dispo.
                Avalonia.Controls.ContentControl owner = ResolveOverlayOwner();
                // Awaiting the popup/window task is what yields the clicked button; the auto-close
                // path races this same task rather than starting a second box.
                var showTask = owner != null
                    ? box.ShowAsPopupAsync(owner)
                    : box.ShowAsync();

                // Zero or negative means no timeout: the caller waits for the user indefinitely.
                if (autoCloseSec <= 0)
                    return await showTask.ConfigureAwait(false);

                using var cts = new CancellationTokenSource();
                var delayTask = Task.Delay(TimeSpan.FromSeconds(autoCloseSec), cts.Token);
                // Whichever finishes first wins; if the user clicks before the delay, the delay is
                // cancelled so its timer does not linger.
                if (await Task.WhenAny(showTask, delayTask).ConfigureAwait(false) == showTask)
                {
                    cts.Cancel();
                    return await showTask.ConfigureAwait(false);
                }

                // Timeout reached: the box is closed by hand and the caller gets defaultResult,
                // not whatever the closed box task later reports.
                await Avalonia.Threading.Dispatcher.UIThread.InvokeAsync(() => TryCloseBox(box));
                return defaultResult;
            }
            catch (Exception ex)
            {
                // Any failure (building, showing or closing the box) is reported and mapped to
                // defaultResult, so callers never see an exception.
                PlayerErrorHelper.SendError("MessageBoxHelper.ShowAsync EXCEPTION", ex);
                return defaultResult;
            }
        }

        /// <summary>Résout l'hôte in-window (UserControl affiché dans l'overlay) si possible, null sinon.
        /// C'est ce contrôle qui est passé à ShowAsPopupAsync comme owner.</summary>
        private static Avalonia.Controls.ContentControl ResolveOverlayOwner()
        {
            // In-window popups are only used under a single-view lifetime; desktop lifetimes fall
            // back to ShowAsync on the main window.
            if (Avalonia.Application.Current?.ApplicationLifetime
                    is not Avalonia.Controls.ApplicationLifetimes.ISingleViewApplicationLifetime)
                return null;

            // The visual tree may only be read on the UI thread; from another thread no owner is
            // resolved and the window fallback is used.
            if (!Avalonia.Threading.Dispatcher.UIThread.CheckAccess())
                return null;

            var main = WindowHelper.GetMainView();
            var overlay = main?.BelvarioOverlay;
            if (overlay == null || !overlay.IsShown) return null;

            // On traverse les Decorator pour remonter au UserControl racine, qui
            // implémente IMessageBoxHost et expose MessageBoxHost.
            var content = overlay.ContenuAffiche;
            // Wrapping Decorators are peeled off until the root content is reached; if that root
            // is not an IMessageBoxHost, null is returned.
            while (content is Avalonia.Controls.Decorator dec)
                content = dec.Child;

            return (content as IMessageBoxHost)?.MessageBoxHost;
        }

        /// <summary>
        /// Confirmation that resolves to Yes by default when it closes itself on timeout or fails.
        /// </summary>
        public static Task<ButtonResult> ConfirmAsync(
            string caption, string message,
            int autoCloseSec = 0,
            ButtonResult defaultResult = ButtonResult.Yes)
            => ShowAsync(caption, message, ButtonEnum.YesNo, Icon.Question, autoCloseSec, defaultResult);

        public static Task<ButtonResult> InfoAsync(
            string caption, string message, int autoCloseSec = 0)
            => ShowAsync(caption, message, ButtonEnum.Ok, Icon.Info, autoCloseSec, ButtonResult.Ok);

        public static Task<ButtonResult> ErrorAsync(
            string caption, string message, int autoCloseSec = 0)
            => ShowAsync(caption, message, ButtonEnum.Ok, Icon.Error, autoCloseSec, ButtonResult.Ok);

        public static Task<ButtonResult> WarningAsync(
            string caption, string message, int autoCloseSec = 0)
            => ShowAsync(caption, message, ButtonEnum.Ok, Icon.Warning, autoCloseSec, ButtonResult.Ok);

        // Close a running box by invoking IClose.Close() (best-effort).
        private static void TryCloseBox<T>(MsBox.Avalonia.Base.IMsBox<T> box)
        {
            try
            {
                if (box is MsBox.Avalonia.Base.IClose closeable)
                    closeable.Close();
            }
            catch (Exception ex)
            {
                // A close failure is only logged: the timeout result has already been chosen and
                // must still be returned.
                PlayerErrorHelper.WriteLogInfo("MessageBoxHelper.TryCloseBox best-effort failed: " + ex.Message);
            }
        }
    }
}
