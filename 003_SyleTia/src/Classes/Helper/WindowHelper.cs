using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Threading;
using SyleTia.Classes.Platform.Overlay;

namespace SyleTia.Classes.Helper
{
    /// <summary>
    /// Window management helpers (Avalonia port of WindowHelper.cs).
    /// Utility windows are placed on the screen hosting the Player.
    ///
    /// Main-thread access rule:
    /// - every Avalonia object read (Application.ApplicationLifetime, Window) from another
    ///   thread goes through <see cref="Dispatcher.UIThread"/>.Invoke, because
    ///   this app also uses background threads which must not touch UI objects.
    /// </summary>
    public static class WindowHelper
    {
        public static readonly Cursor DefaultActionCursor = new Cursor(StandardCursorType.Hand);

        /// <summary>
        /// Main window background (image or color) saved before it is replaced by
        /// <see cref="MaskedBackdropBrush"/>, to restore it when the screen has no content.
        /// </summary>
        private static IBrush _mainWindowBackdropBrush;

        /// <summary>
        /// Main view background (logo image/color) saved before removal, to restore
        /// it when no opaque screen covers the container.
        /// </summary>
        private static IBrush _mainViewBackdropBrush;

        // White screen logo: neutral border around playback instead of the cinema backdrop.
        private static readonly IBrush MaskedBackdropBrush = Brushes.White;

        // Height of the frameless drag zone on secondary windows (config, notifications).
        private const double DragHandleHeight = 80;

        /// <summary>
        /// Shows/Hides the backdrop of the main window [A-AVA-280].
        /// Hiding swaps its background for an opaque white brush; showing restores
        /// the background remembered the first time.
        /// </summary>
        /// <param name="visible">true = backdrop restored; false = hidden.</param>
        public static void SetMainWindowBackdropVisible(bool visible)
        {
            try
            {
                MainWindow mw = GetMainWindow();
                if (mw == null)
                {
                    return;
                }

                // Remembers the original background (image or color) the first time only;
                // thereafter this background keeps the masked brush.
                if (_mainWindowBackdropBrush == null
                    && mw.Background != null
                    && !ReferenceEquals(mw.Background, MaskedBackdropBrush))
                {
                    _mainWindowBackdropBrush = mw.Background;
                }

                if (visible)
                {
                    // Restoring is skipped when no original was captured, so the window keeps the
                    // white mask rather than getting a null background.
                    if (ReferenceEquals(mw.Background, MaskedBackdropBrush)
                        && _mainWindowBackdropBrush != null)
                    {
                        mw.Background = _mainWindowBackdropBrush;
                        PlayerErrorHelper.WriteLogInfo(
                            "WindowHelper.SetMainWindowBackdropVisible : logo RESTAURÉ (no-content)");
                    }
                }
                else if (!ReferenceEquals(mw.Background, MaskedBackdropBrush))
                {
                    mw.Background = MaskedBackdropBrush;
                    PlayerErrorHelper.WriteLogInfo(
                        "WindowHelper.SetMainWindowBackdropVisible : logo MASQUÉ, fond blanc opaque (écran avec contenu — économise ~4 ms/frame de re-raster, A-AVA-280)");
                }
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("WindowHelper.SetMainWindowBackdropVisible ERROR", ex);
            }
        }

        /// <summary>
        /// Shows/Hides the backdrop logo of the main view
        /// (<c>MainView.GridMainContainer</c> background) [A-AVA-281].
        /// Only active when <c>HideMainViewBackdrop</c> = On. The logo is removed only if an
        /// opaque screen covers the whole container; otherwise it is kept.
        /// </summary>
        /// <param name="visible">true = logo of the view restored; false = hidden if possible.</param>
        public static void SetMainViewBackdropVisible(bool visible)
        {
            try
            {
                if (!string.Equals(SettingsHelper.AppSettings?.HideMainViewBackdrop, "On", StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                MainView mainView = GetMainView();
                if (mainView?.GridMainContainer == null)
                {
                    return;
                }

                // Remembers the original background (image or color) the first time only.
                if (_mainViewBackdropBrush == null && mainView.GridMainContainer.Background != null)
                {
                    _mainViewBackdropBrush = mainView.GridMainContainer.Background;
                }

                if (visible)
                {
                    // A null grid background is the hidden state; a non-null one is left alone, so
                    // a brush set elsewhere is not overwritten.
                    if (mainView.GridMainContainer.Background == null && _mainViewBackdropBrush != null)
                    {
                        mainView.GridMainContainer.Background = _mainViewBackdropBrush;
                        PlayerErrorHelper.WriteLogInfo(
                            "[R1] SetMainViewBackdropVisible : logo de vue RESTAURÉ (no-content)");
                    }

                    return;
                }

                if (mainView.GridMainContainer.Background == null)
                {
                    return; // déjà masqué
                }

                // NEVER remove the logo unless an opaque screen covers the
                // whole container. Any ambiguity => keep it.
                string refusMasque;
                // Every failed check keeps the logo, and the reason is logged, so a refusal can be
                // traced.
                if (!EcranCouvreLeConteneurEnOpaque(mainView, out refusMasque))
                {
                    PlayerErrorHelper.WriteLogInfo(
                        $"[R1] SetMainViewBackdropVisible : masquage REFUSÉ — {refusMasque}");
                    return;
                }

                mainView.GridMainContainer.Background = null;
                PlayerErrorHelper.WriteLogInfo(
                    "[R1] SetMainViewBackdropVisible : logo de vue MASQUÉ (écran opaque couvrant — couche plein écran en moins par frame)");
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("WindowHelper.SetMainViewBackdropVisible ERROR", ex);
            }
        }

        /// <summary>
        /// Does the BelvaLor screen actually displayed cover the whole container? Checks: a current
        /// screen exists, its background is an OPAQUE SOLID COLOR, and
        /// the screen is at least as large as the container (layout size if set, otherwise measured). [A-AVA-281]
        /// </summary>
        private static bool EcranCouvreLeConteneurEnOpaque(MainView mv, out string motif)
        {
            BelvaLor screen = mv.BelvaLorCurrentScreen;
            if (screen == null)
            {
                motif = "aucun écran courant";
                return false;
            }

            // A gradient or image brush is rejected even if it looks opaque, because only a solid
            // color's alpha can be checked here.
            ISolidColorBrush fond = screen.Background as ISolidColorBrush;
            if (fond == null)
            {
                motif = $"fond d'écran non uni ({screen.Background?.GetType().Name ?? "null"}) — opacité non prouvable";
                return false;
            }

            // Alpha must be exactly 255; even 254 lets the logo show through.
            if (fond.Color.A != 255)
            {
                motif = $"couleur de layout semi-transparente (alpha={fond.Color.A}) — le logo transparaîtrait [A-AVA-154]";
                return false;
            }

            // The layout sizes of the content presenter are authoritative when they are
            // defined; otherwise measured bounds.
            double ecranLargeur = mv.contentPresenter?.Width ?? double.NaN;
            double ecranHauteur = mv.contentPresenter?.Height ?? double.NaN;
            // If either presenter size is unset, both fall back to measured bounds, so width and
            // height always come from the same source.
            if (double.IsNaN(ecranLargeur) || double.IsNaN(ecranHauteur))
            {
                ecranLargeur = screen.Bounds.Width;
                ecranHauteur = screen.Bounds.Height;
            }

            Rect conteneur = mv.GridMainContainer.Bounds;
            // The half-pixel tolerance absorbs rounding: a 1919.6-wide screen over a 1920-wide
            // container still counts as covering, 1919.4 does not.
            if (ecranLargeur + 0.5 < conteneur.Width || ecranHauteur + 0.5 < conteneur.Height)
            {
                motif = $"écran plus petit que le conteneur ({ecranLargeur}x{ecranHauteur} < {conteneur.Width}x{conteneur.Height}) — bords visibles";
                return false;
            }

            motif = string.Empty;
            return true;
        }

        private static IReadOnlyList<Window> AllWindows()
        {
            if (Application.Current?.ApplicationLifetime is not IClassicDesktopStyleApplicationLifetime desktop)
            {
                return Array.Empty<Window>();
            }

            return desktop.Windows;
        }

        public static MainWindow GetMainWindow()
        {
            // On the UI thread the lifetime is read directly; Invoke from the UI thread onto
            // itself is avoided.
            if (Dispatcher.UIThread.CheckAccess())
            {
                return (Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime)?.MainWindow as MainWindow;
            }

            // Stays null if Invoke throws or the lifetime is not desktop, so callers must handle
            // null.
            MainWindow mainWindow = null;
            try
            {
                Dispatcher.UIThread.Invoke(() =>
                {
                    if (Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
                    {
                        mainWindow = desktop.MainWindow as MainWindow;
                    }
                });
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("WindowHelper.GetMainWindow ERROR", ex);
            }

            return mainWindow;
        }

        // Unwraps the single-view root to its MainView: the view may be mounted directly
        // or inside a ContentControl wrapper ([A-AVA-289]).
        private static MainView ResolveSingleViewMainView(object singleViewContent)
        {
            if (singleViewContent is MainView direct)
            {
                return direct;
            }

            // Only one wrapper level is unwrapped; deeper nesting returns null.
            if (singleViewContent is ContentControl wrapper && wrapper.Content is MainView viaPresenter)
            {
                return viaPresenter;
            }

            return null;
        }

        /// <summary>
        /// Returns the main view hosting the playback engine, whatever the host:
        /// the classic main window when it exists, otherwise
        /// the root view of the single-view session ([A-AVA-217]).
        /// </summary>
        public static MainView GetMainView()
        {
            if (Dispatcher.UIThread.CheckAccess())
            {
                IApplicationLifetime lifetime = Application.Current?.ApplicationLifetime;
                // A desktop lifetime with no MainWindow falls through to the single-view check
                // instead of returning null at once.
                if (lifetime is IClassicDesktopStyleApplicationLifetime desktop)
                {
                    MainWindow mainWindow = desktop.MainWindow as MainWindow;
                    if (mainWindow != null)
                    {
                        return mainWindow.MainViewHost;
                    }
                }

                if (lifetime is ISingleViewApplicationLifetime singleView)
                {
                    return ResolveSingleViewMainView(singleView.MainView);
                }

                return null;
            }

            MainView mainView = null;
            try
            {
                Dispatcher.UIThread.Invoke(() =>
                {
                    IApplicationLifetime lifetime = Application.Current?.ApplicationLifetime;
                    if (lifetime is IClassicDesktopStyleApplicationLifetime desktop)
                    {
                        MainWindow mainWindow = desktop.MainWindow as MainWindow;
                        if (mainWindow != null)
                        {
                            mainView = mainWindow.MainViewHost;
                            return;
                        }
                    }

                    if (lifetime is ISingleViewApplicationLifetime singleView)
                    {
                        mainView = ResolveSingleViewMainView(singleView.MainView);
                    }
                });
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("WindowHelper.GetMainView ERROR", ex);
            }

            return mainView;
        }

        public static WindowState GetWindowState(Window w)
        {
            WindowState state = WindowState.Normal;
            // Off the UI thread the state is read through Invoke; if w is null the exception comes
            // out of Invoke.
            if (!Dispatcher.UIThread.CheckAccess())
            {
                Dispatcher.UIThread.Invoke(() => state = w.WindowState);
                return state;
            }

            state = w.WindowState;
            return state;
        }

        public static void SetAppCulture(Window pwindow = null, UserControl uctrl = null)
        {
            // AppSettings and AppLang must be set; an unknown culture name throws
            // CultureNotFoundException, and the window and control arguments are never used.
            AppContextParams.Ci = new CultureInfo(SettingsHelper.AppSettings.AppLang);

            Thread.CurrentThread.CurrentCulture = AppContextParams.Ci;
            Thread.CurrentThread.CurrentUICulture = AppContextParams.Ci;
            // The default cultures also cover threads created after this call, not only the
            // calling thread.
            CultureInfo.DefaultThreadCurrentCulture = AppContextParams.Ci;
            CultureInfo.DefaultThreadCurrentUICulture = AppContextParams.Ci;
        }

        /// <summary>
        /// Implements the common secondary-window contract (#72, #67): Escape = Close,
        /// Topmost = true, drag on the top area when the window has no decorations.
        /// Call it in the window constructor (after InitializeComponent).
        /// </summary>
        public static void ApplySecondaryWindowPolicy(Window wdw)
        {
            if (wdw == null)
            {
                return;
            }

            // Unsubscribing before subscribing keeps one handler even if the policy is applied
            // more than once to the same window.
            wdw.KeyDown -= OnEscapeToCloseKeyDown;
            wdw.KeyDown += OnEscapeToCloseKeyDown;
            wdw.Topmost = true;

            wdw.PointerPressed -= OnSecondaryWindowPointerPressed;
            wdw.PointerPressed += OnSecondaryWindowPointerPressed;
        }

        private static void OnSecondaryWindowPointerPressed(object sender, PointerPressedEventArgs e)
        {
            // A press already handled by a child control, such as a button in the top area, does
            // not start a drag.
            if (e.Handled || sender is not Window window)
            {
                return;
            }

            // With native decorations, the OS handles dragging.
            if (window.WindowDecorations != WindowDecorations.None)
            {
                return;
            }

            if (!e.GetCurrentPoint(window).Properties.IsLeftButtonPressed)
            {
                return;
            }

            // Only the top area of the window is the drag handle.
            if (e.GetPosition(window).Y > DragHandleHeight)
            {
                return;
            }

            try
            {
                // BeginMoveDrag can throw if the pointer state no longer allows a drag; that is
                // logged and the press is ignored.
                window.BeginMoveDrag(e);
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.WriteLogError("WindowHelper.OnSecondaryWindowPointerPressed", ex);
            }
        }

        private static void OnEscapeToCloseKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Handled || e.Key != Key.Escape)
            {
                return;
            }

            // Marking the key handled stops Escape from reaching other handlers after the window
            // closes.
            e.Handled = true;
            (sender as Window)?.Close();
        }

        public static void ActivateOtherWdw(Window wdw)
        {
            MainWindow mw = GetMainWindow();
            if (mw == null)
            {
                return;
            }

            try
            {
                // The main window gives up Topmost so the activated window can come in front of
                // it.
                mw.Topmost = false;
                wdw?.Activate();
                wdw?.Focus(NavigationMethod.Unspecified);
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("WindowHelper.ActivateOtherWdw ERROR", ex);
            }
        }

        public static void ResetFromOtherWdw(Window wdw)
        {
            MainWindow mw = GetMainWindow();
            if (mw == null)
            {
                return;
            }

            try
            {
                string wdwNamespace = wdw.GetType().Namespace ?? string.Empty;
                // Sibling windows are those in the same namespace as wdw, excluding wdw's own type
                // and MainWindow; wdw must not be null.
                int remaining = AllWindows().Count(x =>
                    x.GetType() != wdw.GetType() &&
                    x.GetType() != typeof(MainWindow) &&
                    (x.GetType().Namespace ?? string.Empty).Equals(wdwNamespace, StringComparison.InvariantCulture));

                // The main window becomes Topmost again only when no sibling window is left open.
                mw.Topmost = remaining == 0;
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("WindowHelper.ResetFromOtherWdw ERROR", ex);
            }
        }

        /// <summary>
        /// Current Player screen = the one hosting the main window, falling back to the
        /// primary screen (#67). Returns null if the Screens service is not available.
        /// </summary>
        public static Avalonia.Platform.Screen PlayerScreen()
        {
            try
            {
                MainWindow mw = GetMainWindow();
                if (mw?.Screens == null)
                {
                    return null;
                }

                // If the window is not on any screen, the primary screen is used; Primary may
                // itself be null.
                return mw.Screens.ScreenFromWindow(mw) ?? mw.Screens.Primary;
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.WriteLogError("WindowHelper.PlayerScreen", ex);
                return null;
            }
        }

        /// <summary>
        /// Places a NOT-yet-opened window on the Player's screen. Windows that are
        /// already visible are left where they are.
        /// </summary>
        internal static void PlaceOnPlayerScreen(Window win)
        {
            try
            {
                // A visible window is not moved, so one the user has already placed stays where it
                // is.
                if (win == null || win.IsVisible)
                {
                    return;
                }

                Avalonia.Platform.Screen screen = PlayerScreen();
                if (screen == null)
                {
                    return;
                }

                // Only the top-left corner is set, which puts the window at the screen's origin
                // without resizing it.
                win.Position = screen.Bounds.Position;
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.WriteLogError("WindowHelper.PlaceOnPlayerScreen", ex);
            }
        }

        public static void OpenJsonTradWindow()
        {
            if (!EnsureDesktopHost(nameof(OpenJsonTradWindow))) return;

            // An open instance of the type is reused, so repeated calls bring one window forward
            // instead of opening copies.
            WindowJsonTrad wdw = AllWindows().OfType<WindowJsonTrad>().FirstOrDefault() ?? new WindowJsonTrad();
            PlaceOnPlayerScreen(wdw);
            wdw.Show();
            wdw.Activate();
        }

        public static void OpenWindowAbout()
        {
            if (!EnsureDesktopHost(nameof(OpenWindowAbout))) return;

            WindowAbout wdw = AllWindows().OfType<WindowAbout>().FirstOrDefault() ?? new WindowAbout();
            PlaceOnPlayerScreen(wdw);
            wdw.Show();
            wdw.Activate();
        }

        public static void OpenWindowUpdater()
        {
            if (!EnsureDesktopHost(nameof(OpenWindowUpdater))) return;

            WindowUpdater wdw = AllWindows().OfType<WindowUpdater>().FirstOrDefault() ?? new WindowUpdater();
            PlaceOnPlayerScreen(wdw);
            wdw.Show();
            wdw.Activate();
        }

        public static void OpenWindowTicketTest()
        {
            // Unlike the other openers there is no host check here, so on a single-view host
            // AllWindows is empty and a new window is built.
            WindowTicketTest wdw = AllWindows().OfType<WindowTicketTest>().FirstOrDefault() ?? new WindowTicketTest();
            PlaceOnPlayerScreen(wdw);
            wdw.Show();
            wdw.Activate();
        }

        public static void OpenWindowListDownload()
        {
            if (!EnsureDesktopHost(nameof(OpenWindowListDownload))) return;

            WindowListdownload wdw = AllWindows().OfType<WindowListdownload>().FirstOrDefault() ?? new WindowListdownload();
            PlaceOnPlayerScreen(wdw);
            wdw.Show();
            wdw.Activate();
        }

        // These windows only exist in the classic multi-window mode ([A-AVA-217]):
        // no-op in single-view (no Window at all).
        private static bool EnsureDesktopHost(string caller)
        {
            if (Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime)
            {
                return true;
            }

            // On a host other than desktop the refusal is logged as an error and callers return
            // without opening anything.
            PlayerErrorHelper.WriteLogError(
                new PlatformNotSupportedException(
                    "Cet hôte n'a pas de Window (single-view) : l'écran doit être monté dans une vue hébergeable — cf. ConfigViewNext.OpenToolView, [A-AVA-217]."),
                "WindowHelper." + caller);

            return false;
        }

        public static void OpenConfigWindow()
        {
            IApplicationLifetime lifetime = Application.Current?.ApplicationLifetime;

            if (lifetime is IClassicDesktopStyleApplicationLifetime)
            {
                Config wdw = AllWindows().OfType<Config>().FirstOrDefault() ?? new Config();
                PlaceOnPlayerScreen(wdw);
                wdw.Show();
                wdw.Activate();
                return;
            }

            // Single-view ([A-AVA-217]): the configuration is shown in the overlay of the main view.
            if (lifetime is ISingleViewApplicationLifetime)
            {
                MainView mv = GetMainView();
                PlayerErrorHelper.WriteLogInfo(
                    $"WindowHelper.OpenConfigWindow (single-view) — MainView={(mv == null ? "null" : "ok")} Overlay={(mv?.Overlay == null ? "null" : "ok")} IsShown={mv?.BelvarioOverlay?.IsShown == true}");

                // A missing MainView or Overlay only logs and returns; no window is opened in its
                // place on a single-view host.
                if (mv?.Overlay == null)
                {
                    // Overlay not ready: just logging.
                    return;
                }

                // [#74] Idempotence: the config is already displayed, no-op.
                if (mv.BelvarioOverlay.ContenuAffiche is ConfigViewNext)
                {
                    PlayerErrorHelper.WriteLogInfo(
                        "WindowHelper.OpenConfigWindow — Config déjà ouverte, no-op");
                    return;
                }

                // [A-AVA-195] If another screen occupies the overlay, the config replaces it.
                if (mv.BelvarioOverlay.IsShown)
                {
                    PlayerErrorHelper.WriteLogInfo(
                        "WindowHelper.OpenConfigWindow — un autre overlay occupait la place, il cède à la Config (contenu remplacé : " + (mv.BelvarioOverlay.ContenuAffiche?.GetType().Name ?? "?") + ") — [A-AVA-195]");
                }

                // Both locals stay null unless the in-tree branch below fills them, so the close
                // handler restores only what was changed here.
                BelvaLor contentToHide = null;
                IBrush originalBackground = null;
                ConfigViewNext configView = new ConfigViewNext();
                EventHandler handler = null;
                // The handler removes itself first, so a second RequestClose cannot hide the
                // overlay or restore the background twice.
                handler = (s, e) =>
                {
                    configView.RequestClose -= handler;
                    PlayerErrorHelper.WriteLogInfo(
                        "WindowHelper.OpenConfigWindow — RequestClose reçu, Overlay.Hide() — ConfigViewNext dismount");
                    mv.BelvarioOverlay.Hide();

                    // A null saved background means the container was never blackened, or had no
                    // background before, so it is left as it is.
                    if (originalBackground != null)
                    {
                        mv.GridMainContainer.Background = originalBackground;
                    }

                    if (contentToHide != null)
                    {
                        // The handler makes visible whatever screen is current at close time,
                        // which may differ from contentToHide if the screen changed while the
                        // overlay was open.
                        BelvaLor current = mv.BelvaLorCurrentScreen;
                        if (current != null)
                        {
                            current.IsVisible = true;
                            PlayerErrorHelper.WriteLogInfo(
                                "WindowHelper.OpenConfigWindow — BelvaLorCurrentScreen.IsVisible=true (rattache NativeControlHost)");
                        }
                    }
                };
                configView.RequestClose += handler;
                configView.HorizontalAlignment = HorizontalAlignment.Stretch;
                configView.VerticalAlignment = VerticalAlignment.Stretch;
                Border contenu = new Border
                {
                    // Semi-transparent black shade behind the Config.
                    Background = new SolidColorBrush(Colors.Black, 0.45),
                    Child = configView
                };
                // PleinEcran: covers the top bar too; the overlay survives screen changes.
                mv.BelvarioOverlay.Show(contenu, new BelvarioOverlayOptions { PleinEcran = true, SurvitAuChangementDEcran = true });

                // Overlay in the visual tree: the current BelvaLor is hidden so that its
                // NativeControlHost does not cover the Config; the handler restores it on RequestClose.
                // When the overlay uses its own native window, nothing is hidden.
                if (!mv.BelvarioOverlay.UtiliseFenetreNative)
                {
                    contentToHide = mv.BelvaLorCurrentScreen;
                    if (contentToHide != null)
                    {
                        contentToHide.IsVisible = false;
                        PlayerErrorHelper.WriteLogInfo(
                            "WindowHelper.OpenConfigWindow — overlay IN-TREE ⇒ BelvaLorCurrentScreen.IsVisible=false (détache NativeControlHost, seul moyen de rendre la Config visible)");
                    }

                    // The container background is saved and set to black while the Config is open;
                    // the handler restores it on RequestClose.
                    originalBackground = mv.GridMainContainer.Background;
                    // While the Config is open the grid is solid black, so the logo does not show
                    // around the detached screen.
                    mv.GridMainContainer.Background = Brushes.Black;
                }
                else
                {
                    PlayerErrorHelper.WriteLogInfo(
                        "WindowHelper.OpenConfigWindow — overlay en FENÊTRE NATIVE ⇒ écran NON masqué (pas de détachement des NativeControlHost, donc pas de churn WebView)");
                }

                PlayerErrorHelper.WriteLogInfo(
                    "WindowHelper.OpenConfigWindow — ConfigViewNext monté dans OverlayHost");

                return;
            }
        }

        // Steering entry point (MainView) for notification messages.
        public static void DisplayMessage(DisplayMessagePopUp message)
        {
            DisplayMessageHelper.DisplayMessage(message, RealNameMsgClose.WdwNotificationDisplay);
        }

        public static async Task ChangeScreenOnDemand(Dictionary<string, string> itemAttributes)
        {
            // [#190] No-op if the item names no navigation destination.
            if (itemAttributes == null
                || WPFStaticTools.ConvertToArrDictionnaryEntry(itemAttributes, "data-aknav", ";", "'[^\"]*'") == null)
            {
                return;
            }

            MainView mainView = GetMainView();
            if (mainView == null)
            {
                // [A-AVA-289] A missing main view must never remain silent.
                PlayerErrorHelper.WriteLogError(
                    "WindowHelper.ChangeScreenOnDemand : vue principale introuvable, changement d'écran ignoré (A-AVA-289)", null);
                return;
            }

            // [A-AVA-299] LaunchNewScreenByTags is asynchronous: awaiting it here is safe.
            await mainView.LaunchNewScreenByTags(itemAttributes);
        }

        public static void CloseAndReopenMainWindow()
        {
            MainWindow mw = GetMainWindow();
            if (mw == null)
            {
                return;
            }

            // Show is called on the same instance right after Hide.
            mw.Hide();
            mw.Show();
            mw.Activate();
        }
    }
}
