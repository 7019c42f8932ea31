/*
 * Handlers for a settings panel that test a thermal printer and adjust two scroller display
 * options. The local test builds a test PNG at the paper width in dots, writes it to the temp
 * folder and reads its size off the UI thread. It then passes the file path to
 * PrintView.PrintFromBrowserAsync, whose callback posts the outcome back to the UI thread. The
 * real test reads the transport and target from the UI, builds EscPosOptions, picks an
 * IImagePrinter for that transport and sends the PNG to it. Both tests report through
 * TestPrinterResult, and both settings handlers return early while _suppressToggleInit is set.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Media;
using SyleTia.Classes.Abstractions;
using SyleTia.Classes.Helper;
using SyleTia.Classes.Platform.Print;
using SyleTia.Classes.Print.EscPos;
using SyleTia.Classes.Printer;
using PlayerAppResources = SyleTia.Resources.Resources;

namespace SyleTia
{
    public partial class ConfigViewNext : UserControl, IMessageBoxHost
    {
        // ═══════════════════════════════════════════════════════════════════════
        // §13.X.2.A+ — Test imprimante
        // ═══════════════════════════════════════════════════════════════════════

        /// <summary>
        /// Test d'impression locale : génère un PNG de test à la largeur du papier
        /// sélectionné, l'enregistre dans le dossier temporaire puis l'imprime via
        /// le navigateur.
        /// </summary>
        private async void BtnPrintLocalTest_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int wDots = ThermalTicketMetrics.WidthDotsFromMm(GetSelectedPaperWidthMm());
                var png = BuildTestPng(wDots);
                // The file name carries the width, so each paper width has its own temp file, and
                // repeating a test at the same width overwrites it.
                string path = Path.Combine(Path.GetTempPath(), $"alritor_print_{wDots}px.png");
                // Écrit le PNG et relit ses dimensions réelles hors du thread UI.
                var (w, h) = await Task.Run(() =>
                {
                    try
                    {
                        // A failed write is ignored, and the decode below still runs on the
                        // in-memory bytes.
                        File.WriteAllBytes(path, png);
                    }
                    catch
                    {
                    }
                    try
                    {
                        // The dimensions come from the in-memory PNG, not from the written file.
                        using var bmp = SkiaSharp.SKBitmap.Decode(png);
                        return bmp != null ? (bmp.Width, bmp.Height) : (0, 0);
                    }
                    catch
                    {
                        // If decoding returns null or throws, the label shows "0×0".
                        return (0, 0);
                    }
                });
                // The callback can arrive off the UI thread, so Post moves the label update onto
                // it. The call is not awaited, so the catch below only sees exceptions raised
                // before it returns.
                PrintView.PrintFromBrowserAsync(path, (s, a) => Avalonia.Threading.Dispatcher.UIThread.Post(() =>
                {
                    // A null result argument counts as a failure.
                    var ok = a?.IsOk ?? false;
                    TestPrinterResult.Text = $"{(ok ? "✓ " : "✗ ")}[local {w}×{h}px] {a?.Message ?? string.Empty}";
                    TestPrinterResult.Foreground = ok ? Brushes.Green : Brushes.Red;
                }));
            }
            catch (Exception ex)
            {
                TestPrinterResult.Text = $"✗ Impression locale échouée : {ex.Message}";
                TestPrinterResult.Foreground = Brushes.Red;
                PlayerErrorHelper.SendError("ConfigViewNext.BtnPrintLocalTest", ex);
            }
        }

        /// <summary>
        /// Test réel : envoie un PNG généré en ESC/POS Raster vers l'imprimante
        /// sélectionnée. Désactive le bouton pendant l'opération et affiche le résultat.
        /// </summary>
        private async void BtnTestPrinter_Click(object sender, RoutedEventArgs e)
        {
            TestPrinterResult.Text = "...";
            TestPrinterResult.Foreground = Brushes.Gray;
            // The button is disabled so tests cannot overlap. The finally block turns it back on
            // after every path, including the early returns.
            BtnTestPrinter.IsEnabled = false;
            try
            {
                // If there is no selection or no Tag, the transport falls back to
                // "WindowsSpooler". If the selected item is not a ComboBoxItem, the cast throws
                // and the catch below handles it.
                string transport = ((ComboBoxItem)ComboBoxPrinterTransport.SelectedItem)?.Tag?.ToString()
                                   ?? "WindowsSpooler";
                string target = ResolveCurrentUiTarget(transport);

                // "[None]" is treated the same as an empty target.
                if (string.IsNullOrWhiteSpace(target) || target == "[None]")
                {
                    TestPrinterResult.Text = PlayerAppResources.PrinterTestFailed + " (cible vide)";
                    TestPrinterResult.Foreground = Brushes.Red;
                    return;
                }

                int widthMm = GetSelectedPaperWidthMm();
                int widthDots = ThermalTicketMetrics.WidthDotsFromMm(widthMm);
                // The dialect is matched without regard to case, and any value other than
                // "StarPrnt" gives Generic.
                var dialect = string.Equals(GetSelectedPrinterDialect(), "StarPrnt", StringComparison.OrdinalIgnoreCase)
                    ? PrinterDialect.StarPrnt
                    : PrinterDialect.Generic;
                var opts = new EscPosOptions
                {
                    TargetWidthDots = widthDots,
                    CutPaper = cbCutPaper.IsChecked ?? false,
                    PartialCut = cbPartialCut.IsChecked ?? false,
                    Dialect = dialect,
                };
                // ConfigureAwait(true) resumes on the UI thread, so the controls can be updated
                // after the await.
                var pngBytes = await Task.Run(() => BuildTestPng(widthDots)).ConfigureAwait(true);

                // Any unrecognised transport uses the spooler factory, which can return null
                // (checked below).
                IImagePrinter printer = transport switch
                {
                    "Tcp" => new EscPosTcpImagePrinter(opts),
                    "Bluetooth" => new EscPosBluetoothImagePrinter(null, opts),
                    _ => CreateWindowsSpoolerLikeTestPrinter()
                };

                if (printer == null)
                {
                    TestPrinterResult.Text = PlayerAppResources.PrinterTestFailed + " (impl plateforme indisponible)";
                    TestPrinterResult.Foreground = Brushes.Red;
                    return;
                }

                // The result is shown only as OK or failed. Exceptions from the printer go to the
                // catch with their message appended.
                bool ok = await printer.PrintAsync(pngBytes, target).ConfigureAwait(true);

                TestPrinterResult.Text = ok ? PlayerAppResources.PrinterTestOk : PlayerAppResources.PrinterTestFailed;
                TestPrinterResult.Foreground = ok ? Brushes.Green : Brushes.Red;
            }
            catch (Exception ex)
            {
                TestPrinterResult.Text = $"{PlayerAppResources.PrinterTestFailed} ({ex.Message})";
                TestPrinterResult.Foreground = Brushes.Red;
                PlayerErrorHelper.SendError("ConfigViewNext.BtnTestPrinter_Click", ex);
            }
            finally
            {
                BtnTestPrinter.IsEnabled = true;
            }
        }

        /// <summary>
        /// Enregistre le plafond d'images par seconde du défilant choisi dans la liste ;
        /// la valeur prend effet au prochain démarrage.
        /// </summary>
        private async void CmbFrameCap_Changed(object sender, SelectionChangedEventArgs e)
        {
            // Nothing is saved while _suppressToggleInit is set, when the combo is missing, or
            // when no settings are loaded.
            if (_suppressToggleInit || cmbFrameCap == null || SettingsHelper.AppSettings == null)
                return;

            string content = (cmbFrameCap.SelectedItem as ComboBoxItem)?.Content?.ToString();
            // The item text is parsed with the invariant culture, so "60" becomes 60. Text that is
            // not a number leaves the settings untouched.
            if (!int.TryParse(content, NumberStyles.Integer, CultureInfo.InvariantCulture, out int fps))
                return;

            // The value changes in memory before the save, so it stays set even if the save fails.
            SettingsHelper.AppSettings.ScrollerFrameCapFps = fps;
            UpdateScrollPresInfo();
            try
            {
                // Saving runs on a worker thread, and the log line is written only after the save
                // succeeds.
                await Task.Run(() => SettingsHelper.SaveAppSettings());
                PlayerErrorHelper.WriteLogInfo($"[AN-S3] ScrollerFrameCapFps réglé sur {fps} — effectif au prochain démarrage");
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("ConfigViewNext.CmbFrameCap_Changed CATCHED", ex);
            }
        }

        /// <summary>
        /// Applique à chaud (sans persistance) les bascules de recette fluidité
        /// puis recharge l'écran principal.
        /// </summary>
        private async void FluidityRecette_Changed(object sender, RoutedEventArgs e)
        {
            if (_suppressToggleInit || SettingsHelper.AppSettings == null)
                return;

            // A null or unchecked toggle gives "Off".
            string composition = (tglCompositionScroll?.IsChecked ?? false) ? "On" : "Off";
            string hideBackdrop = (tglHideBackdrop?.IsChecked ?? false) ? "On" : "Off";
            SettingsHelper.AppSettings.ScrollerCompositionOffset = composition;
            // Both values are written only to the in-memory settings and are never saved here.
            SettingsHelper.AppSettings.HideMainViewBackdrop = hideBackdrop;
            UpdateFluidityRecetteInfo();
            try
            {
                PlayerErrorHelper.WriteLogInfo($"[RECETTE-FLUIDITE] composition={composition} logoMasque={hideBackdrop} → rechargement d'écran (à chaud, non persisté)");
                MainView mainView = WindowHelper.GetMainView();
                // The screen is reloaded only when a main view is found. The new settings stay in
                // memory either way.
                if (mainView != null)
                    await mainView.ReloadScreen();
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("ConfigViewNext.FluidityRecette_Changed CATCHED", ex);
            }
        }
    }
}
