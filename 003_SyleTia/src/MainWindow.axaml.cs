/*
 * Main player window: it forwards most display state and screen operations to the hosted
 * MainViewHost view, wires keyboard, pointer, size and window-state events in its constructor, and
 * unwires them when the window closes. Right-click menu items and function keys lead to the same
 * actions: menu clicks go through DoCmd, and keys go through HandleKeyDownEvent. Both reach
 * WindowHelper, the hosted view or the SingleInstanceApplication object. A window-state change
 * after the initial one schedules a delayed layout rescale on the UI thread. A touch-screen
 * service decides whether the cursor is hidden, and WindowScreen switches between full screen,
 * borderless and bordered layouts.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Automation.Peers;
using LorsaRo.DTO.DigitalSignage;
using LorsaRo.Enums.App;
using SyleTia.Classes;
using SyleTia.Classes.Controller;
using SyleTia.Classes.Helper;
using SyleTia.Controls.UI;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Threading;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LorsaRo.Extensions;
using Avalonia.Media.Imaging;
using Avalonia.Rendering;
using SyleTia.Classes.Printer;
using SyleTia.Classes.Power;


namespace SyleTia
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Kept so MainWindow_Closing can dispose it and stop the state-change handler from running
        /// after the window is closed.
        /// </summary>
        private IDisposable _windowStateSubscription;

        /// <summary>
        /// Stays null if its construction throws in the constructor, so every use checks for null
        /// first.
        /// </summary>
        private TouchScreenService _touchService;

        // The first notification of the WindowState observable is the initial value: ignored.
        private bool _windowStateFirstFire = true;

        #region MainView forwarding

        /// <summary>
        /// Every member in this region reads or writes the same member of MainViewHost, so the
        /// state lives in the hosted view and this window holds none of it.
        /// </summary>
        internal Grid GridMainContainer => MainViewHost.GridMainContainer;

        internal Canvas transCanvas => MainViewHost.transCanvas;

        internal ContentControl contentPresenter => MainViewHost.contentPresenter;

        internal StackPanel debugStackPanel => MainViewHost.debugStackPanel;

        internal FaIcon debugLoader => MainViewHost.debugLoader;

        internal StackPanel loaderMain => MainViewHost.loaderMain;

        internal FaIcon mainpgSpinner => MainViewHost.mainpgSpinner;

        internal TextBlock messageWindow => MainViewHost.messageWindow;

        internal StackPanel PrinterPnl => MainViewHost.PrinterPnl;

        internal StackPanel stackActionEventIndicator => MainViewHost.stackActionEventIndicator;

        internal Grid GridOverPicto => MainViewHost.GridOverPicto;

        public OverlayHost Overlay => MainViewHost.Overlay;

        public BelvarioOverlay BelvarioOverlay => MainViewHost.BelvarioOverlay;

        public BelvaLor BelvaLorCurrentScreen
        {
            get { return MainViewHost.BelvaLorCurrentScreen; }
            set { MainViewHost.BelvaLorCurrentScreen = value; }
        }

        public ContentToDisplay StrCurrentScreen
        {
            get { return MainViewHost.StrCurrentScreen; }
            set { MainViewHost.StrCurrentScreen = value; }
        }

        public ScaleTransform ContentScaler
        {
            get { return MainViewHost.ContentScaler; }
            set { MainViewHost.ContentScaler = value; }
        }

        public FaIcon FaWarningBan
        {
            get { return MainViewHost.FaWarningBan; }
            set { MainViewHost.FaWarningBan = value; }
        }

        public FaIcon FaWarningInfo
        {
            get { return MainViewHost.FaWarningInfo; }
            set { MainViewHost.FaWarningInfo = value; }
        }

        public DispatcherTimer DispatcherTimerBufferScreen
        {
            get { return MainViewHost.DispatcherTimerBufferScreen; }
            set { MainViewHost.DispatcherTimerBufferScreen = value; }
        }

        public DispatcherTimer DtCheckNextScreen
        {
            get { return MainViewHost.DtCheckNextScreen; }
            set { MainViewHost.DtCheckNextScreen = value; }
        }

        public bool WindowSizeChangeRequested
        {
            get { return MainViewHost.WindowSizeChangeRequested; }
            set { MainViewHost.WindowSizeChangeRequested = value; }
        }

        public DateTime LastCheckRefreshedScreen
        {
            get { return MainViewHost.LastCheckRefreshedScreen; }
            set { MainViewHost.LastCheckRefreshedScreen = value; }
        }

        public bool IsFirstLoad
        {
            get { return MainViewHost.IsFirstLoad; }
            set { MainViewHost.IsFirstLoad = value; }
        }

        public string UIServerFilePath
        {
            get { return MainViewHost.UIServerFilePath; }
            set { MainViewHost.UIServerFilePath = value; }
        }

        public int PopUpWith => MainViewHost.PopUpWith;

        public int PopUpHeight => MainViewHost.PopUpHeight;

        /// <summary>
        /// These methods return the view's own tasks, so awaiting them here (as DoCmd and the F4/F5
        /// keys do) waits for the view's work to finish.
        /// </summary>
        public Task CheckNewScreen() => MainViewHost.CheckNewScreen();

        public Task LaunchNewScreenByTags(Dictionary<string, string> tab) => MainViewHost.LaunchNewScreenByTags(tab);

        public Task ReloadScreen() => MainViewHost.ReloadScreen();

        public Task SetNocontent() => MainViewHost.SetNocontent();

        public void DisplayHidePicto(MainIconInfo icon) => MainViewHost.DisplayHidePicto(icon);

        public void SetDebugState() => MainViewHost.SetDebugState();

        public void SetSizeProperties() => MainViewHost.SetSizeProperties();

        public void SetLayoutTransformMainCanvasAfterResize() => MainViewHost.SetLayoutTransformMainCanvasAfterResize();

        public void SetLayoutTransformMainCanvas() => MainViewHost.SetLayoutTransformMainCanvas();

        #endregion

        /// <summary>
        /// Thin wrapper over Window.Topmost, toggled by the TopMost menu item and F3, and read by
        /// the menu tooltip when the menu opens.
        /// </summary>
        public bool TopMostProperty
        {
            get { return Topmost; }
            set { Topmost = value; }
        }

        public MainWindow()
        {
            WindowHelper.SetAppCulture(this);
            InitializeComponent();
            // The startup screen policy runs after the XAML is loaded, and
            // WindowScreen("FullScreen") then sets the size to the configured resolution and the
            // state to FullScreen.
            WPFCommon.RotateApplicationCancelTokenSource();
            // Applies the configured startup screen strategy before the window is shown.
            StartupScreenPolicy.ApplyAtStartup(this, SettingsHelper.AppSettings?.StartupScreen);
            WindowScreen("FullScreen");
            KeyDown += HandleKeyDownEvent;
            SizeChanged += MainWindow_SizeChanged;
            // Avalonia's GetObservable emits the current value at subscription, which is why
            // _windowStateFirstFire skips the first notification. The async lambda is not awaited
            // by the observable, so each state change starts MainWindow_StateChanged
            // independently.
            _windowStateSubscription = Avalonia.AvaloniaObjectExtensions.GetObservable(this, Avalonia.Controls.Window.WindowStateProperty)
                .Subscribe(async _ =>
                {
                    if (_windowStateFirstFire) { _windowStateFirstFire = false; return; }
                    await MainWindow_StateChanged();
                });
            PointerReleased += MainWindow_MouseUp;
            Closing += MainWindow_Closing;
            // The minimum size is a fifth of the configured resolution, e.g. 1920x1080 gives
            // 384x216. Any later non-full-screen WindowScreen call replaces these values with a
            // sixth of the monitor's working area.
            MinHeight = AppContextParams.Resol_Screen_height / 5d;
            MinWidth = AppContextParams.Resol_Screen_width / 5d;


            // Touch screens declared in screensConfigNext.json hide the cursor on this window.
            try
            {
                // If this throws, the error is reported and the constructor continues with
                // _touchService null, so the cursor is not changed by the touch logic.
                _touchService = new TouchScreenService(this, "screensConfigNext.json");
                _touchService.ScreenBecameTouch += TouchService_ScreenBecameTouch;
                // Sets the cursor once for the screen the window is on now, and the
                // ScreenBecameTouch event covers screens that become touch screens later.
                ApplyCursorFromTouchState();
            }
            catch (Exception exinit)
            {
                PlayerErrorHelper.SendError("MainWindow ctor TouchScreenService init failed", exinit);
            }

            // The window starts top-most; the TopMost menu item's tooltip shows the current state
            // each time the menu opens.
            TopMostProperty = true;
            // The tooltip is attached only if the context menu exists. Its text is rebuilt on
            // every Opened event, so it reflects Topmost at the moment the menu appears.
            if (RightClickContextMenu != null)
            {
                RightClickContextMenu.Opened += (_, _) =>
                    ToolTip.SetTip(TrayClickTopMost__, SyleTia.Resources.Resources.TopMost + " : " + (Topmost ? "On" : "Off"));
            }

            // When ScrollerRenderOverlays is On, renderer overlays (FPS, dirty rects, render time graph)
            // are drawn on top of the content for measurement.
            if (string.Equals(SettingsHelper.AppSettings?.ScrollerRenderOverlays, "On", StringComparison.OrdinalIgnoreCase))
            {
                RendererDiagnostics.DebugOverlays = RendererDebugOverlays.Fps | RendererDebugOverlays.DirtyRects | RendererDebugOverlays.RenderTimeGraph;
                PlayerErrorHelper.WriteLogInfo("[O18] Overlays renderer ACTIFS (Fps|DirtyRects|RenderTimeGraph) — flag ScrollerRenderOverlays=On, réservé mesure");
            }
        }

        protected override AutomationPeer OnCreateAutomationPeer() => new FakeWindowsPeer(this);

        /// <summary>
        /// opening menu commands
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        private async void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The menu item names end with "__": the command is the name without that suffix.
            string name = (sender as Control).Name;
            // For example, a menu item named "TrayClickReloadScreen__" yields
            // "TrayClickReloadScreen", which matches the reload case in DoCmd.
            string cmd = ExtensionString.TrimEnd(name, "__");
            // Focus returns to the window and the menu closes before the command is awaited, so
            // the menu does not stay open while a long command such as ReloadScreen runs.
            this.Focus();
            RightClickContextMenu.Close();
            await DoCmd(cmd);
            // This runs only after DoCmd completes, because it follows the await.
            e.Handled = true;
        }



        /// <summary>
        /// Event handler for clicking right click menu items
        /// </summary>
        /// <param name="cmd">Specifies which event handler to edit and which action should be preformed</param>
        /// 
        public async Task DoCmd(string cmd)
        {
            // Commands act on the main window returned by WindowHelper rather than on this
            // instance directly.
            MainWindow windows = WindowHelper.GetMainWindow();
            windows.Focus();

            SingleInstanceApplication app = (SingleInstanceApplication)Application.Current;
            // A cmd that matches no case does nothing. Each case name is a menu item name without
            // its "__" suffix.
            switch (cmd)
            {
                case "TrayClickConfiguration":
                    WindowHelper.OpenConfigWindow();
                    break;
                case "TrayClickDownloads":
                    WindowHelper.OpenWindowListDownload();
                    break;
                case "TrayClickTopMost":
                    windows.TopMostProperty = !windows.TopMostProperty;
                    break;
                case "TrayClickSetNoContent":
                    await windows.SetNocontent();
                    break;
                case "TrayClickReloadScreen":
                    await windows.ReloadScreen();
                    break;
                case "TrayClickOpenUpdater":
                    WindowHelper.OpenWindowUpdater();
                    break;
                case "TrayClickRestart":
                    await app.RestartApp();
                    break;
                case "TrayClickWindowNoBorder":
                    windows.WindowScreen("None");
                    break;
                case "TrayClickWindowWithBorder":
                    windows.WindowScreen("SingleBorderWindow");
                    break;
                case "TrayClickFullScreen":
                    windows.WindowScreen("FullScreen");
                    break;
                case "TrayClickQuit":
                    app?.ShutDownPlayer();
                    break;
                case "TrayClickAbout":
                    WindowHelper.OpenWindowAbout();
                    break;
            }
        }


        /***
         * HandleKeyDownEvent
         * Function called when the user presses a key
         */
        private async void HandleKeyDownEvent(object sender, KeyEventArgs e)
        {
            // The first chain matches F1 to F12 whatever the modifiers, except F6, which splits on
            // Control. The second chain at the end of the method is checked independently.
            // Shift+F4 therefore runs SetNocontent and also cleans memory, Shift+F5 reloads the
            // screen and then reopens the main window, and Shift+F3 toggles Topmost and then turns
            // the monitor off.
            if (e.Key is Key.F1)
            {
                WindowHelper.OpenConfigWindow();
                e.Handled = true;
            } else if (e.Key is Key.F2)
            {
                WindowHelper.OpenWindowListDownload();
                e.Handled = true;
            }
            else if (e.Key is Key.F3)
            {
                TopMostProperty = !TopMostProperty;
                e.Handled = true;
            }
            else if (e.Key is Key.F4)
            {
                await SetNocontent();
                e.Handled = true;
            }
            else if (e.Key is Key.F5)
            {
                await ReloadScreen();
                e.Handled = true;
            }
            else if (e.Key is Key.F6 && e.KeyModifiers.HasFlag(KeyModifiers.Control))
            {
                WindowHelper.OpenJsonTradWindow();
                e.Handled = true;
            }
            else if (e.Key is Key.F6 && e.KeyModifiers.HasFlag(KeyModifiers.None))
            {
                WindowHelper.OpenWindowUpdater();
                e.Handled = true;
            }
            else if (e.Key is Key.F7)
            {
                if (Application.Current is SingleInstanceApplication app)
                {
                    // The restart task is started without being awaited, and the key event is not
                    // marked handled.
                    _ = app.RestartApp();
                }
            }
            else if (e.Key is Key.F8)
            {
                this.WindowScreen("None");
                e.Handled = true;
            }
            else if (e.Key is Key.F9)
            {
                this.WindowScreen("SingleBorderWindow");
                e.Handled = true;
            }
            else if (e.Key is Key.F11)
            {
                this.WindowScreen("FullScreen");
                e.Handled = true;
            }
            else if (e.Key is Key.F12)
            {
                WindowHelper.OpenWindowAbout();
                e.Handled = true;
            }
            else if (e.Key != Key.System)
            {
                if (e.Key == Key.Escape && e.KeyModifiers.HasFlag(KeyModifiers.Shift))
                {
                    if (Application.Current is SingleInstanceApplication app)
                    {
                        app.ShutDownPlayer();
                    }
                }
                else if (e.Key == Key.Space && e.KeyModifiers.HasFlag(KeyModifiers.Control))
                {
                    // Ctrl+Space toggles the debug loader. The cursor becomes a hand while the
                    // loader is shown and is hidden when the loader is hidden.
                    bool visible = !MainViewHost.IsDebugLoaderVisible;
                    Cursor = new Cursor(visible ? StandardCursorType.Hand : StandardCursorType.None);
                    MainViewHost.SetDebugLoaderVisible(visible);
                }
                // Ctrl+Tab : manual clearing of the print queue
                else if (e.Key is Key.Tab && e.KeyModifiers.HasFlag(KeyModifiers.Control))
                {
                    AKPrinterManagement.ClearJobQueue();
                }
                else if (e.Key is Key.Down && e.KeyModifiers.HasFlag(KeyModifiers.Control))
                {
                    if (Application.Current is SingleInstanceApplication app)
                    {
                        app.TryOtherRestart();
                    }
                }
            }

            // Separate from the chain above: it is evaluated after that chain has already acted on
            // the same key.
            if (e.Key is Key.F4 && e.KeyModifiers.HasFlag(KeyModifiers.Shift))
            {
                PlayerAppController.DoCleanMemory();
                PlayerErrorHelper.WriteLogInfo("CleanMemory");
            }
            else if (e.Key is Key.F5 && e.KeyModifiers.HasFlag(KeyModifiers.Shift))
            {
                if (Application.Current is SingleInstanceApplication app)
                {
                    app.TryCloseMainWindowAndReOpen();
                }
                PlayerErrorHelper.WriteLogInfo("reopen main");
            }
            else if (e.Key is Key.F3 && e.KeyModifiers.HasFlag(KeyModifiers.Shift))
            {
                // A new MonitorPower instance is created for each Shift+F3 press.
                MonitorPower mp = new MonitorPower();
                mp.TurnOFFMonitor();
            }

        }

        /***
         * MainWindow_MouseUp
         * Function called when the user clicks the mouse on the main window
         */
        private void MainWindow_MouseUp(object sender, PointerReleasedEventArgs e)
        {
            // Only a released right button opens the menu. Other buttons leave the event
            // unhandled.
            if (e.InitialPressMouseButton == MouseButton.Right)
            {
                try
                {
                    // Ne pas ouvrir le menu si l'application est en cours d'arrêt
                    if (WPFCommon.ApplicationCancelTokenSource.IsCancellationRequested)
                    {
                        return;
                    }

                    // The menu is opened only while the shared cancellation token is not
                    // cancelled. MainWindow_Closing cancels it, so the menu cannot reopen during
                    // shutdown.
                    RightClickContextMenu.Open();
                    e.Handled = true;
                }
                catch (OperationCanceledException)
                {
                    // Ignoré silencieusement - l'application ferme
                }
                catch (Exception ex)
                {
                    PlayerErrorHelper.SendError("Mainwindow MainWindow_MouseUp: " + ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Event handler for any changes in the main window's state; used to keep the datagrid scaled with the window
        /// </summary>
        private async Task MainWindow_StateChanged()
        {
            // Waits one second so the window can settle in its new state. ConfigureAwait(false)
            // lets the wait continue off the UI thread, so the rescale is marshalled back and
            // queued at ApplicationIdle, after higher-priority dispatcher work.
            await Task.Delay(1000).ConfigureAwait(false);
            await Dispatcher.UIThread.InvokeAsync(SetLayoutTransformMainCanvasAfterResize, DispatcherPriority.ApplicationIdle);
        }
        /// <summary>
        /// Event handler for MainWindow when it's Closing.
        /// </summary>
        protected void MainWindow_Closing(object sender, WindowClosingEventArgs e)
        {
            // Annuler les tâches en cours
           WPFCommon.ApplicationCancelTokenSource?.Cancel();

            // Fermeture propre du ContextMenu avant la fermeture de la fenêtre.
            if (RightClickContextMenu.IsOpen)
            {
                RightClickContextMenu.Close();
            }
            // The menu is hidden as well as closed, so it is not shown again while the window is
            // going away.
            RightClickContextMenu.IsVisible = false;

            // Every handler attached in the constructor is detached here, including this Closing
            // handler itself, and the state subscription is disposed.
            KeyDown -= HandleKeyDownEvent;
            SizeChanged -= MainWindow_SizeChanged;
            _windowStateSubscription?.Dispose();
            _windowStateSubscription = null;
            PointerReleased -= MainWindow_MouseUp;
            Closing -= MainWindow_Closing;

            // The touch service is unsubscribed before being disposed, so no ScreenBecameTouch
            // callback reaches the window after this point.
            if (_touchService != null)
            {
                _touchService.ScreenBecameTouch -= TouchService_ScreenBecameTouch;
                _touchService.Dispose();
                _touchService = null;
            }
        }

        // A screen of this window became a touch screen: the cursor is hidden.
        private void TouchService_ScreenBecameTouch(ScreenInfo screen)
        {
            // The screen argument is not inspected: any notification hides the cursor on this
            // window. Failures are reported rather than thrown back into the service.
            try { Cursor = new Cursor(StandardCursorType.None); }
            catch (Exception ex) { PlayerErrorHelper.SendError("MainWindow TouchService_ScreenBecameTouch", ex); }
        }

        // Re-evaluate the cursor from the current touch state: hidden while this window's screen
        // is a touch screen, DefaultActionCursor otherwise.
        private void ApplyCursorFromTouchState()
        {
            try
            {
                if (_touchService == null) return;
                // ScreenFromVisual can return null, for example when Screens is unavailable, and
                // in that case the default action cursor is used.
                Avalonia.Platform.Screen? screen = Screens?.ScreenFromVisual(this);
                if (screen != null && _touchService.IsTouchScreen(TouchScreenService.ScreenKey(screen)))
                    Cursor = new Cursor(StandardCursorType.None);
                else
                    Cursor = WindowHelper.DefaultActionCursor;
            }
            catch (Exception ex) { PlayerErrorHelper.SendError("MainWindow ApplyCursorFromTouchState", ex); }
        }

        // The size change is handled by the hosted main view.
        private void MainWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The event is only forwarded: all resizing logic, including
            // WindowSizeChangeRequested, belongs to the hosted view.
            MainViewHost?.HandleHostSizeChanged(e);
        }

        /***
         * WindowScreen - the way the main screen is diplayed
         * @targetstyle : "None" (no border), "FullScreen" or "SingleBorderWindow"
        */
        // Ecran d'affichage :
        // Paramétrage de base de l'application
        public void WindowScreen(string targetstyle)
        {
            // The style names are matched exactly and case-sensitively. Any string other than
            // "FullScreen" goes through the windowed sizing below.
            if (targetstyle.Equals("FullScreen"))
            {
                Width = AppContextParams.Resol_Screen_width;
                Height = AppContextParams.Resol_Screen_height;

                // Full screen uses the configured resolution, not the monitor's working area, and
                // returns before any border settings are touched.
                WindowState = WindowState.FullScreen;
                return;
            }
            // Uses the monitor the window is on, falls back to the primary monitor, and falls back
            // to a 1280x720 area when neither is available.
            var monitor = this.Screens?.ScreenFromVisual(this) ?? this.Screens?.Primary;
            // Window sizes are computed in logical units: the working area is divided by the screen scaling.
            double s = monitor?.Scaling > 0 ? monitor.Scaling : 1.0;
            // Example: a 1920x1080 working area at scaling 1.5 gives 1280x720 logical units, so
            // the minimum is 213x120 and the size is 640x360. With no monitor the same numbers
            // come from the 1280x720 fallback at scaling 1.
            double sw = (monitor?.WorkingArea.Width ?? 1280) / s, sh = (monitor?.WorkingArea.Height ?? 720) / s;
            MinWidth = Math.Round(sw / 6);
            MinHeight = Math.Round(sh / 6);
            // For positive sizes, half of the area always exceeds a sixth, so Math.Max only
            // matters if rounding makes them meet.
            Width = Math.Max(Math.Round(sw / 2), MinWidth);
            Height = Math.Max(Math.Round(sh / 2), MinHeight);

            // If the window is not in the normal state, or a bordered window is asked for, restore the
            // border and reset it to normal before applying the targetstyle setting
            if (WindowState != WindowState.Normal || targetstyle.Equals("SingleBorderWindow"))
            {
                BorderThickness = new(3);
                ExtendClientAreaTitleBarHeightHint = 10.0;

                WindowState = WindowState.Normal;
            }

            // Borderless mode is applied after the Normal reset. Coming from full screen, both
            // blocks run: the border is first set to 3, then cleared to 0, and the window is moved
            // to the top-left pixel.
            if (targetstyle.Equals("None"))
            {
                BorderThickness = new(0);
                ExtendClientAreaTitleBarHeightHint = -1.0;
                WindowStartupLocation = WindowStartupLocation.Manual;
                Position = new PixelPoint(0, 0);
            }

        }
        /// <summary>
        /// Screenshot of a control.
        /// </summary>
        public Bitmap TakeScreenShot(Control source, double scale = 1.0)
        {
            return new Bitmap("");
        }
    }
}
