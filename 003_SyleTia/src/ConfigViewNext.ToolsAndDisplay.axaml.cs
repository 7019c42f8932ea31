/*
 * Holds the handlers for a configuration screen's tools and display panel. Tool views open as
 * separate windows under a classic desktop lifetime. Otherwise they sit on an overlay layer that
 * disables the config panel; `_toolView` then holds the one open view and its RequestClose
 * subscription, and CloseToolView undoes all of this. Most display handlers follow one pattern:
 * return while `_suppressToggleInit` is true, map a combo index or toggle to a string, write it to
 * `SettingsHelper.AppSettings`, refresh a hint text, and save on a background task, reporting any
 * exception instead of letting it escape the async void handler. Diagnostics overlays go straight
 * to the main window's renderer, and the startup screen list is rebuilt from the screens present
 * and matched back to the stored value by its encoded form.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Rendering;
using Avalonia.Threading;
using Avalonia.VisualTree;
using SyleTia.Classes;
using SyleTia.Classes.Abstractions;
using SyleTia.Classes.Helper;
using SyleTia.Classes.Platform.Device;
using SyleTia.Classes.Platform.Print;
using SyleTia.Classes.Printer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SyleTia
{
    /// <summary>
    /// ConfigView version Avalonia.
    /// </summary>
    public partial class ConfigViewNext : UserControl, IMessageBoxHost
    {
        /// <summary>
        /// Purge du cache voix à la demande : nombre de fichiers supprimés et volume
        /// libéré affichés sous le bouton.
        /// </summary>
        private async void BtnClearVoices_Click(object? sender, RoutedEventArgs e)
        {
            // The placeholder text and the disabled button come before the background work, so a
            // second click cannot start another purge while one is running; finally re-enables the
            // button whatever the outcome.
            ClearVoicesResult.Text = "…";
            ClearVoicesResult.Foreground = Brushes.Gray;
            BtnClearVoices.IsEnabled = false;
            try
            {
                // The purge runs off the UI thread, and ConfigureAwait(true) resumes on the UI
                // thread so the next lines can touch controls; the tuple holds the count of
                // deleted files and the bytes freed.
                var (fichiers, octets) = await Task.Run(() => AppContextParams.ClearVoicesCache()).ConfigureAwait(true);
                // Bytes become kilobytes by integer division: 1536 bytes shows 1 and anything
                // under 1024 shows 0, hence the tilde.
                ClearVoicesResult.Text = $"✓ {fichiers} fichier(s) supprimé(s) (~{octets / 1024L} Ko libérés)";
                ClearVoicesResult.Foreground = Brushes.Green;
                PlayerErrorHelper.WriteLogInfo($"[SuperAdmin] Cache voix purgé : {fichiers} .wav (~{octets / 1024L} Ko).");
            }
            catch (Exception ex)
            {
                // On failure the exception message is shown in red and reported; the previous text
                // is replaced, and the button still comes back through finally.
                ClearVoicesResult.Text = "✗ Erreur : " + ex.Message;
                ClearVoicesResult.Foreground = Brushes.Red;
                PlayerErrorHelper.SendError("ConfigViewNext.BtnClearVoices_Click", ex);
            }
            finally
            {
                BtnClearVoices.IsEnabled = true;
            }
        }

        /// <summary>
        /// Héberge l'éditeur de traductions (JsonTrad) dans le calque d'outils. Modal par
        /// construction : <see cref="OpenToolView"/> fige le contenu ET l'en-tête tant que
        /// la vue héberge.
        /// </summary>
        private void BtnEditJsonTexts_Click(object? sender, RoutedEventArgs e)
        {
            // Passes a factory for the hosted case, the window action for the desktop case, and a
            // name used only in log lines.
            OpenToolView(() => new JsonTradView(), WindowHelper.OpenJsonTradWindow, "JsonTradView");
        }

        private void BtnOpenDownloads_Click(object? sender, RoutedEventArgs e)
        {
            OpenToolView(() => new DownloadsView(), WindowHelper.OpenWindowListDownload, "DownloadsView");
        }

        /// <summary>
        /// Under a classic desktop lifetime only the window action runs and the factory is never
        /// called. Otherwise the open tool is closed, the new view is built, and it is hosted only
        /// if it implements IHostedDialogView.
        /// </summary>
        private void OpenToolView(Func<Control> creerVue, Action ouvrirFenetre, string nomVue)
        {
            if (Avalonia.Application.Current?.ApplicationLifetime
                    is Avalonia.Controls.ApplicationLifetimes.IClassicDesktopStyleApplicationLifetime)
            {
                PlayerErrorHelper.WriteLogInfo($"ConfigViewNext.OpenToolView — {nomVue} en fenêtre (Desktop).");
                ouvrirFenetre();
                return;
            }
            // Closing first removes the previous subscription and restores the panel, so
            // `_toolView` refers to at most one view at a time.
            CloseToolView(); // un seul outil à la fois : celui qu'on demande remplace l'éventuel autre.

            var vue = creerVue();
            // A view without the interface is dropped after an error log; because CloseToolView
            // already ran, the layer stays hidden and the panel stays enabled.
            if (vue is not IHostedDialogView hebergeable)
            {
                PlayerErrorHelper.WriteLogError(new InvalidOperationException(
                    $"{nomVue} n'implémente pas IHostedDialogView."), $"ConfigViewNext.OpenToolView");
                return;
            }

            // Keeping the reference lets CloseToolView unsubscribe later; the RequestClose event
            // is the hosted view's only way to close itself here.
            _toolView = hebergeable;
            hebergeable.RequestClose += OnToolViewRequestClose;

            // Vue d'abord, visibilité ensuite : jamais un scrim barrant un contenu absent.
            ToolLayerHost.Content = vue;
            ToolLayer.IsVisible = true;
            // Disabling the panel keeps input away from the screen behind the overlay until
            // CloseToolView re-enables it.
            if (ConfigPanel != null) ConfigPanel.IsEnabled = false; // en-tête figé
            PlayerErrorHelper.WriteLogInfo($"ConfigViewNext.OpenToolView — {nomVue} posée sur le calque d'outils.");

            // Passe différée : le contenu entre à peine dans l'arbre. On prend le
            // premier contrôle réellement focalisable ET actif.
            Dispatcher.UIThread.Post(() => FocusPremierControleDe(vue), DispatcherPriority.Loaded);
        }

        /// <summary>
        /// Remet le focus clavier sur le premier contrôle focalisable et actif de la
        /// vue hébergée — sans quoi une télécommande agit sur l'écran de FOND.
        /// </summary>
        private static void FocusPremierControleDe(Control vue)
        {
            // Walks the visual descendants in tree order and takes the first control that is
            // focusable, effectively enabled and effectively visible; Posting at Loaded priority
            // is what gives the descendants time to exist.
            var cible = vue.GetVisualDescendants().OfType<Control>()
                .FirstOrDefault(c => c.Focusable && c.IsEffectivelyEnabled && c.IsEffectivelyVisible);
            // When Focus() returns false, or no candidate exists, the method falls through to the
            // log line below.
            if (cible != null && cible.Focus())
            {
                return;
            }
            // Explicite : un outil sans bouton focalisable resterait SANS repère dans les logs.
            PlayerErrorHelper.WriteLogInfo($"ConfigViewNext.FocusPremierControleDe — aucun contrôle focalisable dans {vue.GetType().Name} (navigation télécommande indisponible sur cet écran).");
        }

        /// <summary>
        /// La vue hébergée demande à se fermer ; l'abonnement est retiré par
        /// <see cref="CloseToolView"/>.
        /// </summary>
        private void OnToolViewRequestClose(object? sender, EventArgs e)
        {
            // Closing goes through CloseToolView, so the unsubscription, the panel restore and the
            // layer hiding stay in one place.
            CloseToolView();
        }

        /// <summary>
        /// Can be called with nothing open: it clears `_toolView`, re-enables the panel and hides
        /// the layer. The null checks on named controls let it run even when those controls are
        /// absent.
        /// </summary>
        private void CloseToolView()
        {
            // Retrait de l'abonnement AVANT Content=null.
            if (_toolView != null)
            {
                // Unsubscribing before the content is cleared keeps a discarded view from later
                // closing the tool that replaced it.
                _toolView.RequestClose -= OnToolViewRequestClose;
            }
            _toolView = null;
            // The panel is re-enabled before the ToolLayer null check, so it comes back even when
            // the layer control is missing.
            if (ConfigPanel != null) ConfigPanel.IsEnabled = true;
            if (ToolLayer == null) return;
            ToolLayer.IsVisible = false;                 // l'écran principal revient dans le même cycle
            if (ToolLayerHost != null) ToolLayerHost.Content = null;
        }

        /// <summary>
        /// Cible des dialogues de <b>cet</b> écran : la fenêtre principale, à défaut
        /// le TopLevel de la vue.
        /// </summary>
        private Avalonia.Controls.TopLevel? GetMainContentTopLevel()
        {
            // Returns the main window first and otherwise this control's TopLevel; when both are
            // null, callers such as ApplyDiagOverlays do nothing.
            return WindowHelper.GetMainWindow() ?? Avalonia.Controls.TopLevel.GetTopLevel(this);
        }

        // ============================================================
        // Handlers (panel Display)
        // ============================================================

        private void DiagOverlay_Changed(object? sender, RoutedEventArgs e)
        {
            // While `_suppressToggleInit` is true, toggle events are ignored, so state set by code
            // is neither applied nor saved.
            if (_suppressToggleInit) return;
            ApplyDiagOverlays();
        }

        /// <summary>
        /// Overlay LOADER, appliqué à chaud par MainView.
        /// </summary>
        private void DebugLoader_Changed(object? sender, RoutedEventArgs e)
        {
            if (_suppressToggleInit) return;
            // Only the main view is affected; this handler writes no setting, so the loader
            // overlay is not persisted.
            WindowHelper.GetMainView()?.SetDebugLoaderVisible(tglDebugLoader.IsChecked == true);
        }

        /// <summary>
        /// Vue Fluidité (outil de mesure du plan de rendu).
        /// Portée par MainView ; effet immédiat, pas de persistance (un outil de
        /// mesure ne doit pas se ré-afficher au démarrage suivant).
        /// </summary>
        private void Fluidity_Changed(object? sender, RoutedEventArgs e)
        {
            if (_suppressToggleInit) return;
            WindowHelper.GetMainView()?.SetFluidityOverlayVisible(tglFluidity.IsChecked == true);
        }

        /// <summary>
        /// Met à jour le libellé de la recette de fluidité selon l'état courant des bascules.
        /// </summary>
        private void UpdateFluidityRecetteInfo()
        {
            if (FluidityRecetteInfo == null) return;
            // A missing toggle reads as unchecked, because the null-conditional yields null and
            // null == true is false.
            var scrollChecked = tglCompositionScroll?.IsChecked == true;
            var backdropHidden = tglHideBackdrop?.IsChecked == true;
            FluidityRecetteInfo.Text = $"Composition : {(scrollChecked ? "ON — bandeau animé par le compositeur, cap de cadence sans effet" : "OFF — chemin historique (pompe UI, cap appliqué)")}. Logo de vue : {(backdropHidden ? "masqué sous un écran opaque" : "visible")}. Bascule à chaud (écran rechargé), non persistée — « Enregistrer » la conserve.";
        }

        private async void CmbRetainedCache_Changed(object? sender, SelectionChangedEventArgs e)
        {
            if (_suppressToggleInit
                || cmbRetainedCache == null
                || SettingsHelper.AppSettings == null)
            {
                return;
            }
            // Index 1 maps to Auto and 2 to On; anything else, including -1 for no selection, maps
            // to Off.
            var value = cmbRetainedCache.SelectedIndex switch
            {
                1 => "Auto",
                2 => "On",
                _ => "Off"
            };
            // ⚠ Les DEUX clés sont posées : RetainedWidgetCache et ScrollerChunkedCache.
            SettingsHelper.AppSettings.RetainedWidgetCache = value;
            // Both settings receive the same value from this one combo.
            SettingsHelper.AppSettings.ScrollerChunkedCache = value;
            // The hint is refreshed before the save, so it reflects the choice even if the save
            // throws.
            UpdateRetainedCacheInfo();
            try
            {
                // The save runs off the UI thread. On failure the in-memory settings keep the new
                // value and the error is only reported.
                await Task.Run(() => SettingsHelper.SaveAppSettings());
                PlayerErrorHelper.WriteLogInfo($"[A-AVA-113] Cache retenu réglé sur '{value}' ({RetainedCachePolicy.DescribeAuto()}) — effectif au prochain démarrage");
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError($"ConfigViewNext.CmbRetainedCache_Changed CATCHED", ex);
            }
        }

        private void UpdateRetainedCacheInfo()
        {
            if (RetainedCacheInfo == null) return;
            // Index 1 describes the automatic policy; any other index, including a missing combo,
            // shows the generic text.
            RetainedCacheInfo.Text = cmbRetainedCache?.SelectedIndex == 1 // "Auto"
                ? $"{RetainedCachePolicy.DescribeAuto()} — effectif au prochain démarrage"
                : "Effectif au prochain démarrage (Auto = actif si RAM ≥ 8 Go, hors Android)";
        }

        // ============================================================
        // F-8.19.5 — Configuration complete : orientation écran + échelle UI
        // ============================================================

        /// <summary>
        /// F-8.19.5 — persiste ScreenOrientation et applique l'orientation
        /// immédiatement.
        /// </summary>
        private async void CmbScreenOrientation_Changed(object? sender, SelectionChangedEventArgs e)
        {
            if (_suppressToggleInit || cmbScreenOrientation == null || SettingsHelper.AppSettings == null) return;
            var choices = SyleTia.Classes.Platform.Device.ScreenOrientationPolicy.Choices;
            int idx = cmbScreenOrientation.SelectedIndex;
            // An index out of range of Choices, such as -1, falls back to "Auto" rather than
            // reading past the array.
            string value = idx >= 0 && idx < choices.Length ? choices[idx] : "Auto";

            SettingsHelper.AppSettings.ScreenOrientation = value;
            // The orientation is applied before the save, so it changes even if persisting fails.
            SyleTia.Classes.Platform.Device.ScreenOrientationPolicy.Apply(value);

            try
            {
                await Task.Run(() => SettingsHelper.SaveAppSettings());
                PlayerErrorHelper.WriteLogInfo($"ConfigViewNext : orientation d'écran réglée sur '{value}'.");
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError($"ConfigViewNext.CmbScreenOrientation_Changed CATCHED", ex);
            }
        }

        /// <summary>F-8.19.5 — persiste ConfigUiScale (effectif à la prochaine ouverture de la config).</summary>
        private async void CmbUiScale_Changed(object? sender, SelectionChangedEventArgs e)
        {
            if (_suppressToggleInit || cmbUiScale == null || SettingsHelper.AppSettings == null) return;
            // Index 1 maps to Compact and 2 to Comfort; any other index maps to Auto, matching the
            // mapping in UpdateUiScaleInfo.
            var value = cmbUiScale.SelectedIndex switch
            {
                1 => "Compact",
                2 => "Comfort",
                _ => "Auto"
            };

            SettingsHelper.AppSettings.ConfigUiScale = value;
            // Only the hint changes here; no scale is applied to the current screen.
            UpdateUiScaleInfo();

            try
            {
                await Task.Run(() => SettingsHelper.SaveAppSettings());
                PlayerErrorHelper.WriteLogInfo($"ConfigViewNext : échelle d'interface réglée sur '{value}' — effective à la prochaine ouverture.");
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError($"ConfigViewNext.CmbUiScale_Changed CATCHED", ex);
            }
        }

        //
        // Écran de démarrage du lecteur : la liste reflète les écrans présents.
        //

        private void InitStartupScreenChoices()
        {
            if (cmbStartupScreen == null) return;

            var screens = WindowHelper.GetMainWindow()?.Screens;
            // When no main window or screen list is found, the panel and its hint are hidden and
            // the combo is left as it was.
            bool present = screens != null;
            if (pnlStartupScreen != null) pnlStartupScreen.IsVisible = present;
            if (StartupScreenInfo != null) StartupScreenInfo.IsVisible = present;
            if (!present) return;

            // Entry i of `_startupScreens` matches combo item i + 1, since item 0 is the default
            // entry. For example, with two screens the items are the default, screen 1 and screen
            // 2, and item 2 maps to `_startupScreens[1]`.
            _startupScreens.Clear();
            _startupScreens.AddRange(SyleTia.Classes.Helper.StartupScreenPolicy.Describe(screens!));

            var items = new List<string> { SyleTia.Resources.Resources.CfgStartupScreenDefault };
            for (int i = 0; i < _startupScreens.Count; i++)
            {
                var d = _startupScreens[i];
                // The label takes a one-based screen number, then the width and height from the
                // screen description.
                items.Add(string.Format(SyleTia.Resources.Resources.CfgStartupScreenItem, i + 1, d.Width, d.Height));
            }
            cmbStartupScreen.ItemsSource = items;

            // La valeur rangée peut ne plus exister : on retombe alors sur le défaut
            // sans effacer le réglage — l'écran revient, les préférences aussi.
            string rangee = SyleTia.Classes.Helper.SettingsHelper.AppSettings?.StartupScreen ?? string.Empty;
            // Index 0 is the default. A stored value is compared case-insensitively with each
            // screen's encoded form, and the first match wins.
            int selection = 0;
            if (!string.IsNullOrWhiteSpace(rangee))
            {
                for (int i = 0; i < _startupScreens.Count; i++)
                {
                    if (string.Equals(SyleTia.Classes.Helper.StartupScreenPolicy.Encode(_startupScreens[i]),
                                      rangee, StringComparison.OrdinalIgnoreCase))
                    {
                        selection = i + 1;
                        break;
                    }
                }
            }
            // Setting SelectedIndex can raise CmbStartupScreen_Changed; whether that saves depends
            // on `_suppressToggleInit` at that moment.
            cmbStartupScreen.SelectedIndex = selection;
        }

        private async void CmbStartupScreen_Changed(object? sender, SelectionChangedEventArgs e)
        {
            if (_suppressToggleInit || cmbStartupScreen == null || SettingsHelper.AppSettings == null) return;

            int choix = cmbStartupScreen.SelectedIndex;
            // Index 0, -1 or any index past the list gives an empty string. For example, choix 1
            // with one screen checks 0 < 1 and encodes `_startupScreens[0]`.
            string value = choix >= 1 && choix - 1 < _startupScreens.Count
                ? SyleTia.Classes.Helper.StartupScreenPolicy.Encode(_startupScreens[choix - 1])
                : string.Empty;

            SettingsHelper.AppSettings.StartupScreen = value;

            try
            {
                await Task.Run(() => SettingsHelper.SaveAppSettings());
                // An empty value is logged as the main screen.
                PlayerErrorHelper.WriteLogInfo($"ConfigViewNext : ecran de demarrage regle sur '{(value.Length == 0 ? "ecran principal" : value)}' — effectif au prochain demarrage du player.");
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError($"ConfigViewNext.CmbStartupScreen_Changed CATCHED", ex);
            }
        }

        /// <summary>Libellé d'affichage pour une échelle mémorisée.</summary>
        private static string LibelleEchelle(string echelle)
        {
            // Any value other than Comfort, compared case-insensitively, gets the compact label,
            // including Auto and empty.
            return string.Equals(echelle, "Comfort", StringComparison.OrdinalIgnoreCase)
                ? SyleTia.Resources.Resources.CfgUiScaleComfort
                : SyleTia.Resources.Resources.CfgUiScaleCompact;
        }

        private void UpdateUiScaleInfo()
        {
            if (UiScaleInfo == null) return;
            // Uses the same mapping as CmbUiScale_Changed; a missing combo gives a null index and
            // falls to Auto.
            var choix = cmbUiScale?.SelectedIndex switch
            {
                1 => "Compact",
                2 => "Comfort",
                _ => "Auto"
            };
            bool auto = string.Equals(choix, "Auto", StringComparison.OrdinalIgnoreCase);
            // The label shows the scale in force from `_uiScaleEffective`, not the selected one,
            // because a new choice takes effect only at the next opening. In Auto mode it also
            // says whether the screen is operated up close.
            string texte = string.Format(SyleTia.Resources.Resources.CfgHintScaleInForce, LibelleEchelle(_uiScaleEffective));
            if (auto)
            {
                texte += " (" + (_operatedUpClose
                    ? SyleTia.Resources.Resources.CfgHintScaleAutoUpClose
                    : SyleTia.Resources.Resources.CfgHintScaleAutoFarAway) + ")";
            }
            UiScaleInfo.Text = texte;
        }

        private async void RenderBackend_Changed(object? sender, RoutedEventArgs e)
        {
            if (_suppressToggleInit || SettingsHelper.AppSettings == null || tglWgl == null || tglWebOffscreen == null) return;

            // Both toggles share this handler, so both settings are rewritten as "On" or "Off" on
            // either change.
            SettingsHelper.AppSettings.RenderingBackendWgl = tglWgl.IsChecked == true ? "On" : "Off";
            SettingsHelper.AppSettings.WebViewOffscreenComposition = tglWebOffscreen.IsChecked == true ? "On" : "Off";
            UpdateRenderBackendInfo();

            try
            {
                await Task.Run(() => SettingsHelper.SaveAppSettings());
                PlayerErrorHelper.WriteLogInfo($"[A-AVA-136] Backend de rendu réglé : Wgl={SettingsHelper.AppSettings.RenderingBackendWgl} WebViewOffscreen={SettingsHelper.AppSettings.WebViewOffscreenComposition} — effectif au prochain démarrage");
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError($"ConfigViewNext.RenderBackend_Changed CATCHED", ex);
            }
        }

        private void UpdateRenderBackendInfo()
        {
            if (RenderBackendInfo == null || tglWgl == null || tglWebOffscreen == null) return;
            bool wgl = tglWgl.IsChecked == true;
            bool offscreen = tglWebOffscreen.IsChecked == true;

            // Each of the four combinations of the two toggles has its own text, chosen with wgl
            // tested first.
            if (wgl && !offscreen)
            {
                RenderBackendInfo.Text = "Config recommandée iGPU ancien (Broadwell) : ~2× de fluidité vs ANGLE. Médias web fiables (le vol de focus qui noircissait l'écran est neutralisé). ⚠ LIMITE : sur cet écran, ouvrir PUIS fermer cette fenêtre de config fait disparaître les vidéos web/LibVLC jusqu'à un Alt+Tab (limite du WGL plein écran, geste admin — inoffensif en régime public). Redémarrage requis.";
            }
            else if (wgl && offscreen)
            {
                RenderBackendInfo.Text = "⚠ WebView offscreen DÉCONSEILLÉ (abandonné) : il NOIRCIT les flux vidéo LIVE (ex. CNews) et FIGE les vidéos sur iGPU faible (décodage software). Décocher — préférer « Rendu WGL » seul. Redémarrage requis.";
            }
            else if (offscreen)
            {
                RenderBackendInfo.Text = "WebView offscreen seul : sans intérêt hors WGL, et noircit les lives. Laisser désactivé. Redémarrage requis.";
            }
            else
            {
                RenderBackendInfo.Text = "Défaut produit (ANGLE) : recommandé sur machine récente (N100+). « Rendu WGL » = gain de fluidité pour iGPU anciens (Broadwell), avec la limite Config ci-dessus. Redémarrage requis.";
            }
        }

        private async void CmbCompositionMode_Changed(object? sender, SelectionChangedEventArgs e)
        {
            if (_suppressToggleInit || cmbCompositionMode == null || SettingsHelper.AppSettings == null) return;

            int idx = cmbCompositionMode.SelectedIndex;
            // An index out of range, such as -1, stores and saves nothing and leaves the hint
            // unchanged.
            if (idx < 0 || idx >= CompositionModeChoices.Length) return;

            SettingsHelper.AppSettings.Win32CompositionMode = CompositionModeChoices[idx];
            UpdateScrollPresInfo();

            try
            {
                await Task.Run(() => SettingsHelper.SaveAppSettings());
                PlayerErrorHelper.WriteLogInfo($"[R5] Win32CompositionMode réglé sur '{CompositionModeChoices[idx]}' — effectif au prochain démarrage");
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError($"ConfigViewNext.CmbCompositionMode_Changed CATCHED", ex);
            }
        }

        private void UpdateScrollPresInfo()
        {
            if (ScrollPresInfo == null) return;

            // Index 0, or a missing combo, gives the zero-cap text; any other cap gets the
            // warning.
            string cap = (cmbFrameCap?.SelectedIndex ?? 0) == 0
                ? "Cap 0 (recommandé) : le bandeau suit la cadence réelle."
                : "⚠ Un cap AMPUTE une image sur deux dès que la machine passe sous sa valeur (mesuré 2026-09-15) : préférer 0.";

            string composition = string.Empty;
            // The composition text is added only while its panel is visible. Indexes 1 to 3 each
            // have a text, and anything else describes the default mode.
            if (pnlCompositionMode?.IsVisible == true)
            {
                composition = (cmbCompositionMode?.SelectedIndex ?? 0) switch
                {
                    1 => " LowLatencyDxgiSwapChain : +32 % de pas visibles sur NUC5i5 pour +24 points d'un cœur ; recette overlays/WebView2/capture à jouer sur la borne.",
                    2 => " RedirectionSurface : +27 % sur NUC5i5 pour +30 points d'un cœur (boucle de rendu libre) ; LowLatency fait mieux à moindre coût.",
                    3 => " DirectComposition : non mesuré, 2e choix de la liste de repli d'Avalonia.",
                    _ => " Composition par défaut (WinUIComposition) : la référence mesurée."
                };
            }

            ScrollPresInfo.Text = cap + composition + " Redémarrage requis.";
        }

        private void ApplyDiagOverlays()
        {
            var topLevel = GetMainContentTopLevel();
            if (topLevel == null) return;

            // The flags are combined with OR, and unchecked or missing toggles add nothing, so all
            // toggles off gives None and clears the overlays.
            var overlays = RendererDebugOverlays.None;
            if (tglFps?.IsChecked == true) overlays |= RendererDebugOverlays.Fps;
            if (tglDirtyRects?.IsChecked == true) overlays |= RendererDebugOverlays.DirtyRects;
            if (tglRenderTime?.IsChecked == true) overlays |= RendererDebugOverlays.RenderTimeGraph;

            // The flags are set directly on that TopLevel's renderer diagnostics; nothing is
            // saved, so they last only as long as that renderer.
            topLevel.RendererDiagnostics.DebugOverlays = overlays;
        }

        private static IImagePrinter? CreateWindowsSpoolerLikeTestPrinter()
        {
            // The printer is chosen by the running OS, with Windows checked first. Android also
            // needs a registered factory, and otherwise the method returns null, which callers
            // must handle.
            if (OperatingSystem.IsWindows())
            {
                return new WindowsImagePrinter();
            }
            if (OperatingSystem.IsLinux())
            {
                return new LinuxImagePrinter();
            }
            if (OperatingSystem.IsAndroid() && PrintFromBrowserManager.AndroidImagePrinterFactory != null)
            {
                return PrintFromBrowserManager.AndroidImagePrinterFactory();
            }
            return null;
        }
    }
}
