using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml.Styling;
using Avalonia.Media;
using Avalonia.Platform.Storage;
using Avalonia.Rendering;
using Avalonia.Threading;
using Avalonia.VisualTree;
using SyleTia.Classes;
using SyleTia.Classes.Extensions;
using SyleTia.Classes.Helper;
using SyleTia.Classes.Services;
using SyleTia.Classes.Platform;
using SyleTia.Classes.Platform.Device;
using LorsaRo.Extensions;

namespace SyleTia;

public partial class ConfigViewNext : UserControl, IMessageBoxHost
{
    Avalonia.Controls.ContentControl IMessageBoxHost.MessageBoxHost => MsgBoxHost;
    public event EventHandler? RequestClose;
    private DateTime _superAdminFirstTapUtc = DateTime.MinValue;

    // Scale resolved at construction, surfaced in the log.
    private string _uiScaleEffective = "Compact";

    // Screens the machine reports, in reading order — see InitStartupScreenChoices.
    private readonly List<ScreenDescriptor> _startupScreens = new();

    public ConfigViewNext()
    {
        InitializeComponent();
        ApplyUiScale();

        KeyDown += HandleKeyDownEvent;

        AddHandler(InputElement.GotFocusEvent, OnFieldGotFocus, RoutingStrategies.Bubble);
        tabPropConf.SelectionChanged += OnSectionSelectionChanged;
        Loaded += OnLoaded;
        DetachedFromVisualTree += OnDetached;

        // Remote-control secret: release the hidden SuperAdmin tab from anywhere in the view
        SuperAdminRevealRequested += OnSuperAdminRevealRequested;

        // VLC TAP pad long-press (5 s): close the config screen, same as the ⚙ toggle.
        RemoteCloseRequested += OnRemoteCloseRequested;

        // En mode VNC, la capture d'écran se fige dès la connexion du poste de contrôle
        // (clavier+souris exclus) : l'utilisateur ne voit plus le bouton de fermeture de
        // l'interface de configuration. Pendant la session de prise en main, la croix
        // de fermeture de la fenêtre est donc remplacée par le coin « ← » de la barre
        // VNC, qui ferme l'interface — le bloc de prise en main disparaît avec elle.
        SyleTia.Classes.Services.RustDeskServiceManager.LogWatcher.OnConnected
            += OnRustDeskConnectionChanged;
        SyleTia.Classes.Services.RustDeskServiceManager.LogWatcher.OnDisconnected
            += OnRustDeskConnectionChanged;
    }

    /// <summary>
    /// A navigation entry was selected: focus that section so the keys act inside it, and
    /// rewind the section's ScrollViewer to the top.
    /// </summary>
    private void OnSectionSelectionChanged(object? sender, SelectionChangedEventArgs e)
    {
        if (!ReferenceEquals(e.Source, tabPropConf)) return;
        var section = tabPropConf?.SelectedItem as TabItem;
        if (section == null || !section.IsVisible) return;
        // Posted at Loaded priority so the newly selected tab's content is realized before
        // focusing it and resetting its scrollers; doing it inline would find no ScrollViewer yet.
        Dispatcher.UIThread.Post(() =>
        {
            section.Focus();
            ScrollSectionToTop(section);
        }, DispatcherPriority.Loaded);
    }

    /// <summary>
    /// A section's contents are pinned to its top: any offset left behind would hide the head
    /// of the column.
    /// </summary>
    private static void ScrollSectionToTop(TabItem section)
    {
        // Every nested ScrollViewer of the section is reset, not just the outer one.
        foreach (var scroller in section.GetVisualDescendants().OfType<ScrollViewer>())
            scroller.Offset = default;
    }

    /// <summary>
    /// Applies the operator's chosen configuration-interface scale — <c>Compact</c>, <c>Comfort</c>
    /// or <c>Auto</c> — resolved against whether the machine is operated up close (a desktop host
    /// or a touchscreen).
    /// </summary>
    private void ApplyUiScale()
    {
        try
        {
            bool hote = Application.Current?.ApplicationLifetime
                        is IClassicDesktopStyleApplicationLifetime;
            bool tactile = DeviceInputCapabilities.HasTouchScreenOrFalse;

            // A desktop window or a touchscreen is operated up close.
            bool upClose = hote || tactile;

            string? reglage = SettingsHelper.AppSettings?.ConfigUiScale;

            _operatedUpClose = upClose;
            _uiScaleEffective = ConfigUiScalePolicy.Resolve(reglage, upClose);
            if (_uiScaleEffective == "Comfort")
            {
                Resources.MergedDictionaries.Add(new ResourceInclude((Uri?)null)
                {
                    Source = new Uri("avares://SyleTia/Resources/Skins/ConfigTokens.Comfort.axaml")
                });
            }
            PlayerErrorHelper.WriteLogInfo(
                $"ConfigViewNext : échelle « {ConfigUiScalePolicy.Describe(reglage, upClose)} »" +
                $" (réglage='{reglage ?? "(absent)"}', " +
                $"hôte={(hote ? "Desktop" : "mobile")}, tactile={tactile}, " +
                $"utilisé de près={upClose}).");
        }
        catch (Exception ex)
        {
            // Cosmetic override only — a missing dictionary must never block the dialog.
            PlayerErrorHelper.WriteLogError("ConfigViewNext.ApplyUiScale", ex);
        }
    }

    /// <summary>
    /// The window switches to its portrait layout as soon as it is taller than it is wide.
    /// The class is only touched on an actual change: <see cref="Visual.BoundsProperty"/> fires
    /// on every pixel of a resize.
    /// </summary>
    private void ApplyOrientationClass(Avalonia.Size taille)
    {
        // A zero-sized rectangle arrives before the first layout pass; treating it as landscape
        // would flip the class and back once real bounds arrive.
        if (taille.Width <= 0 || taille.Height <= 0) return;

        bool portrait = taille.Height > taille.Width;
        // Bounds fire on every pixel of a resize; returning when the class already matches keeps
        // the class set, the log and the nav width recomputation to real orientation flips.
        if (portrait == InputBox.Classes.Contains(PortraitClass)) return;

        if (portrait)
            InputBox.Classes.Add(PortraitClass);
        else
            InputBox.Classes.Remove(PortraitClass);

        PlayerErrorHelper.WriteLogInfo(
            $"ConfigViewNext : disposition « {(portrait ? PortraitClass : "paysage")} » " +
            $"({taille.Width:F0}×{taille.Height:F0} dip).");

        // The navigation entries' width depends on the new band.
        ApplyNavItemWidth(tabPropConf?.Bounds.Width ?? 0);
    }

    /// <summary>
    /// Sets the navigation bar entries' width in portrait so that exactly three of them fit the
    /// band — the band's width is only known at run time.
    /// </summary>
    private void ApplyNavItemWidth(double largeurBande)
    {
        if (tabPropConf == null || largeurBande <= 0) return;
        if (!InputBox.Classes.Contains(PortraitClass)) return;

        // Billing for the style's own margins, read from the dictionary so the two stay
        // in step — three labels per row.
        double marge = 0;
        if (this.TryFindResource("ConfigNavItemMarginPortrait", out var ressource)
            && ressource is Thickness marges) marge = marges.Right;

        // Portrait fits exactly three entries: each gets a third of the band minus the style's
        // right margin, floored, minus 2 dip of slack against rounding. Example: a 600 dip band
        // with an 8 dip margin gives floor(200 - 8) - 2 = 190.
        double largeur = Math.Floor(largeurBande / 3 - marge) - 2;
        // A band narrower than three margins would give a zero or negative width; the last applied
        // value is kept instead.
        if (largeur <= 0) return;

        // No-op — and no log — when the width has not moved; the Bounds subscription
        // fires on every pixel of a resize (see Visual.BoundsProperty).
        if (Resources.TryGetValue("ConfigNavWidthPortrait", out var precedente)
            && precedente is double p && Math.Abs(p - largeur) < 0.5) return;

        // The resource is written on the view's own dictionary, so the portrait style picks the
        // new width up without touching each entry.
        Resources["ConfigNavWidthPortrait"] = largeur;

        double utilisee = (largeur + marge) * 3;
        PlayerErrorHelper.WriteLogInfo(
            $"ConfigViewNext : 3 sections par ligne, onglet de {largeur:F0} dip " +
            $"+ {marge:F0} de marge ⇒ {utilisee:F0} dip occupés sur une bande de " +
            $"{largeurBande:F0} dip (reste {largeurBande - utilisee:F0}).");
    }

    /// <summary>
    /// Global signal raised by the VLC remote pad sequence (← → ← →) — reaching the config
    /// window from code that has no direct reference to it.
    /// </summary>
    public static event EventHandler? SuperAdminRevealRequested;

    /// <summary>
    /// Global signal raised by the VLC TAP pad long-press (5 s).
    /// </summary>
    public static event EventHandler? RemoteCloseRequested;

    /// <summary>Announces the SuperAdmin code — the event finds its way to the config window.</summary>
    public static void RequestSuperAdminReveal()
    {
        SuperAdminRevealRequested?.Invoke(null, EventArgs.Empty);
    }

    /// <summary>Announces the remote-close long-press — the event finds its way to the config window.</summary>
    public static void RequestRemoteClose()
    {
        RemoteCloseRequested?.Invoke(null, EventArgs.Empty);
    }

    /// <summary>
    /// The static event may be raised off the UI thread, so the reveal is marshalled onto the
    /// dispatcher before touching controls.
    /// </summary>
    private void OnSuperAdminRevealRequested(object? sender, EventArgs e)
    {
        Dispatcher.UIThread.Post(() =>
            RevealSuperAdminTab("séquence télécommande ← → ← →"));
    }

    private void OnRemoteCloseRequested(object? sender, EventArgs e)
    {
        Dispatcher.UIThread.Post(() =>
        {
            // Remote long-press: close what is open — an open tool panel first,
            // otherwise this configuration view.
            if (ToolLayer?.IsVisible == true)
            {
                CloseToolView();
                return;
            }
            RaiseRequestClose();
        });
    }

    private void OnLoaded(object? sender, RoutedEventArgs e)
    {
        OpenDialogConfigAsync();
        StartAutoCloseTimer();
        CheckDataAccessOnLoad();

        bool isDesktopLifetime = Application.Current?.ApplicationLifetime
                                 is IClassicDesktopStyleApplicationLifetime;
        if (BtnTestTicketPrint != null)
            BtnTestTicketPrint.IsVisible = isDesktopLifetime;

        // Diagnostic toggle panel: seed from the live window state. The host must be
        // the main window (the single normal render path), not the topmost window.
        _suppressToggleInit = true;
        if (GetMainContentTopLevel() is { } seedTopLevel && tglFps != null)
        {
            // Renderer diagnostics overlays currently active on the main window.
            var flags = seedTopLevel.RendererDiagnostics.DebugOverlays;
            tglFps.IsChecked = (flags & RendererDebugOverlays.Fps) != 0;
            tglDirtyRects.IsChecked = (flags & RendererDebugOverlays.DirtyRects) != 0;
            tglRenderTime.IsChecked = (flags & RendererDebugOverlays.RenderTimeGraph) != 0;
        }
        if (tglDebugLoader != null)
            tglDebugLoader.IsChecked = WindowHelper.GetMainView()?.IsDebugLoaderVisible == true;
        if (tglFluidity != null)
            tglFluidity.IsChecked = WindowHelper.GetMainView()?.IsFluidityOverlayVisible == true;
        if (tglCompositionScroll != null)
            tglCompositionScroll.IsChecked = string.Equals(
                SettingsHelper.AppSettings?.ScrollerCompositionOffset, "On",
                StringComparison.OrdinalIgnoreCase);
        if (tglHideBackdrop != null)
            tglHideBackdrop.IsChecked = string.Equals(
                SettingsHelper.AppSettings?.HideMainViewBackdrop, "On",
                StringComparison.OrdinalIgnoreCase);
        UpdateFluidityRecetteInfo();
        if (cmbRetainedCache != null)
        {
            var mode = SettingsHelper.AppSettings?.RetainedWidgetCache;
            cmbRetainedCache.SelectedIndex =
                string.Equals(mode, "On", StringComparison.OrdinalIgnoreCase) ? 2
                : string.Equals(mode, "Auto", StringComparison.OrdinalIgnoreCase) ? 1 : 0;
            UpdateRetainedCacheInfo();
        }
        // Rendering backend options (Windows only).
        bool windows = OperatingSystem.IsWindows();
        if (lblRenderBackend != null) lblRenderBackend.IsVisible = windows;
        if (pnlRenderBackend != null) pnlRenderBackend.IsVisible = windows;
        if (windows && tglWgl != null && tglWebOffscreen != null)
        {
            tglWgl.IsChecked = string.Equals(
                SettingsHelper.AppSettings?.RenderingBackendWgl, "On",
                StringComparison.OrdinalIgnoreCase);
            tglWebOffscreen.IsChecked = string.Equals(
                SettingsHelper.AppSettings?.WebViewOffscreenComposition, "On",
                StringComparison.OrdinalIgnoreCase);
            UpdateRenderBackendInfo();
        }
        // Frame-cap selector: the setting corresponds to a preset, or is added
        // as-is (a value written out of the list by hand).
        if (cmbFrameCap != null)
        {
            int cap = SettingsHelper.AppSettings?.ScrollerFrameCapFps ?? 0;
            // A value outside the presets is appended as its own entry rather than mapped to a
            // neighbour, so opening the screen never silently changes the stored cap. An absent
            // setting reads as 0.
            int index = Array.IndexOf(FrameCapChoices, cap);
            if (index < 0)
            {
                cmbFrameCap.Items.Add(new ComboBoxItem
                {
                    Content = cap.ToString(System.Globalization.CultureInfo.InvariantCulture)
                });
                index = cmbFrameCap.Items.Count - 1;
            }
            cmbFrameCap.SelectedIndex = index;
        }
        // Composition mode: Windows only — position the selector on the persisted
        // value, or on the first entry if unset or unrecognized.
        if (pnlCompositionMode != null)
            pnlCompositionMode.IsVisible = windows;
        if (windows && cmbCompositionMode != null)
        {
            string mode = SettingsHelper.AppSettings?.Win32CompositionMode ?? string.Empty;
            int modeIndex = Array.FindIndex(CompositionModeChoices,
                m => string.Equals(m, mode, StringComparison.OrdinalIgnoreCase));
            // An unset or unknown mode selects the first entry instead of leaving no selection.
            cmbCompositionMode.SelectedIndex = modeIndex < 0 ? 0 : modeIndex;
        }

        UpdateScrollPresInfo();

        // Interface scale selector — the operator's own setting, allowed on every platform.
        if (cmbUiScale != null)
        {
            string? uiScale = SettingsHelper.AppSettings?.ConfigUiScale;
            // Index 0 is the fallback for an absent or unknown scale; Compact is 1 and Comfort 2.
            cmbUiScale.SelectedIndex =
                string.Equals(uiScale, "Compact", StringComparison.OrdinalIgnoreCase) ? 1
                : string.Equals(uiScale, "Comfort", StringComparison.OrdinalIgnoreCase) ? 2 : 0;
            UpdateUiScaleInfo();
        }

        // Screen orientation row: shown only where an orientation hook is available.
        InitStartupScreenChoices();
        if (pnlScreenOrientation != null)
            pnlScreenOrientation.IsVisible = ScreenOrientationPolicy.ApplyHook != null;
        if (cmbScreenOrientation != null)
            cmbScreenOrientation.SelectedIndex =
                ScreenOrientationPolicy.IndexOf(SettingsHelper.AppSettings?.ScreenOrientation);

        // Toggle programmatic updates ended — from now on a change is a user's action.
        _suppressToggleInit = false;

        // The portrait layout follows the aspect of the window.
        ApplyOrientationClass(InputBox.Bounds.Size);
        // The subscriptions are kept so OnDetached can dispose them; otherwise the view would keep
        // reacting to Bounds after closing.
        _orientationSubscription = InputBox.GetObservable(Visual.BoundsProperty)
            .Subscribe(r => ApplyOrientationClass(r.Size));

        // The navigation entries' width follows the width of the band — three per row in portrait.
        _navWidthSubscription = tabPropConf.GetObservable(Visual.BoundsProperty)
            .Subscribe(r => ApplyNavItemWidth(r.Width));

        // Focus the active section so the keys act inside it. Deferred until the tab
        // visual tree is realized.
        Dispatcher.UIThread.Post(() =>
        {
            // If the selected tab cannot take focus, the tab control takes it so the arrow keys
            // still reach this view.
            if (tabPropConf?.SelectedItem is not TabItem
                { } section || !section.Focus())
            {
                tabPropConf?.Focus();
            }
        }, DispatcherPriority.Loaded);
    }

    private void OnDetached(object? sender, VisualTreeAttachmentEventArgs e)
    {
        // Marks the dialog as closed.
        _detached = true;
        _orientationSubscription?.Dispose();
        _orientationSubscription = null;
        _navWidthSubscription?.Dispose();
        _navWidthSubscription = null;

        if (tabPropConf != null)
            tabPropConf.SelectionChanged -= OnSectionSelectionChanged;

        TestRetour.Text = string.Empty;
        TestRetour.Foreground = Brushes.Red;

        if (_autoCloseTimer != null)
        {
            _autoCloseTimer.Stop();
            _autoCloseTimer.Tick -= TimerCloseWindowTick;
            _autoCloseTimer = null;
        }

        // An open tool page closes with the dialog.
        CloseToolView();

        KeyDown -= HandleKeyDownEvent;
        RemoveHandler(InputElement.GotFocusEvent, OnFieldGotFocus);
        Loaded -= OnLoaded;
        DetachedFromVisualTree -= OnDetached;

        // The static events hold a reference to this instance; without unsubscribing, a closed
        // view would stay alive and keep reacting to the remote and session events.
        SuperAdminRevealRequested -= OnSuperAdminRevealRequested;
        RemoteCloseRequested -= OnRemoteCloseRequested;
        RustDeskServiceManager.LogWatcher.OnConnected -= OnRustDeskConnectionChanged;
        RustDeskServiceManager.LogWatcher.OnDisconnected -= OnRustDeskConnectionChanged;
    }

    private void RaiseRequestClose([System.Runtime.CompilerServices.CallerMemberName] string? caller = null)
    {
        // Diagnostic: trace WHO asks the window to close.
        PlayerErrorHelper.WriteLogInfo(
            $"ConfigViewNext.RaiseRequestClose — caller='{caller}'");
        RequestClose?.Invoke(this, EventArgs.Empty);
    }

    private void StartAutoCloseTimer()
    {
        // Only one timer is ever created per view, so repeated Loaded events do not stack timers;
        // the 20-minute interval is measured from the first load, not from the last user action.
        if (_autoCloseTimer == null)
        {
            _autoCloseTimer = new DispatcherTimer(DispatcherPriority.Normal)
            {
                Interval = TimeSpan.FromMinutes(20)
            };
            _autoCloseTimer.Tick += TimerCloseWindowTick;
            _autoCloseTimer.Start();
        }
    }

    private void TimerCloseWindowTick(object? sender, EventArgs e)
    {
        try
        {
            // A tick already queued when the timer was cleared on detach finds it null and does
            // not close again.
            if (_autoCloseTimer != null)
                RaiseRequestClose();
        }
        catch (Exception ex)
        {
            PlayerErrorHelper.SendError("TimerCloseWindowTick exception", ex);
        }
    }

    private void HandleKeyDownEvent(object? sender, KeyEventArgs e)
    {
        // Ctrl+* (numeric keypad) → unlocks the device-id field for editing.
        if (e.Key == Key.Multiply && e.KeyModifiers == KeyModifiers.Control)
        {
            InputTextBoxImmatDevice.IsReadOnly = false;
            e.Handled = true;
            return;
        }

        HandleRemoteNavigation(e);
    }

    /// <summary>
    /// TAP / keyboard remote: Escape closes the dialog, Right on a section header enters its
    /// content, Up/Down move between the fields of a section, Left from the content returns to
    /// the section's header. <see cref="RaiseRequestClose"/> performs the actual close.
    /// </summary>
    private void HandleRemoteNavigation(KeyEventArgs e)
    {
        // A key already consumed by a focused control, such as a text box caret move, is left
        // alone.
        if (e.Handled) return;

        if (e.Key == Key.Escape)
        {
            RaiseRequestClose();
            e.Handled = true;
            return;
        }

        var direction = e.Key switch
        {
            Key.Up => NavigationDirection.Up,
            Key.Down => NavigationDirection.Down,
            Key.Left => NavigationDirection.Left,
            Key.Right => NavigationDirection.Right,
            _ => (NavigationDirection?)null
        };
        if (direction == null) return;

        var topLevel = TopLevel.GetTopLevel(this);
        var currentFocus = topLevel?.FocusManager?.GetFocusedElement() as Visual;

        var currentTab = tabPropConf?.SelectedItem as TabItem;
        var contentCtrl = currentTab?.Content as Visual;

        // Right on a section header enters its content: focus the first field.
        if (direction == NavigationDirection.Right && currentFocus is TabItem)
        {
            var firstField = RemoteFocusHelper.FirstFocusableIn(contentCtrl);
            if (firstField != null &&
                firstField.Focus(NavigationMethod.Directional))
            {
                e.Handled = true;
                return;
            }
        }

        // Up/Down inside the content move to the neighbouring field of the section.
        bool focusInContent = contentCtrl != null
                              && currentFocus != null
                              && contentCtrl.IsVisualAncestorOf(currentFocus);
        if ((direction == NavigationDirection.Up || direction == NavigationDirection.Down)
            && focusInContent)
        {
            var neighbor = RemoteFocusHelper.NeighborFocusableIn(contentCtrl, currentFocus,
                direction == NavigationDirection.Down);
            if (neighbor != null && neighbor.Focus(NavigationMethod.Directional))
            {
                (neighbor as Control)?.BringIntoView();
                e.Handled = true;
                return;
            }
        }

        // Otherwise the focus manager moves the focus in that direction.
        if (TryMoveConfigFocus(direction.Value))
        {
            var dest = topLevel?.FocusManager?.GetFocusedElement() as Visual;

            // A Left move that landed OUTSIDE the content (on the navigation bar) parks
            // the focus on the header of the section shown.
            bool parkBar = direction == NavigationDirection.Left
                           && focusInContent
                           && currentTab != null
                           && dest != null
                           && !contentCtrl!.IsVisualAncestorOf(dest)
                           && dest is not TabItem;
            if (parkBar)
                currentTab!.Focus(NavigationMethod.Directional);

            e.Handled = true;
        }
        else if (direction == NavigationDirection.Left
                 && focusInContent && currentTab != null)
        {
            // Left with nowhere to go from the content returns to the section's header.
            currentTab.Focus(NavigationMethod.Directional);
            e.Handled = true;
        }
    }

    private void OnFieldGotFocus(object? sender, FocusChangedEventArgs e)
    {
        // The caret goes to the end only for editable boxes and for the navigation methods the
        // helper allows.
        if (e.Source is TextBox field && !field.IsReadOnly
            && RemoteFocusHelper.ShouldMoveCaretToEnd(e.NavigationMethod))
        {
            field.CaretIndex = field.Text?.Length ?? 0;
        }
    }

    /// <summary>
    /// Moves the focus in the given direction through the top level's focus manager.
    /// </summary>
    private bool TryMoveConfigFocus(NavigationDirection direction)
    {
        var focusManager = TopLevel.GetTopLevel(this)?.FocusManager;
        return focusManager != null && focusManager.TryMoveFocus(direction, null);
    }

    /// <summary>
    /// Hidden SuperAdmin access: enough successive activations within a short window reveal the tab.
    /// </summary>
    private void APPVersion_Activated(object? sender, RoutedEventArgs e)
    {
        // The reveal happens ONCE — afterwards the tab stays visible.
        if (tabSuperAdmin == null || tabSuperAdmin.IsVisible) return;

        var maintenant = DateTime.UtcNow;
        // A first activation, or one arriving later than the window after the run's first,
        // restarts at 1; only a count of 1 stamps the run's start time, so later taps are measured
        // against the first tap, not the previous one.
        _superAdminTapCount = NextRevealCount(_superAdminTapCount, _superAdminFirstTapUtc, maintenant);
        if (_superAdminTapCount == 1) _superAdminFirstTapUtc = maintenant;
        // Reaching the target, not equalling it, triggers the reveal, so a count already past the
        // target still reveals.
        if (_superAdminTapCount >= SuperAdminTapTarget)
        {
            // Reset before acting: if the tab state cannot be applied, the next tap
            // still starts a fresh count instead of failing on a stale one.
            _superAdminTapCount = 0;
            RevealSuperAdminTab($"{SuperAdminTapTarget} activations en moins de {SuperAdminTapWindow.TotalSeconds:0} s");
        }
    }

    /// <summary>
    /// How many activations the current run counts: the next one continues the run while it
    /// stays inside <c>SuperAdminTapWindow</c> of the first, and a late one starts another run.
    /// </summary>
    internal static int NextRevealCount(int compteCourant, DateTime premiereUtc, DateTime maintenantUtc) =>
        compteCourant > 0 && maintenantUtc - premiereUtc <= SuperAdminTapWindow
            ? compteCourant + 1
            : 1;

    /// <summary>
    /// Makes the hidden SuperAdmin tab visible and releases the device-ID lock.
    /// Idempotent — shared by the tap reveal and the remote sequence.
    /// </summary>
    private void RevealSuperAdminTab(string reason)
    {
        // The visibility check makes repeated calls a no-op: the tap path and the remote sequence
        // can both arrive without selecting the tab twice or logging twice.
        if (tabSuperAdmin == null || tabSuperAdmin.IsVisible) return;
        tabSuperAdmin.IsVisible = true;
        tabPropConf.SelectedItem = tabSuperAdmin;
        InputTextBoxImmatDevice.IsReadOnly = false;

        PlayerErrorHelper.WriteLogInfo($"[SuperAdmin] Onglet révélé ({reason}), identifiant matériel modifiable.");
    }

    private async void NoButton_Click(object? sender, RoutedEventArgs e)
    {
        var deviceBaseInfo = await AppContextParams.GetDeviceBaseInfosAsync(InputTextBoxImmatDevice.Text);

        // Contrôler la REPONSE avant de lire ses champs — un appel en échec renvoie null.
        if (deviceBaseInfo == null)
        {
            TestRetour.Text = SyleTia.Resources.Resources.ServerRoot + " " + SyleTia.Resources.Resources.Invalide;
            return;
        }

        // Check format validity
        if (deviceBaseInfo.IDCompte != 0 && deviceBaseInfo.IDSite != 0)
        {
            RaiseRequestClose();
        }
        else
            TestRetour.Text = SyleTia.Resources.Resources.BadMacAddress;
    }

    private async void BrowseDatalocation_Click(object? sender, RoutedEventArgs e)
    {

        var topLevel = TopLevel.GetTopLevel(this);
        if (topLevel == null) return;

        var folders = await topLevel.StorageProvider.OpenFolderPickerAsync(
            new FolderPickerOpenOptions { AllowMultiple = false });

        // A cancelled picker returns an empty list, leaving the path unchanged.
        if (folders.Count > 0)
            datalocation.Text = folders[0].Path.LocalPath;
    }

    private void AboutButton_Click(object? sender, RoutedEventArgs e)
    {
        OpenToolView(() => new AboutView(), WindowHelper.OpenWindowAbout, "AboutView");
    }

    private void CheckUpdateButton_Click(object? sender, RoutedEventArgs e)
    {
        OpenToolView(() => new UpdaterView(), WindowHelper.OpenWindowUpdater, "UpdaterView");
    }

    private void InputTextBoxImmatDevice_TextChanged(object? sender, TextChangedEventArgs e)
    {
        // Dashes are stripped and re-added by the formatter; setting Text raises this handler
        // again, which is harmless because the output is already formatted.
        string? deviceToFormat = InputTextBoxImmatDevice.TextOrEmpty().Replace("-", string.Empty);

        if (!string.IsNullOrEmpty(deviceToFormat))
        {
            string formatted = ExtensionString.FormatMacAddress(deviceToFormat!);
            InputTextBoxImmatDevice.Text = formatted;
            // The caret is moved to the end, since replacing the text resets it.
            InputTextBoxImmatDevice.CaretIndex = formatted.Length;
        }
    }

    private void QuitButton_Click(object? sender, RoutedEventArgs e)
    {
        if (Application.Current is App app)
            app.ShutDownPlayer();
    }
}
