/*
 * Runs a signage player view. A polling DispatcherTimer calls CheckNewScreen, which fetches the
 * current screen from the server, or from a locally persisted copy when the server gives none. It
 * then acts on command tokens found in the screen's Properties, and when the content differs from
 * StrCurrentScreen it runs a serialized fade-out, rebuild and fade-in transition on transCanvas. A
 * second timer keeps pre-buffering screens through DownloadManager. Static platform pointer and
 * key hooks are filled by whichever instance is attached and open the Config window on a corner
 * long-press, seven corner taps or a key sequence. The attach, Loaded and Detached handlers start
 * and stop the timers and subscriptions.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Platform;
using Avalonia.Rendering.Composition;
using Avalonia.Threading;
using LorveRia;
using LorveRia.Controller;
using LorveRia.Extensions;
using LorveRia.RestCaller;
using LorveRia.Web;
using LorsaRo.DTO.APIQuery;
using LorsaRo.DTO.DigitalSignage;
using LorsaRo.Enums.App;
using LorsaRo.Extensions;
using LorsaRo.Models.Shared;
using SyleTia.Classes;
using SyleTia.Classes.Behavior;
using SyleTia.Classes.Controller;
using SyleTia.Classes.DownloadManagement;
using SyleTia.Classes.Diagnostics;
using SyleTia.Classes.Helper;
using SyleTia.Classes.Extensions;
using SyleTia.Classes.Logic;
using SyleTia.Classes.Power;
using SyleTia.Classes.Printer;
using SyleTia.Controls.UI;
using SyleTia.Resources;
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using AppContextParams = SyleTia.Classes.AppContextParams;

namespace SyleTia
{
    public partial class MainView : UserControl
    {
        // Instance ID pour tracer les rebuilds.
        private static int _instanceCounter = 0;
        /// <summary>
        /// Interlocked.Increment gives each constructed view a distinct number even if two are
        /// built on different threads; the diagnostic logs use it to tell a rebuilt view from the
        /// first one.
        /// </summary>
        private readonly int _instanceId = System.Threading.Interlocked.Increment(ref _instanceCounter);

        // Admin hot zone : long-press en coin bas-droit ouvre Config
        private const double AdminHotZoneSize = 120; // px (Avalonia scaled points)
        /// <summary>
        /// How long a pointer must stay down in the bottom-right hot zone before Config opens;
        /// HandlePlatformPointerUp cancels the wait if the pointer lifts earlier.
        /// </summary>
        private static readonly TimeSpan AdminLongPressDuration = TimeSpan.FromSeconds(7);
        /// <summary>
        /// Owned by the pending long-press wait; replaced on every new press and cancelled,
        /// disposed and nulled by CancelAdminLongPress.
        /// </summary>
        private CancellationTokenSource? _adminLongPressCts;
        /// <summary>
        /// Set once the long-press has opened Config, so a wait that completes afterwards does not
        /// open it a second time.
        /// </summary>
        private bool _adminLongPressFired;

        // Tap pattern 7x en coin haut-gauche pour ouvrir Config (mobile sans physical keyboard).
        private static readonly TimeSpan ConfigTapMaxInterval = TimeSpan.FromSeconds(2);
        /// <summary>
        /// Number of consecutive top-left taps, each within ConfigTapMaxInterval of the previous
        /// one, needed to open Config.
        /// </summary>
        private const int ConfigTapCount = 7;
        /// <summary>
        /// Running tap count; reset to zero when the gap since the last tap exceeds
        /// ConfigTapMaxInterval or when the count reaches ConfigTapCount.
        /// </summary>
        private int _topLeftTapCount;
        /// <summary>
        /// Starts at MinValue so the first tap always counts as a fresh series.
        /// </summary>
        private DateTime _lastTopLeftTapUtc = DateTime.MinValue;

        // Séquences de touches télécommande (keycodes Android) pour l'administration.
        private static readonly TimeSpan AdminKeySeqMaxInterval = TimeSpan.FromSeconds(2);
        /// <summary>
        /// Keycodes matched in order by AdvanceKeySequence; each key must arrive within
        /// AdminKeySeqMaxInterval of the previous one or matching starts over.
        /// </summary>
        private static readonly int[] AdminKeySequence = { 19, 19, 20, 20 }; // DPAD_UP x2 + DPAD_DOWN x2
        /// <summary>
        /// Séquence supplémentaire qui appelle <see cref="ConfigViewNext.RequestSuperAdminReveal"/>(),
        /// distincte de AdminKeySequence (qui ouvre la Config directement).
        /// </summary>
        private static readonly int[] SuperAdminRevealKeySequence = { 21, 22, 21, 22 }; // DPAD_LEFT, DPAD_RIGHT, DPAD_LEFT, DPAD_RIGHT
        /// <summary>
        /// How many leading keys of AdminKeySequence have matched so far; always less than the
        /// sequence length between calls.
        /// </summary>
        private int _adminKeyMatchLen;
        private DateTime _lastAdminKeyUtc = DateTime.MinValue;

        /// <summary>
        /// KEYCODE_BACK Android = retour natif ; ferme la Config à distance.
        /// </summary>
        private const int AndroidKeyCodeBack = 4;      // AndroidKeyEvent.KEYCODE_BACK — retour
        /// <summary>
        /// Time of the last key fed to the super-admin sequence, kept apart from _lastAdminKeyUtc
        /// so the two sequences time out independently.
        /// </summary>
        private DateTime _lastSuperAdminKeyUtc = DateTime.MinValue;
        /// <summary>
        /// Progress through SuperAdminRevealKeySequence, advanced on the same key stream as the
        /// admin sequence.
        /// </summary>
        private int _superAdminRevealMatchLen;

        /// <summary>
        /// Wait between the two opacity writes in ReassertTransitionOpacityAsync.
        /// </summary>
        private static readonly TimeSpan OpacityReassertStep = TimeSpan.FromMilliseconds(250);

        /// <summary>BelvarioOverlay lazy-init.</summary>
        private BelvarioOverlay? _belvarioOverlay;
        /// <summary>
        /// Built on first access around the Overlay control, so Overlay must already exist when
        /// this is first read.
        /// </summary>
        public BelvarioOverlay BelvarioOverlay => _belvarioOverlay ??= new BelvarioOverlay(Overlay!);
        /// <summary>
        /// Subscription to the render frame loop; non-null exactly while the fluidity indicator is
        /// measuring, which also keeps SetFluidityOverlayVisible(true) from subscribing twice.
        /// </summary>
        private System.IDisposable? _fluiditySub;
        /// <summary>
        /// Cached delegate for OnFluidityFrame, so every subscription reuses the same instance.
        /// </summary>
        private Action<TimeSpan>? _fluidityCallback;
        /// <summary>
        /// Collects frame intervals for the fluidity indicator; shared with MarqueeScroller while
        /// the indicator is on.
        /// </summary>
        private readonly FluidityMeter _fluidityMeter = new FluidityMeter();
        /// <summary>
        /// Limits on-screen fluidity text updates to one every 500 ms.
        /// </summary>
        private readonly Stopwatch _fluidityRefresh = new Stopwatch();
        /// <summary>
        /// Limits fluidity log lines to one every 10 s.
        /// </summary>
        private readonly Stopwatch _fluidityLog = new Stopwatch();

        /// <summary>
        /// Display the developpers' warning or informations
        /// </summary>
        protected SyleTia.Controls.UI.FaIcon _FaWarningBan;
        /// <summary>
        /// Created lazily by the FaWarningInfo getter; RemovePicto resets it to null so the next
        /// read builds a fresh icon.
        /// </summary>
        protected SyleTia.Controls.UI.FaIcon _FaWarningInfo;
        #region public properties
        /// <summary>
        /// Time at which CheckNewScreen last started, whether or not it passed its guard;
        /// TryCatchUpStarvedCheck compares it with the poll interval.
        /// </summary>
        private DateTime _lastCheckNewScreenUtc = DateTime.UtcNow;
        /// <summary>
        /// Backing field of StrCurrentScreen; OnLoaded writes it directly to clear it without
        /// triggering the setter's file write.
        /// </summary>
        private ContentToDisplay _strcurrentScreen;
        /// <summary>
        /// The instance the view loads pages into, returned by BelvaLorCurrentScreen whenever
        /// contentPresenter does not hold a BelvaLor.
        /// </summary>
        private BelvaLor _belvaLorCurrentScreen = new BelvaLor();
        /// <summary>
        /// Starts 720 minutes in the past, so the first CheckNewScreen already meets its 720-minute
        /// threshold and goes through ReloadScreen.
        /// </summary>
        private DateTime _lastCheckRefreshedScreen = DateTime.UtcNow.AddMinutes(-720);
        /// <summary>
        /// Cached scale transform; ContentScaler rebuilds it whenever the global width or height
        /// coefficient no longer matches.
        /// </summary>
        private ScaleTransform _contentScaler = null;
        /// <summary>
        /// Created on first access with DispatcherTimerBufferScreen_Tick attached.
        /// </summary>
        private DispatcherTimer? _dispatcherTimerBufferScreen;
        /// <summary>
        /// The polling timer; its interval is rewritten by GetCurrentScreenToDisplayFromHandler and
        /// SetPubMode.
        /// </summary>
        private DispatcherTimer? _dtCheckNextScreen;
        /// <summary>
        /// Coalesces bursts of size or scaling events into a single WindowSizeChangedEnded run.
        /// </summary>
        private bool _windowSizeChangeRequested = false;
        /// <summary>
        /// Makes StartUiDiagnostics run once per instance even when Loaded fires again after a
        /// re-attach.
        /// </summary>
        private bool _uiDiagStarted = false;
        public bool IsDebugLoaderVisible
        {
            // Vrai seulement quand le panneau debug est montré.
            get { return debugStackPanel?.IsVisible == true; }
        }
        /// <summary>
        /// Shows or hides the debug panel and starts or stops its spinner together; each control is
        /// skipped if it is absent.
        /// </summary>
        public void SetDebugLoaderVisible(bool show)
        {
            if (debugStackPanel != null) debugStackPanel.IsVisible = show;
            if (debugLoader != null) debugLoader.IsSpinning = show;
        }

        /// <summary>
        /// False when the overlay control does not exist.
        /// </summary>
        public bool IsFluidityOverlayVisible
            => fluidityOverlay?.IsVisible == true;

        /// <summary>
        /// Turning the indicator on subscribes to the frame loop only once and shows an immediate
        /// reading; turning it off disposes the subscription and detaches the meter from
        /// MarqueeScroller. Calling it before the view has a TopLevel only logs and returns,
        /// leaving the overlay hidden.
        /// </summary>
        public void SetFluidityOverlayVisible(bool show)
        {
            if (fluidityOverlay == null)
                return;
            if (show)
            {
                // Already subscribed: only the visibility and the text are refreshed below.
                if (_fluiditySub == null)
                {
                    // Re-lookup : au démarrage l'écran n'est pas encore monté.
                    RenderFrameLoop? loop = RenderFrameLoop.For(this);
                    // RenderFrameLoop.For gives nothing while the view is not attached; the caller
                    // has to retry later.
                    if (loop == null)
                    {
                        PlayerErrorHelper.WriteLogInfo(
                            "[FLUIDITE] indicateur demandé avant rattachement au TopLevel — ignoré "
                            + "(réessayer une fois l'écran monté)");
                        return;
                    }
                    // Starting from an empty meter keeps readings from an earlier session out of
                    // the new one.
                    _fluidityMeter.Reset();
                    _fluidityRefresh.Restart();
                    _fluidityLog.Restart();
                    _fluidityCallback ??= OnFluidityFrame;
                    // Handing the meter to MarqueeScroller lets a scrolling band feed it;
                    // OnFluidityFrame then stops feeding it itself.
                    MarqueeScroller.FluidityMeter = _fluidityMeter;
                    _fluiditySub = loop.Subscribe(_fluidityCallback);
                    PlayerErrorHelper.WriteLogInfo(
                        "[FLUIDITE] indicateur ACTIF (bandeau si mode raf, sinon pompe de rendu)"
                        + " — ligne journalisée toutes les 10 s");
                }
                // Shown with the current snapshot right away instead of waiting for the first 500
                // ms refresh.
                fluidityOverlay.IsVisible = true;
                if (fluidityText != null)
                {
                    FluidityMeter.Reading reading = _fluidityMeter.Snapshot();
                    fluidityText.Text = FluidityMeter.Format(in reading,
                        FluidityModeLabel());
                }
            }
            else
            {
                // Order matters: the frame callback stops before the meter is detached, so no
                // frame feeds a meter that has just been unshared.
                _fluiditySub?.Dispose();
                _fluiditySub = null;
                MarqueeScroller.FluidityMeter = null;
                fluidityOverlay.IsVisible = false;
            }
        }

        /// <summary>
        /// Called once per rendered frame with the frame interval; it feeds the meter, then
        /// refreshes the text and the log at their own slower rates.
        /// </summary>
        private void OnFluidityFrame(TimeSpan delta)
        {
            // Mesure "pompe" : alimentée seulement si aucun bandeau ne mesure déjà.
            if (!MarqueeScroller.FluidityFedByBand)
                _fluidityMeter.Feed(delta.TotalMilliseconds);
            // Most frames stop here: at 60 fps about 30 frames pass between two text refreshes.
            if (_fluidityRefresh.ElapsedMilliseconds < 500 || fluidityText == null)
                return;
            _fluidityRefresh.Restart();
            FluidityMeter.Reading r = _fluidityMeter.Snapshot();
            string line = FluidityMeter.Format(in r, FluidityModeLabel());
            fluidityText.Text = line;
            // Every 10 s the line already shown is also logged; the write runs on the thread pool
            // so file logging stays off the frame callback.
            if (_fluidityLog.ElapsedMilliseconds >= 10000)
            {
                _fluidityLog.Restart();
                System.Threading.Tasks.Task.Run(() =>
                    PlayerErrorHelper.WriteLogInfo("[FLUIDITE] " + line));
            }
        }

        /// <summary>
        /// Builds the mode suffix shown after the reading from the current settings and the band
        /// feed flag.
        /// </summary>
        private static string FluidityModeLabel()
        {
            // With no settings, the label falls back to "raf" with no cap.
            SELNONORAppSettings? s = SyleTia.Classes.Helper.SettingsHelper.AppSettings;
            bool offset = string.Equals(
                s?.ScrollerCompositionOffset, "On", StringComparison.OrdinalIgnoreCase);
            // A cap of zero or less adds nothing to the label.
            int cap = s?.ScrollerFrameCapFps ?? 0;
            // Example: band not feeding, ScrollerCompositionOffset "ON", cap 30 gives "pompe
            // composition cap30"; band feeding, offset "Off", cap 0 gives "bandeau raf".
            return (MarqueeScroller.FluidityFedByBand ? "bandeau" : "pompe")
                + " " + (offset ? "composition" : "raf")
                + (cap > 0 ? " cap" + cap : "");
        }

        /// <summary>
        /// Stays true from the first size or scaling event until WindowSizeChangedEnded runs, so
        /// later events in the same burst queue nothing more.
        /// </summary>
        public bool WindowSizeChangeRequested { get => _windowSizeChangeRequested; set => _windowSizeChangeRequested = value; }
        /// <summary>
        /// Time of the last screen change or forced reload; read by the 2-second debounce in
        /// ReloadScreen and the 720-minute rule in CheckNewScreen.
        /// </summary>
        public DateTime LastCheckRefreshedScreen { get => _lastCheckRefreshedScreen; set => _lastCheckRefreshedScreen = value; }

        /// <summary>
        /// Reads and writes _isFirstLoad, which selects the short first-load fade timings and
        /// exempts the first cycle from the Windows restart command.
        /// </summary>
        public bool IsFirstLoad { get => _isFirstLoad; set => _isFirstLoad = value; } // Dictate if it's the first load of the page (just launched the app)       
        #endregion
        #region PrivateProperties
        /// <summary>
        /// True from construction and reset to true on every Loaded; AnimateChangeScreenCore sets
        /// it false after a fade-in, and the monitor-off and no-content branches also clear it.
        /// </summary>
        private bool _isFirstLoad = true;
        /// <summary>
        /// True while AnimateChangeScreen holds the lock; OnDetached skips disposal and
        /// ReassertTransitionOpacityAsync leaves transCanvas alone while it is set.
        /// </summary>
        private bool _transitionInProgress;
        /// <summary>
        /// One slot, so only one screen transition runs at a time; later callers wait in order
        /// instead of interleaving fades and rebuilds.
        /// </summary>
        private readonly SemaphoreSlim _animateChangeScreenLock = new SemaphoreSlim(1, 1);
        #endregion

        /// <summary>Admin long-press global — Android path.</summary>
        public static Action<double, double, double, double>? OnPlatformPointerDown { get; set; }
        /// <summary>Android PointerReleased + CancelCapture.</summary>
        public static Action? OnPlatformPointerUp { get; set; }
        /// <summary>Android KeyDown (touches télécommande).</summary>
        public static Action<int>? OnPlatformKeyDown { get; set; }

        /// <summary>
        /// Runs only when the view has no MainWindow host. Input from the top-left hot zone counts
        /// toward the seven-tap pattern, input from the bottom-right zone starts the long-press
        /// wait, and anything else is ignored. Example with w=1920, h=1080: taps need x≤120 and
        /// y≤120, and long-presses need x≥1800 and y≥960.
        /// </summary>
        private void HandlePlatformPointerDown(double x, double y, double w, double h)
        {
            PlayerErrorHelper.WriteLogDebug($"[AdminLongPress] HandlePlatformPointerDown ENTER x={x:F0} y={y:F0} w={w:F0} h={h:F0} HostWindow={(HostWindow == null ? "null" : "set")}");
            // A desktop MainWindow has its own admin shortcuts, so the platform hook does nothing
            // there.
            if (HostWindow != null)
            {
                PlayerErrorHelper.WriteLogDebug("[AdminLongPress] skip — HostWindow!=null (Desktop, F1/clic-droit utilisés à la place)");
                return;
            }
            // Zero sizes would move the bottom-right zone to negative coordinates and make almost
            // every press match it.
            if (w <= 0 || h <= 0)
            {
                PlayerErrorHelper.WriteLogDebug($"[AdminLongPress] skip — dimensions invalides w={w:F0} h={h:F0} (DecorView pas encore mesuré)");
                return;
            }
            // Coin haut-gauche : tap pattern 7x.
            if (x <= AdminHotZoneSize && y <= AdminHotZoneSize)
            {
                Dispatcher.UIThread.Post(HandleTopLeftConfigTap);
                return;
            }
            // Coin bas-droit : long-press.
            if (!(x >= w - AdminHotZoneSize && y >= h - AdminHotZoneSize))
                return;
            // Timer state is touched only on the UI thread, so the start is posted rather than run
            // on the caller's thread.
            Dispatcher.UIThread.Post(() => StartAdminLongPressTimer(x, y, w, h));
        }

        /// <summary>
        /// Each press cancels any earlier wait and starts a fresh 7-second delay tied to its own
        /// token. Config opens only if the delay finishes uncancelled. Cancellation ends up in the
        /// TaskCanceledException branch, which only logs.
        /// </summary>
        private async void StartAdminLongPressTimer(double x, double y, double w, double h)
        {
            // Cancelling first means overlapping presses never leave two waits able to open
            // Config.
            CancelAdminLongPress();
            _adminLongPressFired = false;
            _adminLongPressCts = new CancellationTokenSource();
            CancellationToken token = _adminLongPressCts.Token;
            PlayerErrorHelper.WriteLogInfo($"[AdminLongPress] START — x={x:F0} y={y:F0} w={w:F0} h={h:F0} duration={AdminLongPressDuration.TotalSeconds}s");
            try
            {
                await System.Threading.Tasks.Task.Delay(AdminLongPressDuration, token).ConfigureAwait(true);
                // Checked again after the delay because the release may be processed on the UI
                // thread just as the delay completes.
                if (token.IsCancellationRequested || _adminLongPressFired)
                    return;
                _adminLongPressFired = true;
                PlayerErrorHelper.WriteLogInfo("[AdminLongPress] FIRED — opening Config");
                SyleTia.Classes.Helper.WindowHelper.OpenConfigWindow();
            }
            catch (TaskCanceledException)
            {
                PlayerErrorHelper.WriteLogInfo("[AdminLongPress] cancelled (pointer released avant 10s)");
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("[AdminLongPress] exception dans timer", ex);
            }
        }

        /// <summary>
        /// Counts taps in the top-left zone. Example: taps 1.5 s apart reach 7/7 on the seventh tap
        /// and open Config, but a 3 s pause after the fourth tap restarts the count at 1.
        /// </summary>
        private void HandleTopLeftConfigTap()
        {
            DateTime now = DateTime.UtcNow;
            // A gap larger than two seconds abandons the series before the new tap is counted.
            if (now - _lastTopLeftTapUtc > ConfigTapMaxInterval)
                _topLeftTapCount = 0;
            _lastTopLeftTapUtc = now;
            _topLeftTapCount++;
            PlayerErrorHelper.WriteLogInfo($"[AdminTapConfig] tap coin haut-gauche {_topLeftTapCount}/{ConfigTapCount}");
            // The count resets before Config opens, so an eighth quick tap begins a new series.
            if (_topLeftTapCount >= ConfigTapCount)
            {
                _topLeftTapCount = 0;
                PlayerErrorHelper.WriteLogInfo("[AdminTapConfig] FIRED — ouverture Config (7 taps haut-gauche)");
                SyleTia.Classes.Helper.WindowHelper.OpenConfigWindow();
            }
        }

        /// <summary>
        /// Advances matchLen for one key and returns true, with matchLen reset to 0, when the whole
        /// sequence has matched. After a timeout or a wrong key, matching restarts at 1 if the key
        /// equals the sequence's first element, and at 0 otherwise. Example with {19,19,20,20}:
        /// 19,19,20,20 returns true on the last key; 19,19,19 leaves matchLen at 1.
        /// </summary>
        private static bool AdvanceKeySequence(int keyCode, int[] sequence, ref int matchLen, ref DateTime lastUtc, DateTime now)
        {
            // Timed out: a key arriving more than AdminKeySeqMaxInterval after the previous one
            // starts matching from scratch.
            if (now - lastUtc > AdminKeySeqMaxInterval)
                matchLen = 0;
            lastUtc = now;
            // matchLen is always below sequence.Length here, because reaching the length resets
            // it, so the index stays in range.
            if (keyCode == sequence[matchLen])
                matchLen++;
            else
                matchLen = keyCode == sequence[0] ? 1 : 0;
            // The reset before returning lets the same keys start a new match right away.
            if (matchLen >= sequence.Length)
            {
                matchLen = 0;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Every key, from any thread, is handled on the UI thread. It advances the Config
        /// sequence, closes Config on BACK, and otherwise advances the super-admin sequence. BACK
        /// returns before the super-admin step, so it neither advances nor times that sequence.
        /// </summary>
        private void HandlePlatformKeyDown(int keyCode)
        {
            // Posted so that both match counters are only ever read and written on the UI thread.
            Dispatcher.UIThread.Post(() =>
            {
                DateTime now = DateTime.UtcNow;
                // Séquence télécommande (↑↑↓↓) : ouvre la Config.
                if (AdvanceKeySequence(keyCode, AdminKeySequence, ref _adminKeyMatchLen, ref _lastAdminKeyUtc, now))
                {
                    PlayerErrorHelper.WriteLogInfo("[AdminKeySeq] FIRED — ouverture Config (séquence télécommande)");
                    SyleTia.Classes.Helper.WindowHelper.OpenConfigWindow();
                }
                else if (_adminKeyMatchLen > 0)
                {
                    PlayerErrorHelper.WriteLogInfo($"[AdminKeySeq] progress={_adminKeyMatchLen}/{AdminKeySequence.Length} (key={keyCode})");
                }

                // Retour natif Android : ferme la Config.
                if (keyCode == AndroidKeyCodeBack)
                {
                    // BACK has already been fed to the admin sequence above; it only returns
                    // before the super-admin one.
                    ConfigViewNext.RequestRemoteClose();
                    return;
                }

                // Séquence ←→←→ : révèle l'onglet Super Admin.
                if (AdvanceKeySequence(keyCode, SuperAdminRevealKeySequence, ref _superAdminRevealMatchLen, ref _lastSuperAdminKeyUtc, now))
                {
                    PlayerErrorHelper.WriteLogInfo("[SuperAdminKeySeq] FIRED — révélation onglet Super Admin (séquence télécommande)");
                    ConfigViewNext.RequestSuperAdminReveal();
                }
            });
        }

        /// <summary>
        /// Called on pointer release or capture loss; the cancellation is posted so it runs in
        /// order after any long-press start still queued.
        /// </summary>
        private void HandlePlatformPointerUp()
        {
            if (_adminLongPressCts != null)
                PlayerErrorHelper.WriteLogDebug("[AdminLongPress] UP — cancel pending delay");
            // Runs even when no wait is pending; CancelAdminLongPress does nothing in that case.
            Dispatcher.UIThread.Post(CancelAdminLongPress);
        }

        /// <summary>
        /// Releases the pending long-press token and clears it; calling it again with nothing
        /// pending does nothing.
        /// </summary>
        private void CancelAdminLongPress()
        {
            _adminLongPressCts?.Cancel();
            _adminLongPressCts?.Dispose();
            _adminLongPressCts = null;
        }

        /// <summary>
        /// Null when the view is not attached or its TopLevel is not a MainWindow, as in a
        /// single-view host; several methods use null to choose the mobile paths.
        /// </summary>
        public MainWindow? HostWindow
        {
            get
            {
                // GetTopLevel walks up the visual tree, so this is computed on every read and
                // reflects the current attachment.
                object? topLevel = TopLevel.GetTopLevel(this);
                return topLevel is MainWindow hw ? hw : null;
            }
        }

        /// <summary>
        /// These hide the control's own Width and Height: they give the host window's size when
        /// there is one, and the laid-out Bounds otherwise.
        /// </summary>
        public double Width => HostWindow?.Width ?? Bounds.Width;
        public double Height => HostWindow?.Height ?? Bounds.Height;
        private double EffectiveWidth => Width;
        private double EffectiveHeight => Height;
        /// <summary>
        /// Popup width: 60% of the width in landscape, 80% in portrait or square. Example:
        /// 1920×1080 gives 1152, 1080×1920 gives 864.
        /// </summary>
        public int PopUpWith => (int)(EffectiveWidth > EffectiveHeight ? EffectiveWidth * 0.6 : EffectiveWidth * 0.8);
        /// <summary>
        /// Popup height: 50% of the height in landscape, 40% otherwise. Example: 1920×1080 gives
        /// 540, 1080×1920 gives 768.
        /// </summary>
        public int PopUpHeight => (int)(EffectiveWidth > EffectiveHeight ? EffectiveHeight * 0.5 : EffectiveHeight * 0.4);
        public string UIServerFilePath { get; set; } = null;

        /// <summary>
        /// Holds the screen currently shown. Setting a value whose Content is longer than 10
        /// characters also writes it to screen.json in the player data folder, the copy
        /// GetCurrentScreenToDisplayFromHandler reads when the server returns nothing or the error
        /// marker. Setting null or short content leaves the file unchanged.
        /// </summary>
        public ContentToDisplay StrCurrentScreen
        {
            get => _strcurrentScreen;
            set
            {
                // The field is updated before the write starts, so readers see the new screen even
                // if the write later fails.
                _strcurrentScreen = value;

                ContentToDisplay myscreen = value;
                // myscreen holds the value passed in, so the background write serializes that
                // value even if the property changes again in the meantime.
                if (myscreen != null && !string.IsNullOrWhiteSpace(myscreen.Content) && myscreen.Content.Length > 10)
                {
                    // The file name matches the first fallback read in
                    // GetCurrentScreenToDisplayFromHandler.
                    string lastDisplayUniversalFilePath = Path.Combine(AppContextParams.BelvarioPlayerDataFolder, "screen.json");
                    // Sérialisation et écriture hors du thread UI (fire-and-forget sur un snapshot).
                    _ = System.Threading.Tasks.Task.Run(() =>
                    {
                        try
                        {
                            LorveRia.Controller.FileFolderController.WriteFile(myscreen.ToJson(), lastDisplayUniversalFilePath);
                        }
                        catch (Exception exjson)
                        {
                            PlayerErrorHelper.SendError("MainView.StrCurrentScreen persist async (AUD-27)", exjson);
                        }
                    });
                }
            }
        }
        /// <summary>
        /// Returns a ScaleTransform matching the current global coefficients. It reuses the cached
        /// one while both factors match and builds a new one as soon as either differs, so controls
        /// built earlier keep their old transform. Assigning null makes the next read build a new
        /// one.
        /// </summary>
        public ScaleTransform ContentScaler
        {
            get
            {
                // Exact floating-point comparison: any change in either coefficient, however
                // small, gives a new transform.
                if (_contentScaler == null)
                {
                    _contentScaler = new ScaleTransform(AppContextParams.WidthCoeff, AppContextParams.HeightCoeff);
                }
                else if (_contentScaler.ScaleX != AppContextParams.WidthCoeff || _contentScaler.ScaleY != AppContextParams.HeightCoeff)
                {
                    _contentScaler = new ScaleTransform(AppContextParams.WidthCoeff, AppContextParams.HeightCoeff);
                }
                return _contentScaler;
            }
            set => _contentScaler = value;
        }

        /// <summary>
        /// The red ban icon overlaid with the network icon when there is no network. It is built on
        /// first read at 75 px, half opacity, scaled by ContentScaler, and read again after
        /// RemovePicto nulls it.
        /// </summary>
        public FaIcon FaWarningBan
        {
            get
            {
                if (_FaWarningBan == null)
                {
                    // The name is derived from this view's Name, so icons built after a rename
                    // carry the new one.
                    _FaWarningBan = new FaIcon()
                    {
                        Value = "fa-ban",
                        Foreground = Brushes.Red,
                        Name = TreeHelper.BuildElementName(this.Name, "FaWarningInfo_ban", ""),
                        Width = 75,
                        Height = 75,
                        FontSize = 75,
                        IsVisible = true,
                        Opacity = 0.5,
                        Margin = new Thickness(5),
                        HorizontalAlignment = Avalonia.Layout.HorizontalAlignment.Left,
                        VerticalAlignment = Avalonia.Layout.VerticalAlignment.Bottom,
                        RenderTransform = ContentScaler,
                    };
                    // The tooltip is set once at creation; DisplayHidePicto does not change it
                    // afterwards.
                    ToolTip.SetTip(_FaWarningBan, SyleTia.Resources.Resources.NoNetWork);
                }
                return _FaWarningBan;
            }
            set => _FaWarningBan = value;
        }

        public FaIcon FaWarningInfo
        {
            get
            {
                if (_FaWarningInfo == null)
                {
                    // The single status icon that DisplayHidePicto restyles for downloading, no
                    // content or no network. It is built on first read with the warning glyph and
                    // the no-content tooltip.
                    _FaWarningInfo = new FaIcon()
                    {
                        Value = "fa-exclamation-triangle",
                        Foreground = Brushes.Red,
                        HorizontalAlignment = Avalonia.Layout.HorizontalAlignment.Left,
                        VerticalAlignment = Avalonia.Layout.VerticalAlignment.Bottom,
                        Name = TreeHelper.BuildElementName(this.Name, "FaWarningInfo_", ""),
                        Width = 75,
                        Height = 75,
                        FontSize = 75,
                        RenderTransform = ContentScaler,
                        Margin = new Thickness(15, 0, 0, 15),
                        IsVisible = true
                    };
                    // A white shadow keeps the red or black glyph readable over any screen
                    // content.
                    _FaWarningInfo.Effect = new DropShadowEffect { Color = Colors.White, Opacity = 1 };
                    ToolTip.SetTip(_FaWarningInfo, SyleTia.Resources.Resources.NoContent);
                }
                return _FaWarningInfo;
            }
            set => _FaWarningInfo = value;
        }

        /// <summary>
        /// Built on first read with its tick handler and interval; OnLoaded starts it, OnDetached
        /// stops it and removes the handler, and the attach handler puts the handler back.
        /// </summary>
        public DispatcherTimer DispatcherTimerBufferScreen
        {
            get
            {
                if (_dispatcherTimerBufferScreen == null)
                {
                    // Normal priority, so ticks are not delayed behind background work on the
                    // dispatcher.
                    _dispatcherTimerBufferScreen = new DispatcherTimer(DispatcherPriority.Normal);
                    _dispatcherTimerBufferScreen.Tick += DispatcherTimerBufferScreen_Tick;
                    // Starting interval; nothing in this view changes it later.
                    _dispatcherTimerBufferScreen.Interval = WPFCommon.Ts_BufferCheckDownloads;
                }
                return _dispatcherTimerBufferScreen;
            }
            set => _dispatcherTimerBufferScreen = value;
        }
        /// <summary>
        /// The poll timer, built on first read. GetCurrentScreenToDisplayFromHandler and SetPubMode
        /// rewrite its interval from each server reply, and AnimateChangeScreenCore stops it while
        /// a screen is being rebuilt.
        /// </summary>
        public DispatcherTimer DtCheckNextScreen
        {
            get
            {
                if (_dtCheckNextScreen == null)
                {
                    _dtCheckNextScreen = new DispatcherTimer(DispatcherPriority.Normal);
                    _dtCheckNextScreen.Tick += CheckScreen_Tick;
                    // Only the starting interval; the first server reply usually replaces it.
                    _dtCheckNextScreen.Interval = WPFCommon.Ts_CheckNextScreen;
                }
                return _dtCheckNextScreen;
            }
            set => _dtCheckNextScreen = value;
        }
        /// <summary>
        /// A setter value replaces the backing field but is returned only while contentPresenter
        /// holds no BelvaLor.
        /// </summary>
        public BelvaLor? BelvaLorCurrentScreen
        {
            get
            {
                // While the presenter holds BelvaLor, that instance is the current screen. The
                // backing field is returned only when the presenter holds nothing of that type.
                if (contentPresenter.Content is BelvaLor belvaLor)
                {
                    return belvaLor;
                }
                else
                {
                    return _belvaLorCurrentScreen;
                }
            }
            set => _belvaLorCurrentScreen = value;
        }

        /// <summary>
        /// Wires the lifecycle handlers. The connection-state subscription made here is removed in
        /// OnDetached and never made again by the attach handler, so a view detached and
        /// re-attached no longer reacts to connection changes.
        /// </summary>
        public MainView()
        {
            InitializeComponent();
            // Hooks plateforme ré-armés à chaque AttachedToVisualTree (cf OnAttachedReArmPlatformHooks).
            PlayerErrorHelper.WriteLogInfo($"[ROT-DIAG] MainView #{_instanceId} CONSTRUIT (total instances={_instanceCounter})");
            // OnLoaded performs the first screen check and starts both timers.
            Loaded += OnLoaded;
            DetachedFromVisualTree += OnDetached;
            // HttpConnectionWatcher.Instance is shared, so this handler stays referenced by it
            // until OnDetached removes it.
            HttpConnectionWatcher.Instance.ConnectionStateChanged += Instance_ConnectionStateChanged;
            AttachedToVisualTree += OnAttachedReArmPlatformHooks;
        }

        /// <summary>
        /// Runs on every attach. The static platform hooks are pointed at this instance, so the
        /// most recently attached view receives platform input. The app activation subscription and
        /// both timer tick handlers are restored, since OnDetached removes them.
        /// </summary>
        private void OnAttachedReArmPlatformHooks(object? sender, Avalonia.VisualTreeAttachmentEventArgs e)
        {
            // Les hooks sont statiques : l'instance attachée les reprend.
            OnPlatformPointerDown = HandlePlatformPointerDown;
            // The last attached instance wins: an earlier view keeps none of these hooks.
            OnPlatformPointerUp = HandlePlatformPointerUp;
            OnPlatformKeyDown = HandlePlatformKeyDown;
            PlayerErrorHelper.WriteLogInfo("[AdminLongPress] hooks plateforme (ré-)armés sur AttachedToVisualTree");
            SubscribeAppActivation();
            // Le tick du buffer, retiré par OnDetached, est remis ; OnLoaded relance le timer.
            if (_dispatcherTimerBufferScreen != null)
            {
                // Remove-then-add leaves exactly one handler whether or not OnDetached ran before.
                _dispatcherTimerBufferScreen.Tick -= DispatcherTimerBufferScreen_Tick;
                _dispatcherTimerBufferScreen.Tick += DispatcherTimerBufferScreen_Tick;
            }
            // Ré-arme le polling si l'instance a été ré-attachée après un arrêt.
            if (_dtCheckNextScreen != null)
            {
                // Désabonner avant d'abonner pour rester idempotent.
                _dtCheckNextScreen.Tick -= CheckScreen_Tick;
                _dtCheckNextScreen.Tick += CheckScreen_Tick;
                // Only the poll timer is started here; the buffer timer waits for OnLoaded.
                if (!_dtCheckNextScreen.IsEnabled)
                {
                    _dtCheckNextScreen.Start();
                }
                PlayerErrorHelper.WriteLogInfo($"[ROT-DIAG] MainView #{_instanceId} AttachedToVisualTree (ré-attach, devient visible) — DtCheckNextScreen RÉ-ARMÉ+Start, IsEnabled={_dtCheckNextScreen.IsEnabled}");
            }
        }

        /// <summary>
        /// Boot sequence run on each Loaded. It starts diagnostics, opens Config on an unconfigured
        /// single-view device, sizes the bitmap cache, clears the current screen, and runs one
        /// screen check and one buffering pass before starting both timers. Each step has its own
        /// try, so a failure in one does not stop the later ones, the timer starts in particular.
        /// </summary>
        private async void OnLoaded(object? sender, RoutedEventArgs e)
        {
            StartUiDiagnostics();

            // Le widget "Fluidity" s'affiche d'emblée si les réglages le demandent.
            if (string.Equals(
                    SyleTia.Classes.Helper.SettingsHelper.AppSettings?.ScrollerRenderOverlays,
                    "On", StringComparison.OrdinalIgnoreCase))
                SetFluidityOverlayVisible(true);

            // ImmatDevice vide ou égal à un placeholder = device jamais configuré.
            string? immatDiag = SyleTia.Classes.Helper.SettingsHelper.AppSettings?.ImmatDevice;
            // A device counts as never configured when ImmatDevice is empty or whitespace, equals
            // "0000", or equals WPFCommon.DemoImmat.
            bool neverConfigured = string.IsNullOrWhiteSpace(immatDiag)
                || immatDiag == "0000"
                || immatDiag == WPFCommon.DemoImmat;
            SyleTia.Classes.Helper.PlayerErrorHelper.WriteLogInfo($"[ROT-DIAG] MainView #{_instanceId} OnLoaded boot — BUILD={WPFCommon.BuildVersion} HostWindow={(HostWindow == null ? "null(single-view)" : "MainWindow")} ImmatDevice='{immatDiag}' neverConfigured={neverConfigured}");
            // Scaling changes feed the same coalesced resize handling as host size changes.
            TopLevel? adaptLayoutHost = TopLevel.GetTopLevel(this);
            if (adaptLayoutHost != null)
            {
                // -= avant += : pas de double abonnement si Loaded est rejoué.
                adaptLayoutHost.ScalingChanged -= TopLevel_ScalingChanged;
                adaptLayoutHost.ScalingChanged += TopLevel_ScalingChanged;
            }
            // Premier boot single-view non configuré : ouverture de la Config différée de 1,2 s
            // pour laisser le thread UI rendre les premières frames.
            if (HostWindow == null && neverConfigured)
            {
                PlayerErrorHelper.WriteLogInfo("MainView.OnLoaded → auto-open Config DIFFÉRÉ (premier boot Android, device non configuré) — anti-ANR A-AVA-031");
                // RunOnce fires on the UI thread after 1200 ms, so Config opens after the first
                // frames are shown; a failure there is only reported.
                DispatcherTimer.RunOnce(() =>
                {
                    try
                    {
                        SyleTia.Classes.Helper.WindowHelper.OpenConfigWindow();
                    }
                    catch (Exception exConfigDelay)
                    {
                        PlayerErrorHelper.SendError("MainView.OnLoaded auto-open Config (différé)", exConfigDelay);
                    }
                }, TimeSpan.FromMilliseconds(1200), DispatcherPriority.Normal);
            }
            try
            {
                // Bounds can still be zero this early, so each side falls back to the host or
                // effective size. Example: Bounds 0×0 in a 1280×800 window gives
                // InitScreenCap(1280, 800).
                double bw = this.Bounds.Width;
                double bh = this.Bounds.Height;
                double ew = EffectiveWidth;
                double eh = EffectiveHeight;
                int capW = (int)(bw > 0 ? bw : ew);
                int capH = (int)(bh > 0 ? bh : eh);
                BitmapMemoryCache.InitScreenCap(capW, capH);
                PlayerErrorHelper.WriteLogInfo($"MainView.OnLoaded BitmapMemoryCache.InitScreenCap({capW},{capH})");
            }
            catch (Exception exInitCap)
            {
                PlayerErrorHelper.SendError("MainView.OnLoaded InitScreenCap", exInitCap);
            }
            // Not awaited: paper detection runs alongside the rest of OnLoaded.
            PrinterPaperDetector.DetectAndUpdateIfNeededAsync();
            // With the current screen cleared, ContentToDisplayHadChanged returns true on the next
            // check and the screen is rebuilt.
            if (StrCurrentScreen != null)
            {
                // Reset pour forcer la reconstruction de l'écran au prochain poll.
                PlayerErrorHelper.WriteLogInfo("[POLL-DIAG] OnLoaded — reset StrCurrentScreen=null pour forcer le rebuild de l'écran (anti-écran-blanc A-AVA-027)");
                // A null value would be skipped by the setter's write anyway; writing the field
                // directly avoids the setter altogether.
                _strcurrentScreen = null; // ne PAS appeler le setter (sinon serialize file pendant rebuild)
            }
            // Gives the next transition its zero fade-out and 400 ms fade-in.
            IsFirstLoad = true;
            PlayerErrorHelper.WriteLogInfo("[POLL-DIAG] OnLoaded — IsFirstLoad=true (transition rapide cold-boot/ré-attache A-AVA-028)");
            // Pré-chauffe du moteur HTML le plus tôt possible.
            Dispatcher.UIThread.Post(HtmlRichTextBox.WarmUp, DispatcherPriority.Background);

            try
            {
                // Awaited before the timers start, so the first check never overlaps a timer tick.
                await CheckNewScreen().ConfigureAwait(true);
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("MainView.OnLoaded CheckNewScreen", ex);
            }

            try
            {
                // The 15 is the same figure the buffer timer tick passes.
                await DownloadManager.BufferScreens(15).ConfigureAwait(true);
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("MainView.OnLoaded BufferScreens", ex);
            }

            // OnDetached a arrêté les timers : on les relance ici.
            try
            {
                // Started after the first check so the first tick comes one full interval later.
                DtCheckNextScreen.Start();
                PlayerErrorHelper.WriteLogInfo("[POLL-DIAG] DtCheckNextScreen.Start (site=OnLoaded)");
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("MainView.OnLoaded DtCheckNextScreen.Start", ex);
            }
            try
            {
                // Buffering passes repeat at the timer's interval from here on.
                DispatcherTimerBufferScreen.Start();
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("MainView.OnLoaded DispatcherTimerBufferScreen.Start", ex);
            }
            try
            {
                // Sized to a third of the width, the same value DisplayWaitingMessage applies.
                loaderMain.Width = EffectiveWidth / 3;
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("MainView.OnLoaded loaderMain.Width", ex);
            }
        }

        /// <summary>
        /// Stops both timers and removes their handlers, cancels any long-press, drops the
        /// activation subscription, clears the static platform hooks and leaves the connection
        /// watcher. It disposes the current screen only when no transition is running.
        /// </summary>
        private void OnDetached(object? sender, Avalonia.VisualTreeAttachmentEventArgs e)
        {
            // Timers that were never built stay null and are skipped.
            if (_dispatcherTimerBufferScreen != null)
            {
                _dispatcherTimerBufferScreen.Stop();
                _dispatcherTimerBufferScreen.Tick -= DispatcherTimerBufferScreen_Tick;
            }
            if (_dtCheckNextScreen != null)
            {
                PlayerErrorHelper.WriteLogInfo($"[ROT-DIAG] MainView #{_instanceId} OnDetached — DtCheckNextScreen.Stop, détaché du visual tree");
                _dtCheckNextScreen.Stop();
                _dtCheckNextScreen.Tick -= CheckScreen_Tick;
            }
            // Libère un long-press en cours et désabonne les hooks plateforme (ré-armés à la prochaine attache).
            CancelAdminLongPress();
            // The hooks are cleared even if another instance has attached since and set them; that
            // instance gets them back only on its next attach.
            PlayerErrorHelper.WriteLogInfo("[AdminLongPress] OnDetached → hooks plateforme mis à null (ré-armés à la prochaine attache)");
            UnsubscribeAppActivation();
            OnPlatformPointerDown = null;
            OnPlatformPointerUp = null;
            OnPlatformKeyDown = null;
            CancelAdminLongPress();
            // Without this the shared watcher would keep the detached view alive and keep updating
            // its icons.
            HttpConnectionWatcher.Instance.ConnectionStateChanged -= Instance_ConnectionStateChanged;
            // Pas de Dispose pendant une transition : elle peut encore utiliser le contenu courant.
            if (!_transitionInProgress)
            {
                // Disposal errors are swallowed so they cannot stop the detach handling that has
                // already run.
                try { BelvaLorCurrentScreen?.Dispose(); } catch { }
            }
        }

        /// <summary>
        /// async void tick: exceptions are caught here because nothing awaits this handler.
        /// </summary>
        private async void DispatcherTimerBufferScreen_Tick(object? sender, EventArgs e)
        {
            try
            {
                // If a pass outlasts the interval, the next tick starts another while it is still
                // running; nothing here waits for the previous one.
                await DownloadManager.BufferScreens(15).ConfigureAwait(true);
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("DispatcherTimerBufferScreen_Tick", ex);
            }
        }

        /// <summary>
        /// Poll tick: logs the timer state and lock availability, then runs one CheckNewScreen with
        /// its errors caught.
        /// </summary>
        private async void CheckScreen_Tick(object? sender, EventArgs e)
        {
            PlayerErrorHelper.WriteLogInfo($"[ROT-DIAG] MainView #{_instanceId} CheckScreen_Tick — IsEnabled={_dtCheckNextScreen?.IsEnabled} IDCompte={AppContextParams.IDCompte} IDSite={AppContextParams.IDSite} animLockFree={_animateChangeScreenLock.CurrentCount}");
            try
            {
                await CheckNewScreen().ConfigureAwait(true);
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("CheckScreen_Tick", ex);
            }
        }

        /// <summary>
        /// Maps the connection state to the status icon: success with active download threads gives
        /// DOWNLOADING, success with none gives NONE (icons removed), and any failure gives
        /// NO_NETWORK.
        /// </summary>
        private void Instance_ConnectionStateChanged(object? sender, HttpConnectionWatcherProcessEventArgs e)
        {
            // On failure the download count is not consulted; no network always takes priority.
            if (e.IsSuccessful)
            {
                if (AppContextParams.DownloadThreadNB > 0)
                {
                    DisplayHidePicto(MainIconInfo.DOWNLOADING);
                    return;
                }
                DisplayHidePicto(MainIconInfo.NONE);
                return;
            }
            DisplayHidePicto(MainIconInfo.NO_NETWORK);
        }

        /// <summary>
        /// Called for host size changes. A rebuild is queued only for a real change after first
        /// load: previous and new widths must both be above zero, the window must not be maximized
        /// and no rebuild may be queued yet.
        /// </summary>
        internal void HandleHostSizeChanged(SizeChangedEventArgs e)
        {
            // Null in a single-view host, which never compares equal to Maximized, so resizing
            // there always qualifies.
            WindowState? hostState = HostWindow?.WindowState;
            if (!WindowSizeChangeRequested
                && e.PreviousSize.Width > 0 && !IsFirstLoad
                && e.NewSize.Width > 0 && hostState != WindowState.Maximized)
            {
                WindowSizeChangeRequested = true;
                // ApplicationIdle priority runs the handler after pending input and layout, so a
                // drag with many size events ends in one rebuild.
                Dispatcher.UIThread.InvokeAsync(WindowSizeChangedEnded, DispatcherPriority.ApplicationIdle);
            }
        }

        /// <summary>
        /// Shows the status icon for the given state, always on the UI thread. NONE removes every
        /// picto. Any other state removes an icon already shown, then sets glyph, colour and
        /// tooltip and adds the icon on top; NO_NETWORK also adds the ban icon.
        /// </summary>
        public void DisplayHidePicto(MainIconInfo icon)
        {
            // Doit s'exécuter sur le thread UI.
            Dispatcher.UIThread.Post(() =>
            {
                // Any state other than NONE shows an icon; NONE clears the grid instead.
                if (!icon.Equals(MainIconInfo.NONE))
                {
                    // Returns early only when the icon already shown carries the requested state.
                    if ((FaWarningInfo != null) && (FaWarningInfo.Value.Equals(icon)) && GridOverPicto.ContainsExt(FaWarningInfo))
                    {
                        return;
                    }
                    else if (FaWarningInfo != null && GridOverPicto.ContainsExt(FaWarningInfo))
                    {
                        // RemovePicto clears the grid and nulls both icons, so the FaWarningInfo
                        // reads below build a fresh icon.
                        RemovePicto();
                    }
                    // DOWNLOADING: black download glyph with the downloading tooltip.
                    if (icon.Equals(MainIconInfo.DOWNLOADING))
                    {
                        FaWarningInfo.Value = "fa-download";
                        FaWarningInfo.Foreground = Brushes.Black;
                        ToolTip.SetTip(FaWarningInfo, SyleTia.Resources.Resources.Donwloading);
                    }
                    else if (icon.Equals(MainIconInfo.NOCONTENT))
                    {
                        FaWarningInfo.Value = "fa-triangle-exclamation";
                        FaWarningInfo.Foreground = Brushes.Red;
                        ToolTip.SetTip(FaWarningInfo, SyleTia.Resources.Resources.NoContent);

                    }
                    else if (icon.Equals(MainIconInfo.NO_NETWORK))
                    {
                        FaWarningInfo.Value = "fa-rss";
                        FaWarningInfo.Foreground = Brushes.Black;
                        ToolTip.SetTip(FaWarningInfo, SyleTia.Resources.Resources.NoNetWork);
                        // The ban icon goes above the network glyph so the two read as one "no
                        // network" sign.
                        FaWarningBan.ZIndex = 10000000;
                        // Checking the grid first keeps the ban icon from being added twice.
                        if (FaWarningBan != null && !GridOverPicto.ContainsExt(FaWarningBan))
                        {
                            GridOverPicto.Children.Add(FaWarningBan);
                        }
                    }
                    // FaWarningInfo goes above the screen content; NOCONTENT leaves the glyph and
                    // colour from creation or from the branch above.
                    FaWarningInfo.ZIndex = WPFCommon.MaxZindex;
                    if (FaWarningInfo != null && !GridOverPicto.ContainsExt(FaWarningInfo))
                    {
                        GridOverPicto.Children.Add(FaWarningInfo);
                    }
                }
                else
                {
                    // NONE: both icons are removed and released.
                    RemovePicto();
                }
                SetDebugState();
            }, DispatcherPriority.Normal);
        }
        /// <summary>
        /// Empties the picto grid through the text-releasing helper and nulls both icon fields, so
        /// the next read of either property builds a new icon.
        /// </summary>
        private void RemovePicto()
        {
            // Every child of GridOverPicto is removed, not only the two icons.
            SyleTia.Classes.Helper.TextLayoutReleaseHelper.ClearChildrenReleasingText(GridOverPicto);
            // Assigning null goes through the setters to the backing fields; the getter null
            // checks build the icons if they did not exist yet.
            if (FaWarningInfo != null) FaWarningInfo = null;
            if (FaWarningBan != null) FaWarningBan = null;
        }

        /// <summary>
        /// Builds the screen request, posts it, and returns the first screen in the reply. When the
        /// reply is empty or carries the error marker, it returns the cached screen.json, or the
        /// raw screen.txt when screen.json is absent. As a side effect it rewrites the poll
        /// interval from the data-aknav tag, or resets it to 60 s for an ordinary poll.
        /// </summary>
        private async Task<ContentToDisplay> GetCurrentScreenToDisplayFromHandler(int request_pub_transition, Dictionary<string, string>? parameters = null)
        {
            PlayerErrorHelper.WriteLogInfo($"MainView.GetCurrentScreenToDisplayFromHandler >>> request_pub_transition={request_pub_transition} parameters.Count={parameters?.Count ?? 0}");
            // Stays empty only if no branch below sets it; each of the three branches sets it.
            string timerParam = "";
            GetPublicScreenParam param = new GetPublicScreenParam();
            param.DeviceIdentity = AppContextParams.DeviceIdentity;

            param.PlayerVersion = LorveRia.AssemblyInfoHelper.GetAppVersion;
            param.OSInfo = WPFStaticTools.OSClientPlayerInfo;
            string starterUrl = PlayerApiHelper.URL_To_Get_Current_Screen;
            PlayerErrorHelper.WriteLogInfo($"MainView.GetCurrentScreenToDisplayFromHandler starterUrl='{starterUrl}' DeviceIdentity='{param.DeviceIdentity}' PlayerVersion='{param.PlayerVersion}' OSInfo='{param.OSInfo}'");
            // Tag-driven call from LaunchNewScreenByTags: the data-aknav entry sets both the
            // template and the poll interval.
            if (parameters != null)
            {
                // Element 0 is read as the template id and element 1 as minutes; fewer than two
                // elements skips the timer logic and leaves timerParam empty.
                string[]? arrTimerCheckIDTpl = WPFStaticTools.ConvertToArrDictionnaryEntry(parameters, "data-aknav", ";", "'[^\"]*'");
                if (arrTimerCheckIDTpl != null && arrTimerCheckIDTpl.Length > 1)
                {
                    // TryParse leaves 0 in either value if the text is not an integer.
                    int.TryParse(arrTimerCheckIDTpl[0], out int idtpl);
                    int.TryParse(arrTimerCheckIDTpl[1].Trim(), out int timerCheck);
                    // Minutes become seconds. Example: elements "12" and " 5" give idtpl=12 and
                    // 300 s; "12" and " 45" give 2700, clamped to 1800; "12" and " 0" give 30; "0"
                    // and anything give 60.
                    timerCheck *= 60;
                    // A template id of 0 always means a 60-second check, whatever the minutes.
                    if (idtpl == 0)
                    {
                        timerCheck = 60;
                    }
                    else if (timerCheck <= 0)
                    {
                        timerCheck = 30;
                    }// durée min
                    else if (timerCheck > 1800)
                    {
                        timerCheck = 1800; // durée max en secondes
                    }
                    // The template id goes out negated. Example: idtpl 12 and 300 s add
                    // "&TimerCheck=300&idtpl=-12" to the starter URL.
                    if (idtpl != 0)
                    {
                        param.TimerCheck = timerCheck;
                        param.idtpl = idtpl * -1;
                        timerParam = starterUrl + "&TimerCheck=" + timerCheck + "&idtpl=" + param.idtpl;
                    }
                    else
                    {
                        timerParam = starterUrl + "&TimerCheck=" + 60;
                        param.TimerCheck = 60;
                    }
                    // The timer is rewritten only when the interval actually changes, so an
                    // unchanged value does not touch it.
                    if (DtCheckNextScreen != null)
                    {
                        TimeSpan Interval = DtCheckNextScreen.Interval;
                        if (Interval.TotalSeconds != timerCheck)
                        {
                            DtCheckNextScreen.Interval = TimeSpan.FromSeconds(timerCheck);
                        }
                    }
                }
            }
            else if (request_pub_transition == 0)
            {
                // Ordinary poll (0): the interval returns to 60 s and that value is sent as
                // TimerCheck.
                if (DtCheckNextScreen != null)
                {
                    TimeSpan Interval = DtCheckNextScreen.Interval;
                    if (Interval.TotalSeconds != 60d)
                    {
                        DtCheckNextScreen.Interval = TimeSpan.FromSeconds(60);
                    }
                }
                // The getter always builds the timer, so this evaluates to the 60 s just set.
                int timerCheck = DtCheckNextScreen == null ? 60 : (int)DtCheckNextScreen.Interval.TotalSeconds;
                timerParam = starterUrl + "&TimerCheck=" + timerCheck;
                param.TimerCheck = timerCheck;
            }
            else
            {
                // Any other nonzero value goes to the server unchanged; SetPubMode passes -5 or -4
                // here to announce a pub account switch.
                param.TimerCheck = request_pub_transition;
                timerParam = starterUrl + "&TimerCheck=" + request_pub_transition;
            }

            // The query string sent is the server-path form of the URL built above.
            string final = DownloadManager.ToServerPath(timerParam);
            param.queryString = final;

            PlayerErrorHelper.WriteLogInfo($"MainView.GetCurrentScreenToDisplayFromHandler POST request — baseUrl='{AppContextParams.ServerRoot}' queryString='{param.queryString}' TimerCheck={param.TimerCheck} idtpl={param.idtpl}");
            var sw = System.Diagnostics.Stopwatch.StartNew();
            // ConfigureAwait(false): the rest of this method may run on a pool thread, so it only
            // logs and reads files, and does not touch the timer or the controls.
            IEnumerable<ContentToDisplay> myscreen = await Inscription.GetPublicScreenList(AppContextParams.ServerRoot, param).ConfigureAwait(false);
            sw.Stop();
            ContentToDisplay? aux1 = myscreen?.FirstOrDefault();
            int contentLen = aux1?.Content?.Length ?? -1;
            int propsLen = aux1?.Properties?.Length ?? -1;
            // Previews are cut to 300 characters plus an ellipsis to keep log lines bounded; the
            // full text is logged once per change below.
            string previewContent = aux1?.Content == null ? "(null)" : (aux1.Content.Length > 300 ? aux1.Content.Substring(0, 300) + "…" : aux1.Content);
            string previewProps = aux1?.Properties == null ? "(null)" : (aux1.Properties.Length > 300 ? aux1.Properties.Substring(0, 300) + "…" : aux1.Properties);
            PlayerErrorHelper.WriteLogInfo($"MainView.GetCurrentScreenToDisplayFromHandler POST response — elapsed={sw.Elapsed.TotalMilliseconds:F0}ms myscreen.Count={(myscreen == null ? -1 : myscreen.Count())} Content.Length={contentLen} Properties.Length={propsLen}");
            PlayerErrorHelper.WriteLogInfo("MainView.GetCurrentScreenToDisplayFromHandler response Content preview: '" + previewContent + "'");
            PlayerErrorHelper.WriteLogInfo("MainView.GetCurrentScreenToDisplayFromHandler response Properties preview: '" + previewProps + "'");
            // Logs the full content only when Content or Properties differ from the previous
            // reply.
            LogFullScreenContentIfChanged(aux1?.Content, aux1?.Properties);
            // A null reply or the error marker as Content both take the local fallback; a reply
            // whose Content only ends with the marker does not.
            if (aux1 == null || aux1.Content == "||ERRKO")
            {
                PlayerErrorHelper.WriteLogInfo("MainView.GetCurrentScreenToDisplayFromHandler fallback cache — retour=" + (aux1 == null ? "null" : "Content=UIErrorSuffixe"));
                // First choice is the JSON the StrCurrentScreen setter wrote for the last screen
                // with content.
                string localFilePathJson = Path.Combine(AppContextParams.BelvarioPlayerDataFolder, "screen.json");
                if (File.Exists(localFilePathJson))
                {
                    PlayerErrorHelper.WriteLogInfo("MainView.GetCurrentScreenToDisplayFromHandler fallback cache JSON found at '" + localFilePathJson + "'");
                    string jsonStream = FileFolderController.ReadFile(localFilePathJson);
                    aux1 = jsonStream.FromJson<ContentToDisplay>();
                    PlayerErrorHelper.WriteLogInfo($"MainView.GetCurrentScreenToDisplayFromHandler fallback cache JSON deserialized — Content.Length={aux1?.Content?.Length ?? -1} Properties.Length={aux1?.Properties?.Length ?? -1}");
                }
                else
                {
                    // Second choice, reached only when screen.json is absent.
                    localFilePathJson = Path.Combine(AppContextParams.BelvarioPlayerDataFolder, "screen.txt");
                    PlayerErrorHelper.WriteLogInfo($"MainView.GetCurrentScreenToDisplayFromHandler fallback cache HTML at '{localFilePathJson}' (exists={File.Exists(localFilePathJson)})");
                    string htmlStream = FileFolderController.ReadFile(localFilePathJson);

                    // This path is taken only when screen.json is absent. The read result becomes
                    // the content of the reply object, made when the server gave none.
                    aux1 ??= new ContentToDisplay();
                    aux1.Content = htmlStream;

                }
            }
            // The returned value can still be null when screen.json exists and deserializes to
            // nothing.
            string logRetour = "MainView.GetCurrentScreenToDisplayFromHandler <<< returning retour=" +
                (aux1 != null ? $"Content.Length={aux1.Content?.Length ?? -1} Properties.Length={aux1.Properties?.Length ?? -1}" : "null");
            PlayerErrorHelper.WriteLogInfo(logRetour);
            return aux1;
        }

        /// <summary>
        /// Tracks whether the screen comes from another account's pub path and sets the poll
        /// interval from the reply. When pub mode switches on or off, the screen is fetched again
        /// with a transition code, and the poll runs 5 s after entering pub mode or 4 s after
        /// leaving it. Otherwise the interval is DEx_ScreenDuration seconds, or 60 when that is
        /// absent or zero.
        /// </summary>
        private async Task<ContentToDisplay> SetPubMode(ContentToDisplay content, NameValueCollection nvc)
        {
            // Value before this reply, used below to detect a switch in either direction.
            int oldIDCompte = AppContextParams.IDComptePub;
            string? screenpath = nvc["MB_ScreenPath"];
            if (!string.IsNullOrEmpty(screenpath))
            {
                // A path whose account differs from this device's IDCompte puts IDComptePub in pub
                // mode; the device's own account returns it to 0. With no MB_ScreenPath,
                // IDComptePub keeps its previous value.
                int compte = LorveRia.UseFullItems.ExtractCompteFromPath(screenpath);
                if (compte != AppContextParams.IDCompte)
                {
                    AppContextParams.IDComptePub = compte;
                }
                else
                {
                    AppContextParams.IDComptePub = 0;
                }
            }
            // Convert.ToInt32 throws on non-numeric text; the exception reaches CheckNewScreen's
            // catch and that poll ends there.
            int pubduration = (nvc["DEx_ScreenDuration"] != null) ? Convert.ToInt32(nvc["DEx_ScreenDuration"]) : 0; //durée d'annonce indiquée serveur
            ContentToDisplay retour = content;
            // && binds tighter than ||, so this reads: entered pub mode (was 0, now above 0) or
            // left it (was above 0, now 0).
            if (AppContextParams.IDComptePub > 0 && oldIDCompte == 0 || ((AppContextParams.IDComptePub == 0) && (oldIDCompte > 0)))
            {
                // -5 when entering pub mode, -4 when leaving; GetCurrentScreenToDisplayFromHandler
                // sends the value as TimerCheck.
                int type_transition = (AppContextParams.IDComptePub > 0 && oldIDCompte == 0) ? -5 : -4;
                //screenpath devrait nous indiquer le compte public en cours de diffusion.
                retour = await GetCurrentScreenToDisplayFromHandler(type_transition, null);
                if (retour != null)
                {
                    // Negating the code gives the seconds until the next poll. Example: entering
                    // pub mode gives pubduration 5, so the timer becomes 5 s.
                    pubduration = -type_transition;
                }
            }
            // Example: DEx_ScreenDuration "20" with no switch gives a 20 s interval; a missing
            // value gives 60 s.
            TimeSpan timerCheck = TimeSpan.FromSeconds(pubduration == 0 ? 60 : pubduration);
            if (DtCheckNextScreen.Interval != timerCheck)
            {
                DtCheckNextScreen.Interval = timerCheck;
            }
            return retour;
        }

        /// <summary>
        /// Forces a full screen refresh: it hops onto the UI thread if needed, skips calls within 2
        /// s of the last refresh unless a language is forced, and clears the current screen so the
        /// next fetched screen always counts as changed.
        /// </summary>
        public async Task ReloadScreen()
        {
            // The method calls itself again on the UI thread and returns once that run has
            // finished.
            if (!Dispatcher.UIThread.CheckAccess())
            {
                await Dispatcher.UIThread.InvokeAsync(ReloadScreen);
                return;
            }

            PlayerErrorHelper.WriteLogInfo($"MainView.ReloadScreen >>> LastCheckRefreshedScreen={LastCheckRefreshedScreen:HH:mm:ss} ForcedLng='{AppContextParams.ForcedLng}'");
            // Debounce. Example: a call 1.5 s after LastCheckRefreshedScreen with ForcedLng empty
            // returns at once; with ForcedLng set it goes ahead.
            if (LastCheckRefreshedScreen.AddSeconds(2) > DateTime.UtcNow && string.IsNullOrEmpty(AppContextParams.ForcedLng))
            {
                PlayerErrorHelper.WriteLogInfo("MainView.ReloadScreen débouncé (< 2s)");
                return;
            }
            // Through the setter, but a null value leaves screen.json untouched; the cache still
            // holds the last screen with content.
            StrCurrentScreen = null;
            try
            {
                await CheckNextScreenAvailable();
                PlayerErrorHelper.WriteLogInfo("MainView.ReloadScreen <<<");
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("MainView ReloadScreen: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Clears the current screen and runs a transition, so BuildNewScreen loads a null page and
        /// both backdrops are shown.
        /// </summary>
        public async Task SetNocontent()
        {
            StrCurrentScreen = null; // flag explicite "no content"
            await AnimateChangeScreen();
        }
        /// <summary>
        /// Build the new screen by loading the current content into the BelvaLor
        /// </summary>
        /// <returns></returns>
        private async Task BuildNewScreen()
        {
            // Loads into whatever the getter returns; during AnimateChangeScreenCore the presenter
            // is empty, so that is the backing field instance.
            await BelvaLorCurrentScreen.LoadPage(StrCurrentScreen);
        }

        // Rattrapage : si aucun cycle de vérification n'a eu lieu depuis plus d'un intervalle
        // du timer, on en déclenche un sur le thread UI.
        private void TryCatchUpStarvedCheck()
        {
            // Everything, including arming the catch-up, sits inside the try; a failure is
            // reported and nothing is rethrown.
            try
            {
                // The getter builds the timer when missing, so the null check only guards an
                // explicit null assignment.
                DispatcherTimer? t = DtCheckNextScreen;
                if (t == null) return;
                // Example: interval 60 s and the last cycle 95 s ago triggers a catch-up; 40 s ago
                // does nothing.
                var sinceUtc = DateTime.UtcNow - _lastCheckNewScreenUtc;  // dernier cycle effectif
                if (sinceUtc < t.Interval)
                {
                    // Le prochain tick passe normalement : pas d'action.
                    return;
                }
                // Only one extra cycle is queued per call, however many intervals were missed.
                PlayerErrorHelper.WriteLogInfo(
                    $"[A-AVA-169] veille affamée par les reconstructions ({sinceUtc.TotalSeconds:F0} s sans passage pour un intervalle de {t.Interval.TotalSeconds:F0} s) — rattrapage d'UN cycle (watchdog mémoire + poll + refresh forcé).");
                // Background priority puts the catch-up after pending input and rendering, so it
                // does not hold up the fade-in that follows.
                Dispatcher.UIThread.Post(async () =>
                {
                    // Checked again when the post runs: a detach or a new transition may have
                    // stopped the timer, and then no cycle runs.
                    if (_dtCheckNextScreen == null || !_dtCheckNextScreen.IsEnabled)
                    {
                        PlayerErrorHelper.WriteLogInfo("[A-AVA-169] rattrapage ABANDONNÉ : veille désarmée entre-temps (vue détachée ou nouvelle transition).");
                        return;
                    }
                    try
                    {
                        await CheckNewScreen();
                    }
                    catch (Exception ex)
                    {
                        PlayerErrorHelper.SendError("TryCatchUpStarvedCheck", ex);
                    }
                }, DispatcherPriority.Background);
            }
            catch (Exception exCatchUp)
            {
                PlayerErrorHelper.SendError("TryCatchUpStarvedCheck (armement)", exCatchUp);
            }
        }

        /// <summary>
        /// Display the pre-loaded next screen
        /// </summary>
        private async Task AnimateChangeScreen()
        {
            // Wraps AnimateChangeScreenCore in the transition lock and the in-progress flag.
            // Whatever the core does, the flag is cleared and the lock released afterwards. After
            // a failure transCanvas is made fully visible again and polling restarts.
            PlayerErrorHelper.WriteLogInfo($"[POLL-DIAG] AnimateChangeScreen WaitAsync (lockLibre={_animateChangeScreenLock.CurrentCount})");
            // Waits for the one slot; a transition requested during another starts only after the
            // earlier one ends.
            await _animateChangeScreenLock.WaitAsync().ConfigureAwait(true);
            PlayerErrorHelper.WriteLogInfo("[POLL-DIAG] AnimateChangeScreen lock ACQUIS");
            // Set only once the lock is held, so the flag never marks a transition that is merely
            // waiting.
            _transitionInProgress = true;
            try
            {
                await AnimateChangeScreenCore().ConfigureAwait(true);
            }
            catch (Exception exAnim)
            {
                // Cancellation still restores visibility and polling but is not reported as an
                // error.
                if (!(exAnim is OperationCanceledException))
                    PlayerErrorHelper.SendError("MainView.AnimateChangeScreen ERROR — restore visibility", exAnim);
                // Restaure la visibilité après une exception en cours de transition.
                try { transCanvas.Opacity = 1; } catch { /* best effort */ }
                // Relance le polling, sinon l'écran resterait figé.
                try
                {
                    // Phase 2 stops the timer; if the core fails before restarting it, this is the
                    // only place it starts again.
                    if (DtCheckNextScreen != null && !DtCheckNextScreen.IsEnabled)
                    {
                        DtCheckNextScreen.Start();
                        PlayerErrorHelper.WriteLogInfo("[POLL-DIAG] DtCheckNextScreen.Start (site=catch AnimateChangeScreen)");
                    }
                }
                catch { /* best effort */ }
            }
            finally
            {
                // Cleared before the release, so a waiting transition finds the flag false until
                // it sets it itself.
                _transitionInProgress = false;
                _animateChangeScreenLock.Release();
                PlayerErrorHelper.WriteLogInfo("[POLL-DIAG] AnimateChangeScreen lock RELÂCHÉ");
            }
        }

        /// <summary>
        /// Runs one screen change in four steps: fade transCanvas out, stop polling and rebuild the
        /// screen into the presenter, restart polling, fade back in, then clear IsFirstLoad and
        /// start polling again if needed. Durations come from a snapshot taken at entry: forced
        /// language uses ForcedLNGAnimationDuration both ways, first load a 0 ms fade-out and 400
        /// ms fade-in, otherwise half the default duration out and the full default in.
        /// </summary>
        private async Task AnimateChangeScreenCore()
        {
            PlayerErrorHelper.WriteLogInfo("MainView.AnimateChangeScreen >>> Phase 1 fade-out");
            // Cancels the shared application token before anything else; CheckNextScreenAvailable
            // starts the screenshot manager only after the transition has completed.
            WPFCommon.ApplicationCancelTokenSource?.Cancel();

            // Snapshot en tête : ForcedLng est remis à zéro plus bas.
            bool isForcedLng = !string.IsNullOrEmpty(AppContextParams.ForcedLng);
            // Snapshot as well, because IsFirstLoad is cleared after the fade-in.
            bool isFirstLoad = IsFirstLoad;
            TimeSpan fadeOutDur = isForcedLng ? WPFCommon.ForcedLNGAnimationDuration : (isFirstLoad ? TimeSpan.Zero : WPFCommon.DefaultAnimationDuration / 2);
            TimeSpan fadeInDur = isForcedLng ? WPFCommon.ForcedLNGAnimationDuration : (isFirstLoad ? TimeSpan.FromMilliseconds(400) : WPFCommon.DefaultAnimationDuration);

            PlayerErrorHelper.WriteLogInfo($"[ORCH] startfadeoutanimation >>> {DateTime.Now:HH:mm:ss.fff} (dur={fadeOutDur.TotalMilliseconds:F0}ms)");
            // With a zero duration on first load this sets opacity 0 at once and returns.
            await AnimateOpacityAsync(transCanvas, 1d, 0d, fadeOutDur);
            PlayerErrorHelper.WriteLogInfo($"[ORCH] endfadeoutanimation <<< {DateTime.Now:HH:mm:ss.fff}");

            PlayerErrorHelper.WriteLogInfo("MainView.AnimateChangeScreen Phase 2 build new screen");
            PlayerErrorHelper.WriteLogInfo("[POLL-DIAG] DtCheckNextScreen.Stop (site=AnimPhase2) — si un hang suit AVANT le restart Phase2/Phase4, le poll reste mort [hyp B]");
            // Stopped so no poll tick starts a new check while the old screen is torn down and the
            // new one built.
            DtCheckNextScreen.Stop();
            // The presenter drops its reference before Dispose. While the presenter still holds
            // BelvaLor, BelvaLorCurrentScreen returns that instance rather than the backing
            // field.
            contentPresenter.Content = null;
            // Dispose l'ancien contenu avant de construire le nouveau (invisible à opacité 0).
            BelvaLorCurrentScreen.Dispose();
            // The instance disposed just above is the one BuildNewScreen now loads into, since the
            // presenter is still empty.
            PlayerErrorHelper.WriteLogInfo($"[ORCH] startbuildscreen >>> {DateTime.Now:HH:mm:ss.fff}");
            // Runs while transCanvas is at opacity 0, so the partly built screen is not seen.
            await BuildNewScreen();
            PlayerErrorHelper.WriteLogInfo($"[ORCH] endbuildscreen <<< {DateTime.Now:HH:mm:ss.fff}");

            PlayerErrorHelper.WriteLogInfo("MainView.AnimateChangeScreen Phase 2 BuildNewScreen done, attaching BelvaLor");

            // The presenter takes the host or laid-out size read at this moment.
            contentPresenter.Width = EffectiveWidth; // w;
            contentPresenter.Height = EffectiveHeight; // h;
            // From here on the getter returns the presenter's instance.
            contentPresenter.Content = BelvaLorCurrentScreen;
            BelvaLorCurrentScreen.Opacity = 1;
            // Backdrops are shown only when there is no current screen, as after SetNocontent.
            SyleTia.Classes.Helper.WindowHelper.SetMainWindowBackdropVisible(StrCurrentScreen == null);
            SyleTia.Classes.Helper.WindowHelper.SetMainViewBackdropVisible(StrCurrentScreen == null);

            // Called after every build, including the empty ones.
            VoiceCacheMaintenance.RunAfterScreenBuilt();

            // Relance du polling dès la fin de la Phase 2, sans attendre le fondu d'entrée.
            if (DtCheckNextScreen != null && !DtCheckNextScreen.IsEnabled)
            {
                // Restarted before the fade-in so a long fade does not delay the next poll.
                DtCheckNextScreen.Start();
                PlayerErrorHelper.WriteLogInfo($"[Heartbeat] DtCheckNextScreen relancé en fin de Phase 2 (découplé du fondu Phase 3)");
                // If building took longer than the poll interval, one cycle is queued at once
                // instead of waiting a full interval.
                TryCatchUpStarvedCheck();
            }

            // Cleared after the build that used it, so the next transition goes back to normal
            // durations unless a language is forced again.
            if (isForcedLng) AppContextParams.ForcedLng = string.Empty;
            PlayerErrorHelper.WriteLogInfo("MainView.AnimateChangeScreen Phase 3 fade-in");
            PlayerErrorHelper.WriteLogInfo($"[ORCH] startfadeinanimation >>> {DateTime.Now:HH:mm:ss.fff} (dur={fadeInDur.TotalMilliseconds:F0}ms)");
            // On first load this takes 400 ms; otherwise the full default duration.
            await AnimateOpacityAsync(transCanvas, 0d, 1d, fadeInDur);
            PlayerErrorHelper.WriteLogInfo($"[ORCH] endfadeinanimation <<< {DateTime.Now:HH:mm:ss.fff}");

            // Only a completed fade-in clears the flag; on an exception it stays true and the next
            // transition is again a first load.
            IsFirstLoad = false;

            // Usually already running since the end of Phase 2; this start covers the case where
            // the timer was stopped again during the fade.
            if (DtCheckNextScreen != null && !DtCheckNextScreen.IsEnabled)
            {
                DtCheckNextScreen.Start();
                PlayerErrorHelper.WriteLogInfo("[POLL-DIAG] DtCheckNextScreen.Start (site=Phase4)");
            }
            PlayerErrorHelper.WriteLogInfo($"[ROT-DIAG] MainView #{_instanceId} AnimateChangeScreen <<< Phase 4 done (layout bâti sur cette instance)");
        }

        /// <summary>Anime l'opacité d'un contrôle via le Compositor ; sans visuel de composition,
        /// attend simplement la durée puis pose la valeur finale.</summary>
        private static async Task AnimateOpacityAsync(Control target, double from, double to, TimeSpan duration)
        {
            // Without a target nothing is set or awaited.
            if (target == null)
            {
                return;
            }
            // A zero or negative duration sets the final value at once with no animation or wait.
            if (duration.Ticks <= 0)
            {
                target.Opacity = to;
                return;
            }
            // The control property starts at the initial value, so layout and hit-testing match
            // the animation's first frame.
            target.Opacity = from;

            // Null when the control has no composition visual yet, for instance before it is
            // attached.
            Avalonia.Rendering.Composition.CompositionVisual? visual = ElementComposition.GetElementVisual(target);
            PlayerErrorHelper.WriteLogInfo($"[ANIM] AnimateOpacityAsync '{target.Name}' {from:F2}→{to:F2} {duration.TotalMilliseconds:F0}ms (composition={visual != null})");
            // Fallback: the value jumps to the target after the same delay, keeping the caller's
            // timing.
            if (visual == null)
            {
                await System.Threading.Tasks.Task.Delay(duration).ConfigureAwait(true);
                target.Opacity = to;
                return;
            }

            // Linear easing at both keyframes gives a constant rate from the start value to the
            // end value.
            var easing = new Avalonia.Animation.Easings.LinearEasing();
            var anim = visual.Compositor.CreateScalarKeyFrameAnimation();
            anim.InsertKeyFrame(0f, (float)from, easing);
            anim.InsertKeyFrame(1f, (float)to, easing);
            anim.Duration = duration;
            // The animation runs on the compositor, so the UI thread is free during the await
            // below.
            visual.StartAnimation("Opacity", anim);

            // Marge de 20 ms pour laisser l'animation atteindre sa valeur finale.
            await System.Threading.Tasks.Task.Delay(duration + TimeSpan.FromMilliseconds(20)).ConfigureAwait(true);

            // Pose la valeur finale côté UI et retire l'animation Compositor.
            target.Opacity = to;
            // Stopped only after the UI value is set, so the compositor drops its animated value
            // and the visual keeps the UI property's value.
            visual.StopAnimation("Opacity");
        }

        // Abonnement au retour au premier plan, ré-armé à chaque AttachedToVisualTree.
        private Avalonia.Controls.ApplicationLifetimes.IActivatableLifetime? _activatableLifetime;

        /// <summary>
        /// Subscribes once to the platform's activation event; if the feature is not available, the
        /// field stays null and the next attach tries again.
        /// </summary>
        private void SubscribeAppActivation()
        {
            // Already subscribed: a repeated attach adds no second handler.
            if (_activatableLifetime != null) return;
            try
            {
                // TryGetFeature returns null when the platform does not support activation; that
                // case is only logged.
                _activatableLifetime = Avalonia.Application.Current?.TryGetFeature<
                    Avalonia.Controls.ApplicationLifetimes.IActivatableLifetime>();
                if (_activatableLifetime != null)
                    _activatableLifetime.Activated += OnAppActivated;
                PlayerErrorHelper.WriteLogInfo("[A-AVA-284] abonnement au retour au premier plan : "
                    + (_activatableLifetime != null ? "actif" : "non offert par la plateforme"));
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.WriteLogError("[A-AVA-284] abonnement au retour au premier plan impossible", ex);
            }
        }

        /// <summary>
        /// Removes the handler and clears the field so the next attach can subscribe again.
        /// </summary>
        private void UnsubscribeAppActivation()
        {
            if (_activatableLifetime == null) return;
            _activatableLifetime.Activated -= OnAppActivated;
            _activatableLifetime = null;
        }

        /// <summary>
        /// May be raised off the UI thread; the work is posted there and its task discarded, since
        /// the method catches its own exceptions.
        /// </summary>
        private void OnAppActivated(object? sender,
            Avalonia.Controls.ApplicationLifetimes.ActivatedEventArgs e)
        {
            // e.Kind is kept in the log reason to tell activation causes apart.
            Dispatcher.UIThread.Post(() => _ = ReassertTransitionOpacityAsync($"Activated({e.Kind})"));
        }

        /// <summary>
        /// Au retour au premier plan, repose l'opacité de transCanvas (sauf si une transition
        /// est en cours ou démarre pendant l'attente).
        /// </summary>
        private async Task ReassertTransitionOpacityAsync(string reason)
        {
            // Restores transCanvas to full opacity when the app comes back, unless a transition
            // owns the opacity at the start or by the end of the wait. Any compositor opacity
            // animation is stopped, then 0.999 is set, then 1.0 after 250 ms; the intermediate
            // value makes the final write a real change even if the property already read 1.
            try
            {
                // A running transition will set the final opacity itself; writing here would
                // interfere with its fade.
                if (_transitionInProgress || transCanvas == null)
                {
                    PlayerErrorHelper.WriteLogInfo("[A-AVA-284] reprise (" + reason + ") : transition en cours, opacité laissée à la transition");
                    return;
                }
                double before = transCanvas.Opacity;
                // Stops a leftover compositor animation that would otherwise keep its own opacity
                // value for the visual.
                ElementComposition.GetElementVisual(transCanvas)?.StopAnimation("Opacity");
                // Any value other than the current one would do; 0.999 is practically
                // indistinguishable from 1.
                transCanvas.Opacity = 0.999;
                await Task.Delay(OpacityReassertStep).ConfigureAwait(true);
                // A transition may have taken the lock during the 250 ms wait; it then owns the
                // opacity.
                if (_transitionInProgress)
                {
                    PlayerErrorHelper.WriteLogInfo($"[A-AVA-284] reprise ({reason}) : transition démarrée pendant l'attente, opacité laissée à la transition (propriété avant={before:F2})");
                    return;
                }
                // From 0.999 to 1.0, so the property always changes and the new value is applied.
                transCanvas.Opacity = 1.0;
                PlayerErrorHelper.WriteLogInfo($"[A-AVA-284] reprise ({reason}) : opacité de transCanvas reposée à 1 (propriété avant={before:F2})");
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.WriteLogError("[A-AVA-284] repositionnement de l'opacité de transCanvas", ex);
            }
        }

        /// <summary>
        /// True when there is no current screen or either Properties or Content differs by ordinal
        /// string equality; identical text in both counts as unchanged.
        /// </summary>
        private bool ContentToDisplayHadChanged(ContentToDisplay newContent, ContentToDisplay curentContent)
        {
            // A null current screen always means changed, which ReloadScreen and OnLoaded rely on
            // to force a rebuild.
            if (curentContent == null)
            {
                return true;
            }
            // Properties is compared first; both are compared case-sensitively.
            if (!newContent.Properties.Equals(curentContent.Properties) || !newContent.Content.Equals(curentContent.Content))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Installs UI thread diagnostics once per instance: a 100 ms heartbeat timer when UiDiag
        /// is enabled, and focus tracing handlers that log only while UiDiag is enabled.
        /// </summary>
        private void StartUiDiagnostics()
        {
            // Guard set before any work, so a second Loaded adds no second heartbeat or focus
            // handlers.
            if (_uiDiagStarted) return;
            _uiDiagStarted = true;

            // Read once at the first Loaded: enabling UiDiag later does not start the heartbeat.
            if (SyleTia.Classes.Diagnostics.UiDiag.Enabled)
            {
                var sw = System.Diagnostics.Stopwatch.StartNew();
                long lastMs = sw.ElapsedMilliseconds;
                // Normal priority ticks are delayed whenever the UI thread is busy, and that delay
                // is what the handler measures.
                var hb = new DispatcherTimer(DispatcherPriority.Normal) { Interval = TimeSpan.FromMilliseconds(100) };
                hb.Tick += (_, __) =>
                {
                    long now = sw.ElapsedMilliseconds;
                    long delta = now - lastMs;
                    lastMs = now;
                    // Gaps over 350 ms are logged as stalls, minus the normal 100 ms interval.
                    // Example: a 600 ms gap logs about 500 ms blocked.
                    if (delta > 350)
                        SyleTia.Classes.Diagnostics.UiDiag.Log($"[UISTALL] thread UI bloqué ~{delta - 100} ms (à t={now} ms)");
                };
                hb.Start();
            }

            // handledEventsToo catches focus changes that other handlers have already marked
            // handled.
            AddHandler(InputElement.GotFocusEvent, (_, e) => { if (SyleTia.Classes.Diagnostics.UiDiag.Enabled) SyleTia.Classes.Diagnostics.UiDiag.Log($"[FOCUSTRACE] GotFocus  src={e.Source?.GetType().Name} name={(e.Source as Control)?.Name}"); }, RoutingStrategies.Bubble, handledEventsToo: true);
            AddHandler(InputElement.LostFocusEvent, (_, e) => { if (SyleTia.Classes.Diagnostics.UiDiag.Enabled) SyleTia.Classes.Diagnostics.UiDiag.Log($"[FOCUSTRACE] LostFocus src={e.Source?.GetType().Name} name={(e.Source as Control)?.Name}"); }, RoutingStrategies.Bubble, handledEventsToo: true);
        }

        /// <summary>
        /// Derives the global scale coefficients from the window size divided by the original
        /// screen size, and gives the current screen's scroll viewer the window size.
        /// </summary>
        public void SetSizeProperties()
        {
            // Every ContentScaler read after this builds a new transform if either coefficient
            // changed.
            AppContextParams.WidthCoeff = (AppContextParams.Window_Screen_width / AppContextParams.OriginalScreenWidth);
            AppContextParams.HeightCoeff = (AppContextParams.Window_Screen_height / AppContextParams.OriginalScreenHeight);
            // The getter falls back to the backing field, which starts non-null, so this null
            // check only matters after a null assignment.
            if (BelvaLorCurrentScreen != null)
            {
                BelvaLorCurrentScreen.SVContent.Width = AppContextParams.Window_Screen_width;
                BelvaLorCurrentScreen.SVContent.Height = AppContextParams.Window_Screen_height;
            }
        }

        /// <summary>
        /// Same steps as SetLayoutTransformMainCanvas; used after a resize. Nothing is done until
        /// the current screen has a MainCanvas.
        /// </summary>
        public void SetLayoutTransformMainCanvasAfterResize()
        {
            if (BelvaLorCurrentScreen != null && BelvaLorCurrentScreen.MainCanvas != null)
            {
                SetSizeProperties();
                // Clearing the cache makes ApplyCanvasTransform read a transform built from the
                // new coefficients.
                ContentScaler = null;
                ApplyCanvasTransform();
            }
        }

        /// <summary>
        /// Recomputes the coefficients and reapplies the canvas layout and transform when the
        /// current screen has a MainCanvas.
        /// </summary>
        public void SetLayoutTransformMainCanvas()
        {
            if (BelvaLorCurrentScreen != null && BelvaLorCurrentScreen.MainCanvas != null)
            {
                SetSizeProperties();
                ContentScaler = null;
                ApplyCanvasTransform();
            }
        }

        /// <summary>
        /// Lays the canvas out for the current coefficients: scaled, it keeps the original design
        /// size anchored top-left and the transform shrinks or grows it to fit; unscaled, it
        /// stretches to fill the viewer. Scroll bars are disabled either way.
        /// </summary>
        private void ApplyCanvasTransform()
        {
            Canvas canvas = BelvaLorCurrentScreen.MainCanvas;
            ScrollViewer sv = BelvaLorCurrentScreen.SVContent;
            // Coefficients within 0.001 of 1 count as unscaled; for example 1.0005 stretches the
            // canvas instead of transforming it.
            if (Math.Abs(AppContextParams.WidthCoeff - 1.0) > 0.001 || Math.Abs(AppContextParams.HeightCoeff - 1.0) > 0.001)
            {
                // Downscale: Canvas at original size, ScaleTransform down
                canvas.Width = AppContextParams.OriginalScreenWidth;
                // The original design size stays fixed, so positions inside the canvas stay in
                // design coordinates and only the transform changes with the window.
                canvas.Height = AppContextParams.OriginalScreenHeight;
                canvas.HorizontalAlignment = Avalonia.Layout.HorizontalAlignment.Left;
                canvas.VerticalAlignment = Avalonia.Layout.VerticalAlignment.Top;
                sv.HorizontalScrollBarVisibility = Avalonia.Controls.Primitives.ScrollBarVisibility.Disabled;
                sv.VerticalScrollBarVisibility = Avalonia.Controls.Primitives.ScrollBarVisibility.Disabled;
            }
            else
            {
                // No downscale: content fills window (no scroll needed)
                canvas.Width = double.NaN;
                canvas.Height = double.NaN;
                canvas.HorizontalAlignment = Avalonia.Layout.HorizontalAlignment.Stretch;
                canvas.VerticalAlignment = Avalonia.Layout.VerticalAlignment.Stretch;
                sv.HorizontalScrollBarVisibility = Avalonia.Controls.Primitives.ScrollBarVisibility.Disabled;
                sv.VerticalScrollBarVisibility = Avalonia.Controls.Primitives.ScrollBarVisibility.Disabled;
            }
            // A top-left origin keeps the scaled canvas anchored to the viewer's corner instead of
            // shrinking toward the centre.
            canvas.RenderTransform = ContentScaler;
            canvas.RenderTransformOrigin = Avalonia.RelativePoint.TopLeft;
        }

        /// <summary>
        /// A scaling change queues the same coalesced resize handling as a size change, without the
        /// size checks of HandleHostSizeChanged.
        /// </summary>
        private void TopLevel_ScalingChanged(object? sender, EventArgs e) // Deals with the limitation of the resizing information
        {
            // Only the first event of a burst queues the handler; the flag stays set until it
            // runs.
            if (!WindowSizeChangeRequested)
            {
                WindowSizeChangeRequested = true;
                Avalonia.Threading.Dispatcher.UIThread.InvokeAsync(WindowSizeChangedEnded, Avalonia.Threading.DispatcherPriority.ApplicationIdle);
            }
        }

        #region Window Size Changed
        /// <summary>
        /// Runs at idle after a burst of resize or scaling events. An adapted screen is rebuilt
        /// entirely through AnimateChangeScreen; any other screen only gets its scale and canvas
        /// layout recomputed.
        /// </summary>
        private void WindowSizeChangedEnded()
        {
            // Cleared first, so events arriving during the work below can queue another run.
            WindowSizeChangeRequested = false;
            // Écran adapté : un resize reconstruit l'écran courant pour le ré-adapter
            // (jamais de rebuild à vide).
            if (BelvaLorCurrentScreen != null && BelvaLorCurrentScreen.LastBuildWasAdapted
                && StrCurrentScreen != null)
            {
                // The transition task is discarded; it handles its own errors and waits for the
                // lock like any other transition.
                PlayerErrorHelper.WriteLogInfo("[LAYOUT-ADAPT] resize fenêtre sur écran adapté → rebuild (re-adaptation au nouveau profil)");
                _ = AnimateChangeScreen();
                return;
            }
            // Does nothing while the current screen has no MainCanvas.
            SetLayoutTransformMainCanvasAfterResize();
        }

        // Journalise le contenu complet de l'écran seulement quand (Content, Properties) change.
        private static int _lastFullContentHash = 0;
        /// <summary>
        /// Logs the full screen text only when the (content, properties) pair differs from the last
        /// one logged. The last hash is static, so the check covers every instance. String hashes
        /// vary from one process run to the next, so the check holds only within the current
        /// process.
        /// </summary>
        private static void LogFullScreenContentIfChanged(string content, string properties)
        {
            try
            {
                // Empty content is neither logged nor remembered, so the next real content is
                // still compared with the last logged one.
                if (string.IsNullOrEmpty(content)) return;
                // Properties may be null; HashCode.Combine accepts null values.
                int h = HashCode.Combine(content, properties);
                if (h == _lastFullContentHash) return;
                _lastFullContentHash = h;
                PlayerErrorHelper.WriteLogInfo("[SCREEN-FULL] BEGIN (Content.Length=" + content.Length + ")\n" + content + "\n[SCREEN-FULL] PROPERTIES: " + (properties ?? "(null)") + "\n[SCREEN-FULL] END");
            }
            catch { /* best effort */ }
        }

        /// <summary>
        /// Fetches the screen selected by the given tags and, when it is new and not an error, sets
        /// the forced language from its LNG property and shows it. The screen's LNG, trimmed and
        /// upper-cased, becomes ForcedLng; without LNG, ForcedLng is set to the device language.
        /// When that language is non-empty, the transition uses the forced-language durations and
        /// clears ForcedLng afterwards.
        /// </summary>
        public async Task LaunchNewScreenByTags(Dictionary<string, string> tab)
        {
            // Passing the tags makes GetCurrentScreenToDisplayFromHandler take the data-aknav
            // branch and set the poll interval from it.
            ContentToDisplay newScreen = await GetCurrentScreenToDisplayFromHandler(0, tab).ConfigureAwait(true);
            // A reply ending with the error marker is never shown; an unchanged or empty one is
            // ignored too.
            if (newScreen != null
                && ContentToDisplayHadChanged(newScreen, StrCurrentScreen)
                && !string.IsNullOrEmpty(newScreen.Content)
                && !newScreen.Content.EndsWith("||ERRKO"))
            {
                NameValueCollection nvc = ExtensionString.ParseQueryString(newScreen.Properties);
                if (nvc["LNG"] != null)
                {
                    AppContextParams.ForcedLng = nvc["LNG"].Trim().ToUpper(); // forces the language of the device by language of the screen
                }
                else
                {
                    // Resets to the device language instead of clearing, so a language is always
                    // forced for the next transition.
                    AppContextParams.ForcedLng = AppContextParams.Lng; // resets the language
                }
                // Updated before the transition, so a ReloadScreen in the next 2 s is debounced.
                LastCheckRefreshedScreen = DateTime.UtcNow;
                StrCurrentScreen = newScreen;
                // The monitor is switched on before the fade, so the new screen is not faded in on
                // a dark display.
                await new MonitorPower().TurnOnMonitorAsync(); // Turn on the monitor In case it was OFF
                await AnimateChangeScreen().ConfigureAwait(true);
            }
        }
        #endregion

        /// <summary>
        /// Shows a centred waiting message with a spinner over a translucent white panel a third of
        /// the view's width, or hides all of them when the message is empty or whitespace. Calls
        /// from other threads are posted to the UI thread and return at once.
        /// </summary>
        public void DisplayWaitingMessage(string message)
        {
            // Les contrôles UI ne sont touchés que depuis le thread UI.
            if (!Avalonia.Threading.Dispatcher.UIThread.CheckAccess())
            {
                Avalonia.Threading.Dispatcher.UIThread.Post(() => DisplayWaitingMessage(message));
                return;
            }
            // Empty or whitespace hides the panel; CheckNextScreenAvailable uses this at the start
            // of each check to clear an earlier message.
            if (string.IsNullOrWhiteSpace(message))
            {
                SyleTia.Classes.Helper.PlayerErrorHelper.WriteLogInfo($"[MASK] HIDE loaderMain (DisplayWaitingMessage vide) @ {DateTime.Now:HH:mm:ss.fff}");
                loaderMain.Background = new SolidColorBrush(SyleTia.Classes.Extensions.ColorsExtension.ToMediaColor(System.Drawing.Color.Transparent));
                loaderMain.IsVisible = false;
                mainpgSpinner.IsSpinning = false;
                messageWindow.Text = "";
                mainpgSpinner.IsVisible = false;
            }
            else
            {
                SyleTia.Classes.Helper.PlayerErrorHelper.WriteLogInfo($"[MASK] SHOW loaderMain msg='{message}' @ {DateTime.Now:HH:mm:ss.fff}");
                // 60% white over the screen, so the message stays readable while the content
                // underneath remains faintly visible.
                loaderMain.Background = new SolidColorBrush(SyleTia.Classes.Extensions.ColorsExtension.ToMediaColor(System.Drawing.Color.White))
                {
                    Opacity = 0.6
                };
                loaderMain.Width = EffectiveWidth / 3;
                mainpgSpinner.IsSpinning = true;
                mainpgSpinner.IsVisible = true;
                loaderMain.IsVisible = true;
                messageWindow.Text = message;
            }
        }
        /// <summary>
        /// One poll cycle. It fetches the screen and acts on the first matching command token in
        /// its Properties, in this order: restart Windows, restart the app, monitor off, no
        /// content. With no command it applies pub mode and the not-found marker, and shows the
        /// screen if it changed. The screenshot manager runs after every path that gets past the
        /// commands.
        /// </summary>
        private async Task CheckNextScreenAvailable()
        {
            PlayerErrorHelper.WriteLogInfo("MainView.CheckNextScreenAvailable >>>");
            DateTime now = DateTime.UtcNow;

            // An earlier waiting message is hidden before each check; the command branches show
            // their own again.
            DisplayWaitingMessage(string.Empty);
            PlayerErrorHelper.WriteLogInfo($"MainView.CheckNextScreenAvailable calling GetCurrentScreenToDisplayFromHandler — ServerRoot='{AppContextParams.ServerRoot}' DeviceIdentity='{AppContextParams.DeviceIdentity}'");
            // The fetch can still return null when the fallback finds nothing.
            ContentToDisplay uriAndLayout = await GetCurrentScreenToDisplayFromHandler(0).ConfigureAwait(true);
            PlayerErrorHelper.WriteLogInfo($"MainView.CheckNextScreenAvailable got response — Content length={uriAndLayout?.Content?.Length ?? -1} Properties length={uriAndLayout?.Properties?.Length ?? -1}");
            // The token checks below dereference Properties; an exception here ends the cycle and
            // is reported by CheckNewScreen.
            string properties = uriAndLayout.Properties;
            bool isWindows = RuntimeInformation.IsOSPlatform(OSPlatform.Windows);

            // Only after first load and when the last reboot was more than 1435 minutes ago (23 h
            // 55 min). Example: a reboot 20 hours earlier ignores the token.
            if (!IsFirstLoad && properties.Contains("[$RestartWindows$]", StringComparison.InvariantCultureIgnoreCase) && AppContextParams.LastWinRebootTime.AddMinutes(-5+24*60) < now)
            {
                // On Windows the screen is blanked before the reboot call and the cycle ends
                // without showing content.
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    await SetNocontent();
                    new UCPower().RestartWindows(); // Shuts down the Windows player to check if the problem is solved with Windows reboot
                    return;
                }
                // On Android the cycle ends only if a reboot was actually issued; otherwise
                // evaluation goes on to the other commands and the content.
                if (OperatingSystem.IsAndroid())
                {
                    // Sans privilège de reboot, on continue l'évaluation du contenu.
                    if (new SyleTia.Classes.Power.UCPower().TryRebootDevice())
                    {
                        return;
                    }
                    PlayerErrorHelper.WriteLogInfo("Cmd RestartWindows ignorée sur Android (ni Device Owner ni permission REBOOT) — autres commandes/contenu évalués");
                }
            }
            // The app restarts only when ShouldRestartApp agrees, given whether the restart token
            // is present.
            if (PlayerAppController.ShouldRestartApp(now, properties.Contains("[$RestartAppAKMBIZ$]", StringComparison.InvariantCultureIgnoreCase)))
            {
                // isKeepAliveOn is true when the token is absent; the restart call receives its
                // negation, which is true when the token is present.
                bool isKeepAliveOn = !properties.Contains("[$RestartAppAKMBIZ$]", StringComparison.InvariantCultureIgnoreCase);
                if (Avalonia.Application.Current is SyleTia.Classes.SingleInstanceApplication singleApp)
                    singleApp.RestartApp(!isKeepAliveOn);
                return;
            }
            // Turns the monitor off, clears the screen, and shows a message instead of content.
            if (properties.Contains("[$SetMonitorOFF$]", StringComparison.InvariantCultureIgnoreCase))
            {
                new MonitorPower().TurnOFFMonitor();
                await SetNocontent();
                DisplayWaitingMessage("Cmd MonitorOFF => No UI");
                // Counts as the first load having happened, so the Windows restart command is
                // honoured from the next cycle on.
                if (IsFirstLoad)
                {
                    IsFirstLoad = false;
                    LastCheckRefreshedScreen = now;
                }
                return;
            }

            // True only on Windows while MinTimeAfterBoot is still in the future.
            bool justRebooted = isWindows && WPFCommon.MinTimeAfterBoot > now;
            // Both conditions are always evaluated; either leads to the no-content screen with a
            // message.
            if (properties.Contains("[$SetNoContent$]", StringComparison.InvariantCultureIgnoreCase) | justRebooted)
            {
                PlayerErrorHelper.WriteLogInfo($"[POLL-DIAG] branche NoContent — isWindows={isWindows} justRebooted={justRebooted} hasNoContentToken={properties.Contains("[$SetNoContent$]", StringComparison.InvariantCultureIgnoreCase)}");
                await SetNocontent();
                string message = "Cmd NoContent";
                // After a recent reboot the message shows the reboot time in the configured
                // culture, not the command text.
                if (justRebooted)
                {
                    message = string.Format(SyleTia.Resources.Resources.WaitWindowsStarting, AppContextParams.LastWinRebootTime.ToLocalTime().ToString(AppContextParams.Ci), Environment.NewLine);
                }
                DisplayWaitingMessage(message);
                if (IsFirstLoad)
                {
                    IsFirstLoad = false;
                    LastCheckRefreshedScreen = now;
                }
                return;
            }

            // Properties parsed as query parameters feed pub mode, the interface name and the
            // screen path.
            NameValueCollection nvc = ExtensionString.ParseQueryString(uriAndLayout.Properties);
            // Can replace the reply with a fresh fetch when pub mode switches, and always resets
            // the poll interval.
            uriAndLayout = await SetPubMode(uriAndLayout, nvc);
            string interfacename = nvc["InterfaceName"] != null ? nvc["InterfaceName"] : "NoName";
            // Also stored globally as ScreenPath; an empty string when the reply names no screen
            // path.
            UIServerFilePath = nvc["MB_ScreenPath"] != null ? nvc["MB_ScreenPath"] : "";
            AppContextParams.ScreenPath = UIServerFilePath;
            // The not-found suffix is removed; empty remaining content shows pairing information,
            // otherwise an interface-not-found message. Both cases set the no-content icon, and
            // the stripped reply still goes through the change check below.
            if (uriAndLayout != null && uriAndLayout.Content.EndsWith("||NFDKO"))
            {
                // The change check below compares the content without the suffix.
                uriAndLayout.Content = uriAndLayout.Content.TrimEnd("||NFDKO");
                // Contenu vide : on affiche l'identité du device pour l'appairage.
                if (string.IsNullOrWhiteSpace(uriAndLayout.Content))
                {
                    // The device identity is shown for pairing; on the demo identity the formatted
                    // MAC address is shown instead.
                    string pairImmat = SyleTia.Classes.AppContextParams.DeviceIdentity;
                    if (SyleTia.Classes.AppContextParams.DeviceIdentity.Equals(WPFCommon.DemoImmat))
                    {
                        pairImmat = (SyleTia.Classes.Helper.PlayerAppHelper.GetMACAddress()).FormatMacAddress();
                    }
                    DisplayWaitingMessage(string.Format(SyleTia.Resources.Resources.CheckDeviceConfig, pairImmat));
                    // Dropping topmost lets other windows appear over the pairing message on
                    // desktop.
                    if (HostWindow != null && HostWindow.TopMostProperty) HostWindow.TopMostProperty = false;
                }
                else
                {
                    // Example: interface "Lobby" with path ".../Hall%20A.aspx" shows "Lobby / Hall
                    // A" once the file name is URL-decoded and ".aspx" is trimmed.
                    if (!string.IsNullOrWhiteSpace(UIServerFilePath))
                    {
                        string filename = Path.GetFileName(UIServerFilePath).StrUrlDecode().TrimEnd(".aspx"); // MB_ScreenPath : décodage URL et retrait de .aspx
                        if (!string.IsNullOrWhiteSpace(filename))
                        {
                            interfacename += " / " + filename;
                        }
                    }
                    DisplayWaitingMessage(string.Format(SyleTia.Resources.Resources.UInotFound, interfacename));
                }
                // DisplayHidePicto posts to the UI thread, so the icon updates after this method
                // yields.
                DisplayHidePicto(MainIconInfo.NOCONTENT);

            }

            // Null replies never count as changed, so a failed fetch with no cache leaves the
            // current screen in place.
            bool hadChanged = uriAndLayout != null && ContentToDisplayHadChanged(uriAndLayout, StrCurrentScreen);
            PlayerErrorHelper.WriteLogInfo($"MainView.CheckNextScreenAvailable ContentToDisplayHadChanged={hadChanged} (uriAndLayout {(uriAndLayout == null ? "null" : "non-null")})");
            // Only a change updates the refresh time, sets the screen (writing screen.json),
            // switches the monitor on and runs the transition.
            if (hadChanged)
            {
                LastCheckRefreshedScreen = now;
                StrCurrentScreen = uriAndLayout;

                await new MonitorPower().TurnOnMonitorAsync(); // Turn on the monitor In case it was OFF
                await AnimateChangeScreen().ConfigureAwait(true);
            }
            // After the new screen is built: building one cancels the token the capture waits on.
            ScreenShotHelper.AutoScreenShotManager();
            PlayerErrorHelper.WriteLogInfo("MainView.CheckNextScreenAvailable <<<");
        }

        public void SetDebugState()
        {
        }

        /// <summary>
        /// Entry point for OnLoaded, the poll tick and the catch-up. It records the cycle time,
        /// skips everything until the account and site ids are positive, checks memory, then runs a
        /// full ReloadScreen when 720 minutes have passed since the last refresh and an ordinary
        /// check otherwise.
        /// </summary>
        public async Task CheckNewScreen()
        {
            // Recorded before the guard, so skipped cycles also count for TryCatchUpStarvedCheck.
            _lastCheckNewScreenUtc = DateTime.UtcNow; // horodatage du dernier cycle, utilisé par TryCatchUpStarvedCheck
            // An unconfigured device makes no server calls until both ids are positive.
            if (AppContextParams.IDCompte <= 0 || AppContextParams.IDSite <= 0)
            {
                PlayerErrorHelper.WriteLogInfo($"[POLL-DIAG] CheckNewScreen SKIP (garde) — IDCompte={AppContextParams.IDCompte} IDSite={AppContextParams.IDSite}");
                return;
            }
            PlayerErrorHelper.WriteLogInfo("MainView CheckNewScreen>>>");
            // Check memory usage
            PlayerAppController.CheckMemoryUsage();
            // Errors from the reload or the check are reported here and never reach the async void
            // timer handlers.
            try
            {
                DateTime now = DateTime.UtcNow;
                // Every 12 hours (720 minutes) a reload forces the screen to be rebuilt even if
                // its content is unchanged; the first call after construction always takes this
                // path.
                if (now >= LastCheckRefreshedScreen.AddMinutes(720))
                {
                    await ReloadScreen().ConfigureAwait(true);
                }
                else
                {
                    await CheckNextScreenAvailable().ConfigureAwait(true);
                }
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("MainView CheckNewScreen: " + ex.Message, ex);
            }
        }

    }
}
