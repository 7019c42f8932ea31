/*
 * Drives the printer section of the configuration view and its test actions. Printer and checkbox
 * events feed DetectSelectedPrinterWidth. That method sets the shared _uiDocumentMode flag and the
 * width textbox, and ApplyPaperWidthReadOnly then works out which width controls are editable from
 * that flag, the auto-detect checkbox and the "[None]" tag. While _printerComboLoading is set, the
 * handlers skip detection, so filling the controls does not start it. Other handlers pick the
 * command dialect, run test prints and a font-fit conformance bench, send error-reporting tests,
 * and show the kiosk-lock and smart-card reader status.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using System.Globalization;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using System.Threading.Tasks;
using System.Linq;
using Avalonia.Interactivity;
using Avalonia.Media;
using SyleTia.Classes.Helper;
using SkiaSharp;
using SyleTia.Classes.Printer;
using Avalonia.Threading;
using SyleTia.Classes;
using SyleTia.Classes.Platform.Kiosk;
using SyleTia.Classes.SmartCard;
using SyleTia.Controls.UI;
using MsBox.Avalonia.Enums;

namespace SyleTia
{
    public partial class ConfigViewNext : UserControl, IMessageBoxHost
    {
        /// <summary>
        /// AVA-267 : true si l'imprimante sélectionnée est "[None]" (pas d'impression).
        /// </summary>
        private bool IsNonePrinterSelected()
        {
            // The printer identity lives in the Tag of the selected ComboBoxItem. No selection, a
            // non-item selection and a null Tag all become an empty string, which does not equal
            // "[None]", so they count as a real printer.
            string tag = (ComboBoxPrinter.SelectedItem as ComboBoxItem)?.Tag?.ToString() ?? string.Empty;
            return string.Equals(tag, "[None]", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// AVA-267 : retourne le nom de l'imprimante ciblée. Si l'utilisateur a choisi
        /// "[Imprimante par défaut]", on retourne le Windows spooler default.
        /// Si "[None]", on retourne "[None]".
        /// </summary>
        private string ResolveSelectedPrinterName()
        {
            // Order of precedence: "[None]" is returned as-is, then any non-empty tag is returned
            // verbatim, and only an empty tag falls through to the system default printer.
            string tag = (ComboBoxPrinter.SelectedItem as ComboBoxItem)?.Tag?.ToString() ?? string.Empty;
            if (string.Equals(tag, "[None]", StringComparison.OrdinalIgnoreCase))
            {
                return "[None]";
            }
            if (!string.IsNullOrEmpty(tag))
            {
                return tag;
            }
            // "Imprimante par défaut" (prefs non persistées ou tag null) : on utilise le spooler par défaut Windows.
            try
            {
                // A new PrinterSettings reports the system default printer's name. Any exception
                // from the printing API is swallowed and gives an empty string, which
                // DetectSelectedPrinterWidth treats like no printer.
                return new System.Drawing.Printing.PrinterSettings().PrinterName;
            }
            catch
            {
                return string.Empty;
            }
        }

        private int ParseCurrentWidthOrDefault()
        {
            // Fallback for detection: keeps the width that is currently selected when the detected
            // value is not a usable thermal width.
            return GetSelectedPaperWidthMm();
        }

        private void ApplyPaperWidthReadOnly()
        {
            // Three locking cases: "[None]" locks everything; a detected document mode
            // (showCompactWidth) locks the textbox; a checked auto-detect box also locks it.
            // Example: real printer, box checked, no document mode gives isDocumentMode true, so
            // the textbox is disabled while the checkbox and button stay enabled.
            bool isNonePrinter = IsNonePrinterSelected();
            bool showCompactWidth = _uiDocumentMode && !isNonePrinter;
            bool isDocumentMode = cbPaperWidthAutoDetect.IsChecked == true && !isNonePrinter && !showCompactWidth;
            InputPaperWidthMm.IsEnabled = !isNonePrinter && !showCompactWidth && !isDocumentMode;
            // The textbox is also dimmed to 0.6 opacity so the locked state is visible, not just
            // inert.
            InputPaperWidthMm.Opacity = InputPaperWidthMm.IsEnabled ? 1.0 : 0.6;
            // The checkbox and the detect button depend only on "[None]", so the user can still
            // re-run detection or switch to manual entry while the textbox is locked.
            cbPaperWidthAutoDetect.IsEnabled = !isNonePrinter;
            BtnDetectPaperWidth.IsEnabled = !isNonePrinter;
        }

        private void DetectSelectedPrinterWidth()
        {
            var printerName = ResolveSelectedPrinterName();
            // An empty name means the default-printer lookup failed, which is handled the same as
            // "[None]".
            if (string.IsNullOrEmpty(printerName) || printerName.Equals("[None]", StringComparison.OrdinalIgnoreCase))
            {
                PrinterDetectInfo.Text = SyleTia.Resources.Resources.NoPrinterSelected;
                return;
            }

            // Largeur brute détectée : au-delà de 80 mm (autodétection cochée) = mode document ;
            // entre 48 et 80 mm = largeur thermique retenue, sinon largeur courante.
            var rawMatchedMm = SyleTia.Classes.Printer.PrinterPaperDetector.DetectRawPaperWidthMm(printerName);
            // Worked cases: raw 210 mm with the box checked gives document mode and leaves the
            // textbox alone; raw 210 mm with the box unchecked is outside 48..80, so the current
            // width is kept; raw 58 writes 58; raw 40 keeps the current width.
            var autoDetectChecked = cbPaperWidthAutoDetect.IsChecked == true;
            const int attMinMm = 48;
            const int attMaxMm = 80;
            if (autoDetectChecked && rawMatchedMm > attMaxMm)
            {
                // _uiDocumentMode is read by ApplyPaperWidthReadOnly as showCompactWidth, so it
                // must be set before the call at the end of this method.
                _uiDocumentMode = true;
                PrinterDetectInfo.Text = string.Format(SyleTia.Resources.Resources.DetectedDocumentInfo, printerName);
            }
            else
            {
                _uiDocumentMode = false;
                int widthMm = (rawMatchedMm is >= attMinMm and <= attMaxMm)
                    ? rawMatchedMm
                    : ParseCurrentWidthOrDefault();
                // Invariant culture keeps the textbox to plain digits whatever the system locale.
                InputPaperWidthMm.Text = widthMm.ToString(CultureInfo.InvariantCulture);
                PrinterDetectInfo.Text = string.Format(SyleTia.Resources.Resources.DetectedWidthInfo, widthMm, printerName);
            }
            // Runs last so the lock state reflects the _uiDocumentMode value and textbox just
            // written.
            ApplyPaperWidthReadOnly();
        }

        private void ComboBoxPrinter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Set while the combo is filled in code; without this guard, loading the saved
            // selection would start a detection.
            if (_printerComboLoading)
            {
                return;
            }

            // Recalcule la lock de la largeur papier selon l'imprimante selectionnee.
            // Si "[None]" -> textbox grisee + info de detection videe.
            // Sinon -> on declenche l'autodetect pour peupler le textbox.
            ApplyPaperWidthReadOnly();
            // After the lock refresh, "[None]" only clears the old detection text; detection is
            // not attempted.
            if (IsNonePrinterSelected())
            {
                PrinterDetectInfo.Text = string.Empty;
                return;
            }
            DetectSelectedPrinterWidth();
        }

        private void cbPaperWidthAutoDetect_Changed(object sender, RoutedEventArgs e)
        {
            if (_printerComboLoading)
            {
                // During loading only the lock state is refreshed; no detection runs and
                // _uiDocumentMode keeps its current value.
                ApplyPaperWidthReadOnly();
                return;
            }

            if (cbPaperWidthAutoDetect.IsChecked == true)
            {
                // Si "[None]" on n'autodetecte pas mais on grise (pour rester coherent
                // avec ce qu'on imprimera reellement = rien).
                if (IsNonePrinterSelected())
                {
                    // With "[None]" the detection is skipped, and all width controls stay disabled
                    // whatever the checkbox says.
                    ApplyPaperWidthReadOnly();
                }
                else
                {
                    DetectSelectedPrinterWidth();
                }
            }
            else
            {
                // Unchecking clears document mode, so showCompactWidth becomes false and the
                // textbox becomes editable again for a real printer.
                _uiDocumentMode = false;
                // Sinon on autorise la saisie manuelle (sauf si "[None]" -> toujours grise).
                ApplyPaperWidthReadOnly();
            }
        }

        private void BtnDetectPaperWidth_Click(object sender, RoutedEventArgs e)
        {
            // Manual detection ignores _printerComboLoading; with no resolvable printer it only
            // shows the no-printer message.
            DetectSelectedPrinterWidth();
        }

        private string GetSelectedPrinterDialect()
        {
            var selected = ComboBoxPrinterDialect.SelectedItem as ComboBoxItem;
            var tag = selected?.Tag?.ToString();
            // An empty or missing tag reads as "EscPos", the same default
            // SetSelectedPrinterDialect applies, so reading and writing agree.
            return string.IsNullOrEmpty(tag) ? "EscPos" : tag;
        }

        private void SetSelectedPrinterDialect(string dialect)
        {
            // A blank dialect is treated as "EscPos" before matching.
            if (string.IsNullOrWhiteSpace(dialect))
            {
                dialect = "EscPos";
            }

            // Tags are matched case-insensitively and the first match wins. Every entry must be a
            // ComboBoxItem, since the foreach cast throws otherwise.
            foreach (ComboBoxItem item in ComboBoxPrinterDialect.Items)
            {
                var tag = item.Tag?.ToString();
                if (string.Equals(tag, dialect, StringComparison.OrdinalIgnoreCase))
                {
                    ComboBoxPrinterDialect.SelectedItem = item;
                    return;
                }
            }

            // An unknown dialect falls back to the first entry; an empty combo leaves the
            // selection unchanged.
            if (ComboBoxPrinterDialect.ItemCount > 0)
            {
                ComboBoxPrinterDialect.SelectedIndex = 0;
            }
        }

        // La combo device Bluetooth pilote le dialecte quand le device ressemble a une Star.
        private void ComboBoxBluetoothDevice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // This handler only ever switches to StarPrnt; a label that does not look like a
                // Star printer leaves the current dialect as it is.
                var selected = ComboBoxBluetoothDevice.SelectedItem as ComboBoxItem;
                if (selected == null) return;
                var label = selected.Content?.ToString() ?? string.Empty;
                if (LooksLikeStarPrinter(label))
                {
                    SetSelectedPrinterDialect("StarPrnt");
                    PlayerErrorHelper.WriteLogInfo($"ConfigViewNext.ComboBoxBluetoothDevice_SelectionChanged: auto-set Dialect=StarPrnt (device '{label}' ressemble à une Star)");
                }
            }
            catch (Exception ex) { PlayerErrorHelper.SendError("ConfigViewNext.ComboBoxBluetoothDevice_SelectionChanged", ex); }
        }

        /// <summary>
        /// Heuristique modele Star sur l'etiquette du device.
        /// </summary>
        internal static bool LooksLikeStarPrinter(string deviceLabel)
        {
            // Spaces act as word boundaries so "STAR" inside another word does not match. For
            // example, "Star TSP143" matches through "STAR " and "TSP", "STARTECH 58" matches
            // nothing, and a label of just "Star" also gives false.
            if (string.IsNullOrEmpty(deviceLabel)) return false;
            var up = deviceLabel.ToUpperInvariant();
            return up.Contains("TSP") || up.Contains(" STAR ")
                || up.StartsWith("STAR ") || up.EndsWith(" STAR") || up.Contains("STAR MICRONICS") || up.Contains("STARPRNT");
        }

        // Image de test pour l'impression imprimante thermique (hauteur 180).
        private static byte[] BuildTestPng(int widthDots)
        {
            // Fixed 180-pixel height: text baselines sit at y=40, 90 and 130, and the rule is
            // drawn at y=160.
            var h = 180;
            // The third argument marks the bitmap as not opaque; Clear then fills it with white.
            using var bmp = new SKBitmap(widthDots, h, false);
            using (var c = new SKCanvas(bmp))
            {
                // fond blanc
                c.Clear(SKColors.White);
                // texte simple noir
                using var bigFont = new SKFont(SKTypeface.Default, 28f, 1f, 0f);
                using var smallFont = new SKFont(SKTypeface.Default, 20f, 1f, 0f);
                using var paint = new SKPaint { Color = SKColors.Black, IsAntialias = true };
                c.DrawText("=== TEST IMPRESSION ===", 20, 40, SKTextAlign.Left, bigFont, paint);
                c.DrawText(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), 20, 90, SKTextAlign.Left, smallFont, paint);
                c.DrawText("AlriTor / BrataVex — " + widthDots + " dots", 20, 130, SKTextAlign.Left, smallFont, paint);
                // The rule is inset 20 dots from each edge; for example, 576 dots gives a line
                // from x=20 to x=556.
                c.DrawLine(20, 160, widthDots - 20, 160, paint);
            }
            using var image = SKImage.FromBitmap(bmp);
            // The bitmap is wrapped in an SKImage and encoded as PNG.
            using var data = image.Encode(SKEncodedImageFormat.Png, 100);
            // ToArray copies the encoded bytes into a managed array before the SKData is disposed
            // at the end of scope.
            return data.ToArray();
        }

        private void BtnTestTicketPrint_Click(object sender, RoutedEventArgs e)
        {
            // Opens a separate ticket test window; nothing is printed from this view.
            WindowHelper.OpenWindowTicketTest();
        }

        /// <summary>
        /// Test "imprimante thermique locale" : rend le ticket de test via le moteur
        /// HTML vers image local, enregistre le PNG dans le dossier de données puis
        /// l'envoie à l'imprimante. Sans moteur de rendu, un message l'indique.
        /// </summary>
        private async void BtnTestLocalPrint_Click(object sender, RoutedEventArgs e)
        {
            // The button stays disabled until the finally block, so a second click cannot start a
            // parallel render.
            TestPrinterResult.Text = "Rendu local…";
            TestPrinterResult.Foreground = Brushes.Gray;
            BtnTestLocalPrint.IsEnabled = false;
            try
            {
                var url = PlayerApiHelper.BuildPrintTicketUrl(-1, string.Empty);
                // Both a null factory and a null result from it lead to the "unavailable" message.
                var renderer = PrintFromBrowserManager.HtmlToImageRendererFactory?.Invoke();
                if (renderer == null)
                {
                    TestPrinterResult.Text = "Rendu local indisponible (desktop sans moteur)";
                    TestPrinterResult.Foreground = Brushes.DarkOrange;
                    return;
                }
                // The width comes from the saved setting, not from the textbox, with 80 mm when no
                // settings are loaded.
                int widthDots = ThermalTicketMetrics.WidthDotsFromMm(SettingsHelper.AppSettings?.PrinterPaperWidthMm ?? 80);
                byte[] png = await renderer.RenderUrlToPngAsync(url, widthDots);
                // A null or empty PNG stops here, before anything is saved or sent to the printer.
                if (png == null || png.Length == 0)
                {
                    TestPrinterResult.Text = "✗ Rendu local : PNG vide (voir logs [HtmlImg])";
                    TestPrinterResult.Foreground = Brushes.Red;
                    return;
                }
                // Copie des octets capturés avant envoi.
                var previewPath = Path.Combine(AppContextParams.BelvarioPlayerDataFolder, "ticket_local_test.png");
                // Writing the file and decoding the size run on the thread pool;
                // ConfigureAwait(true) resumes on the UI thread so the TextBlock updates below are
                // allowed. If decoding fails, the size is 0x0.
                int fw;
                int fh;
                (fw, fh) = await Task.Run(() =>
                {
                    File.WriteAllBytes(previewPath, png);
                    using var skImage = SKImage.FromEncodedData(png);
                    return (skImage?.Width ?? 0, skImage?.Height ?? 0);
                }).ConfigureAwait(true);
                PlayerErrorHelper.WriteLogInfo($"[HtmlImg] SAVED {fw}x{fh} bytes={png.Length} path={previewPath}");
                var manager = new PrintFromBrowserManager();
                // Only failures with a message are shown; success leaves the "printing" text in
                // place. The empty catch keeps an exception in the handler from escaping into the
                // manager.
                manager.PrintEndReach += (s, ev) =>
                {
                    try
                    {
                        if (!ev.IsOk && !string.IsNullOrEmpty(ev.Message))
                        {
                            TestPrinterResult.Text = "Échec impression : " + ev.Message;
                            TestPrinterResult.Foreground = Brushes.Red;
                        }
                    }
                    catch { }
                };
                TestPrinterResult.Text = $"Rendu local {fw}×{fh}px → impression…";
                // PNG rendu localement : l'imprimante reçoit directement les octets capturés.
                await manager.PrintImageBytesAsync(png);
            }
            catch (Exception ex)
            {
                // Any exception from building the URL, rendering, saving or printing lands here,
                // is shown and is reported.
                TestPrinterResult.Text = "Erreur rendu local : " + ex.Message;
                TestPrinterResult.Foreground = Brushes.Red;
                PlayerErrorHelper.SendError("ConfigViewNext.BtnTestLocalPrint_Click", ex);
            }
            finally
            {
                BtnTestLocalPrint.IsEnabled = true;
            }
        }

        /// <summary>
        /// AVA-306 — lit le textbox Remplissage contenu (0..100). Chaîne non
        /// numérique/vide → valeur enregistrée, sinon 95.
        /// </summary>
        private int GetContentFillPercent()
        {
            // Whitespace is trimmed and a parsed value goes through ClampFillPercent. Text that
            // does not parse returns the saved setting, or 95 when no settings exist.
            if (int.TryParse(InputContentFillPercent.Text?.Trim(), out int v))
                return ThermalTicketMetrics.ClampFillPercent(v);
            // The saved value is returned as stored, without going through ClampFillPercent.
            return SettingsHelper.AppSettings?.PrinterContentFillPercent ?? 95;
        }

        private void BtnAutoAdjustBench_Click(object sender, RoutedEventArgs e)
        {
            // AVA-327 : banc de conformité de l'ajustement de taille de police. Monte les cas
            // du catalogue et affiche le verdict ; 2e clic = masquage.
            try
            {
                // The second click hides the bench and clears its children, so the next click
                // builds fresh controls instead of reusing measured ones.
                if (AutoAdjustBenchHost.IsVisible)
                {
                    AutoAdjustBenchHost.Children.Clear();
                    AutoAdjustBenchHost.IsVisible = false;
                    BtnAutoAdjustBench.Content = "Afficher les cas";
                    AutoAdjustBenchResult.Text = string.Empty;
                    return;
                }

                // Each case adds three children (caption, horizontally scrollable content, result
                // label). The tuple keeps the case, the control under test and its label together
                // for the delayed check.
                var joues = new List<(AutoAdjustBench.Cas Cas, AutoAdjustFontSizeTextBlock Bloc, TextBlock Label)>();
                foreach (var cas in AutoAdjustBench.Catalogue)
                {
                    var (contenu, cible) = AutoAdjustBench.Construire(cas);
                    var resultat = new TextBlock { Classes = { "cfgResult" }, Text = "…" };
                    AutoAdjustBenchHost.Children.Add(new TextBlock
                    {
                        Classes = { "cfgHint" },
                        TextWrapping = TextWrapping.Wrap,
                        Text = $"{cas.Id} — {cas.Titre} ({cas.Largeur:0}×{cas.Hauteur:0}, police {cas.Police:0}, {cas.Wrap})"
                    });
                    AutoAdjustBenchHost.Children.Add(new ScrollViewer
                    {
                        HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
                        VerticalScrollBarVisibility = ScrollBarVisibility.Disabled,
                        Content = contenu
                    });
                    AutoAdjustBenchHost.Children.Add(resultat);
                    joues.Add((cas, cible, resultat));
                }

                AutoAdjustBenchHost.IsVisible = true;
                BtnAutoAdjustBench.Content = "Masquer les cas";
                AutoAdjustBenchResult.Text = "Ajustement en cours…";
                AutoAdjustBenchResult.Foreground = Brushes.Gray;

                // L'ajustement tourne au rendu, puis verdict une seconde plus tard.
                DispatcherTimer.RunOnce(() =>
                {
                    // If the bench was hidden during the delay, the controls in joues are
                    // detached, and writing results to them is skipped.
                    if (!AutoAdjustBenchHost.IsVisible) return; // masqué avant la fin
                    int ng = 0;
                    foreach (var (c, bloc, label) in joues)
                    {
                        var v = AutoAdjustBench.Evaluer(c, bloc);
                        // A case passes if its verdict is OK or it is not expected to fit
                        // completely; a failed verdict with AttenduComplet false still shows green
                        // and is not counted.
                        bool ok = v.Ok || !c.AttenduComplet;
                        if (!ok) ng++;
                        label.Text = AutoAdjustBench.Decrire(c, v);
                        label.Foreground = ok ? Brushes.Green : Brushes.Red;
                    }
                    // Example: 2 failures out of 10 give "✗ 2 cas sur 10 en défaut", and the log
                    // then reads 8/10.
                    AutoAdjustBenchResult.Text = ng == 0
                        ? $"✓ {joues.Count} cas conformes"
                        : $"✗ {ng} cas sur {joues.Count} en défaut";
                    AutoAdjustBenchResult.Foreground = ng == 0 ? Brushes.Green : Brushes.Red;
                    PlayerErrorHelper.WriteLogInfo($"[A-AVA-327] banc d'ajustement de police : {joues.Count - ng}/{joues.Count} conformes");
                }, TimeSpan.FromSeconds(1));
            }
            catch (Exception ex) { PlayerErrorHelper.SendError("ConfigViewNext.BtnAutoAdjustBench_Click", ex); }
        }

        private async void BtnTestMessageBox_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Shows a single-button box with the app version and notice, which checks that
                // message boxes work on this device.
                await MessageBoxHelper.ShowAsync(SyleTia.Resources.Resources.CfgBtnTestMessageBox,
                    "AlriTorPlayer v." + LorveRia.AssemblyInfoHelper.GetAppVersion + Environment.NewLine + LorsaRo.Constantes.BrandCopyright.Notice,
                    ButtonEnum.Ok, Icon.None, 0, ButtonResult.None);
            }
            catch (Exception ex) { PlayerErrorHelper.SendError("ConfigViewNext.BtnTestMessageBox_Click", ex); }
        }

        private async void BtnTestGlitchTip_Click(object sender, RoutedEventArgs e)
        {
            // Envoie un événement de test à GlitchTip.
            TestErrorMailResult.Text = "Envoi en cours…";
            TestErrorMailResult.Foreground = Brushes.Gray;
            // Shares TestErrorMailResult with the mail test, so whichever test ran last owns the
            // message.
            BtnTestGlitchTip.IsEnabled = false;
            try
            {
                // Appel direct du SDK (pas PlayerErrorHelper).
                var id = await LorveRia.Diagnostics.SentryBootstrap.SendTestEventAsync(
                    "[TEST] Événement de test GlitchTip depuis la Config (" + LorveRia.AssemblyInfoHelper.GetAppVersion + ")",
                    TimeSpan.FromSeconds(10)).ConfigureAwait(true);
                // The error-tracking SDK is called directly with a 10-second timeout; a null id is
                // read as the SDK not being initialised and shown in red.
                PlayerErrorHelper.WriteLogInfo("[GLITCHTIP-TEST] événement de test pris par le SDK : id=" + (id ?? "null (SDK non initialisé)"));
                TestErrorMailResult.Text = id == null
                    ? "✗ GlitchTip n'est pas initialisé sur ce poste"
                    : "✓ Événement remis au SDK (id " + id + ") — vérifier la réception dans GlitchTip";
                TestErrorMailResult.Foreground = id == null ? Brushes.Red : Brushes.Green;
            }
            catch (Exception ex)
            {
                TestErrorMailResult.Text = "✗ Erreur : " + ex.Message;
                TestErrorMailResult.Foreground = Brushes.Red;
                // Failures here are written with WriteLogError only, whereas the other handlers in
                // this view call SendError.
                PlayerErrorHelper.WriteLogError("ConfigViewNext.BtnTestGlitchTip_Click", ex);
            }
            finally
            {
                BtnTestGlitchTip.IsEnabled = true;
            }
        }

        private async void BtnForceErrorMail_Click(object sender, RoutedEventArgs e)
        {
            TestErrorMailResult.Text = "Envoi en cours…";
            TestErrorMailResult.Foreground = Brushes.Gray;
            BtnForceErrorMail.IsEnabled = false;
            try
            {
                // SendTestErrorMail returns its detail through an out parameter, so the lambda
                // packs it into a tuple. It runs on the thread pool and resumes on the UI thread.
                var (ok, detail) = await Task.Run(() =>
                {
                    var sent = PlayerErrorHelper.SendTestErrorMail(out var d);
                    return (sent, d);
                }).ConfigureAwait(true);
                // The text shows success or the detail returned by the send; no exception is
                // involved on this path.
                TestErrorMailResult.Text = ok ? "✓ Mail envoyé vers error@mailhost.example" : "✗ Échec de l'envoi : " + detail;
                TestErrorMailResult.Foreground = ok ? Brushes.Green : Brushes.Red;
            }
            catch (Exception ex)
            {
                TestErrorMailResult.Text = "✗ Erreur : " + ex.Message;
                TestErrorMailResult.Foreground = Brushes.Red;
                PlayerErrorHelper.SendError("ConfigViewNext.BtnForceErrorMail_Click", ex);
            }
            finally
            {
                BtnForceErrorMail.IsEnabled = true;
            }
        }

        // --------------------------------------------------------------
        // Verrou Android de la Task (epinglage d'ecran)
        // --------------------------------------------------------------
        /// <summary>
        /// A-AVA-177 : état du verrou kiosque. Remplit la case à cocher depuis le
        /// paramètre persisté et matérialise la disponibilité côté appareil
        /// (Android uniquement, Device Owner requis). Indispo = case grisée + cause.
        /// </summary>
        private void ChargerEtatKiosque()
        {
            // The checkbox always shows the saved value, even when it is disabled below.
            // AppSettings must already be loaded, because it is read here without a null fallback.
            cbKioskLockTask.IsChecked = SettingsHelper.AppSettings.KioskLockTask;
            // Three outcomes: an unsupported platform, supported but not usable, or usable, in
            // which case the current lock state is shown.
            if (!KioskLockController.EstSupporte)
            {
                cbKioskLockTask.IsEnabled = false;
                KioskLockStatus.Text = "Non disponible sur cette plateforme (Android uniquement).";
            }
            else if (!(KioskLockController.EstDisponible?.Invoke() ?? false))
            {
                // A-AVA-178 : l'application n'est pas Device Owner ; le message distingue
                // un verrouillage deja actif, gere par un gestionnaire (MDM).
                cbKioskLockTask.IsEnabled = false;
                // EstDisponible and EstVerrouille are nullable delegates; a missing delegate
                // counts as false.
                KioskLockStatus.Text = KioskLockController.EstVerrouille?.Invoke() ?? false
                    ? "Verrouillage actif, gere par le gestionnaire de l'appareil (MDM). L'application n'est pas Device Owner : ce reglage ne le pilote pas."
                    : "Indisponible : l'application n'est pas Device Owner sur cette borne. Sans ce privilege, Android afficherait une demande de confirmation a l'ecran.";
            }
            else
            {
                // Only this branch enables the checkbox, so the setting can be changed only where
                // the lock can actually be applied.
                cbKioskLockTask.IsEnabled = true;
                KioskLockStatus.Text = (KioskLockController.EstVerrouille?.Invoke() ?? false)
                    ? "Verrouillage actif."
                    : "Verrouillage inactif.";
            }
        }

        /// <summary>
        /// A-AVA-308 : affiche l'état d'autorisation USB du lecteur de carte. Le petit
        /// texte rappelle la procédure (décocher la case lock, enregistrer,
        /// débrancher/rebrancher, autoriser).
        /// </summary>
        private async Task LoadSmartCardReaderStatusAsync()
        {
            try
            {
                // Without a native reader the status text is neither filled nor shown.
                if (!SmartCardReaderManager.HasNativeReader)
                {
                    return; // Pas d'autorisation USB a verifier sur cet OS.
                }
                // GetStatus runs on the thread pool; the awaited result resumes on the UI thread
                // before the TextBlock is touched.
                var etat = await Task.Run(SmartCardReaderManager.GetStatus).ConfigureAwait(true);
                // The product name is added in parentheses only when it is not blank.
                var nom = string.IsNullOrWhiteSpace(etat.ProductName) ? "" : " (" + etat.ProductName + ")";
                switch (etat.Status)
                {
                    case SmartCardReaderStatus.Authorized:
                        SmartCardReaderStatusText.Text = "Lecteur de carte" + nom + " : autorisé.";
                        // ClearValue returns to the styled foreground rather than setting a
                        // colour, which undoes a red left by an earlier NotAuthorized result.
                        SmartCardReaderStatusText.ClearValue(TextBlock.ForegroundProperty);
                        break;
                    case SmartCardReaderStatus.NotAuthorized:
                        SmartCardReaderStatusText.Text = "Lecteur de carte" + nom +
                            " : NON autorisé, les cartes ne sont pas lues. Décocher « Verrouillage kiosque » (plus bas), enregistrer, débrancher puis rebrancher le lecteur, cocher « Always » puis OK dans la fenêtre qui s'affiche, puis recocher le verrouillage.";
                        SmartCardReaderStatusText.Foreground = Brushes.Red;
                        break;
                    case SmartCardReaderStatus.Absent:
                        SmartCardReaderStatusText.Text = "Lecteur de carte : aucun lecteur branché.";
                        SmartCardReaderStatusText.ClearValue(TextBlock.ForegroundProperty);
                        break;
                    default:
                        // An unknown status returns before IsVisible is set, so the text keeps its
                        // previous visibility.
                        return; // Inconnu : ne rien afficher.
                }
                SmartCardReaderStatusText.IsVisible = true;
            }
            catch (Exception ex)
            {
                // Errors are only logged; the status text keeps whatever it showed before.
                PlayerErrorHelper.WriteLogError("ConfigViewNext.LoadSmartCardReaderStatusAsync", ex);
            }
        }
    }
}
