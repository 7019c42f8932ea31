/*
 * Prints ticket images, taking the printer transport and target from the app settings and
 * reporting outcomes through PrintEndReach as a message, a delay in milliseconds and a success
 * flag. LaunchPrintingProcessAsync gets the PNG from a local HTML renderer, when enabled and not
 * shut off by the failure breaker, or else downloads it from the server's ticket handler.
 * LaunchLocalPrintingProcessAsync renders locally only and hands the image to
 * PrintImageBytesAsync. Both paths end in PrintSerializedWithTimeoutAsync, which runs one job at a
 * time. The semaphore, HttpClient, failure counter and breaker flag are static and shared by all
 * instances.
 */
using SyleTia.Classes.Helper;
using Avalonia.Controls;
using System;
using System.Linq.Expressions;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using SyleTia.Classes.Abstractions;
using SyleTia.Classes.Platform.Print;
using SyleTia.Classes.Print.EscPos;
using LorsaRo.Models.Shared;

namespace SyleTia.Classes.Printer
{
    public class PrintFromBrowserManager
    {
        // Délai du jeton d'annulation transmis à l'imprimante, puis délai dur accordé au job d'impression complet :
        // une impression qui dépasse est abandonnée.
        private const int PrintTokenTimeoutSeconds = 45;
        /// <summary>
        /// The hard cap is 5 s above the token timeout, so a printer that honours its token has 45
        /// s to finish and 5 more to stop before the job is abandoned.
        /// </summary>
        private const int PrintHardCapSeconds = 50;

        // Circuit-breaker du rendu LOCAL : apres N echecs consecutifs, le rendu local est coupé pour la session
        // (= bascule definitive sur le PNG serveur tant que l'app ne redemarre pas).
        private static int _localRenderConsecutiveFailures;
        /// <summary>
        /// Example: three renders in a row that throw or return nothing open the circuit on the
        /// third. A successful render in between resets the count to 0, so fail, fail, success,
        /// fail counts only 1.
        /// </summary>
        private const int LocalRenderCircuitBreakerThreshold = 3;
        /// <summary>
        /// 0 while local rendering is allowed, 1 once opened; it is an int so that
        /// Interlocked.CompareExchange can set it. Only RecordLocalRenderFailure writes it, and
        /// nothing here sets it back to 0.
        /// </summary>
        private static int _localRenderCircuitOpen;

        // Impression serialisée : un seul job imprimante à la fois.
        private static readonly SemaphoreSlim _printGate = new SemaphoreSlim(1, 1);

        // instance HttpClient partagée, timeout désactivé : le CancellationToken par requête fait foi
        private static readonly HttpClient _httpClient = new() { Timeout = Timeout.InfiniteTimeSpan };

        /// <summary>
        /// Multiplied by 1000 into MsDelay on some guard outcomes; with the default 4 these report
        /// 4000.
        /// </summary>
        private int _mindelayinsecondes = 4;
        public int Mindelayinsecondes
        {
            get { return _mindelayinsecondes; }
            set { _mindelayinsecondes = value; }
        }

        /// <summary>
        /// Raised on every return path of the three public print methods, often after an await with
        /// ConfigureAwait(false), so handlers may run on a thread-pool thread rather than the UI
        /// thread.
        /// </summary>
        public event EventHandler<PrintFromBrowserArgs> PrintEndReach;

        public PrintFromBrowserManager()
        {
        }

        /// <summary>
        /// Fournit le <see cref="IImagePrinter"/> Android.
        /// </summary>
        public static Func<IImagePrinter> AndroidImagePrinterFactory { get; set; }

        /// <summary>
        /// Fournit le rendu <i>HTML → image</i> local. <c>null</c> lorsque la plateforme n'en dispose pas.
        /// </summary>
        public static Func<IHtmlToImageRenderer> HtmlToImageRendererFactory { get; set; }

        /// <summary>
        /// Transport imprimante configuré ; à défaut, Bluetooth sur Android et spouleur Windows ailleurs.
        /// </summary>
        public static string GetEffectiveTransport()
        {
            // Settings may be null; a null, empty or blank transport falls back to the platform
            // default.
            string configured = SettingsHelper.AppSettings?.PrinterTransport;
            if (!string.IsNullOrWhiteSpace(configured))
                return configured;

            return OperatingSystem.IsAndroid() ? "Bluetooth" : "WindowsSpooler";
        }

        private static IImagePrinter CreateImagePrinter()
        {
            string transport = GetEffectiveTransport();

            // Transport names match exactly and case-sensitively. Any other value, and
            // WindowsSpooler off Windows, drops through to the Linux and then Android checks
            // below. Example: on Android with transport WindowsSpooler the Android factory is
            // used, while with the default Bluetooth transport it is not. Null means no printer is
            // available for this platform and transport.
            switch (transport)
            {
                case "Tcp":
                    return new EscPosTcpImagePrinter(BuildEscPosOptions());

                case "Bluetooth":
                    return new EscPosBluetoothImagePrinter(options: BuildEscPosOptions());

                case "WindowsSpooler":
                default:
                    if (OperatingSystem.IsWindows())
                        return new WindowsImagePrinter();
                    break;
            }

            if (OperatingSystem.IsLinux())
                return new LinuxImagePrinter();

            if (OperatingSystem.IsAndroid() && AndroidImagePrinterFactory != null)
                return AndroidImagePrinterFactory();

            return null;
        }

        /// <summary>
        /// Construit les options ESC/POS depuis les settings (AppSettings.Printer*).
        /// Valeurs par défaut : 80 mm, CutPaper=true, PartialCut=true, Dialect=EscPos.
        /// </summary>
        public static EscPosOptions BuildEscPosOptions()
        {
            SELNONORAppSettings settings = SettingsHelper.AppSettings;

            // Missing settings give 80 mm, which WidthDotsFromMm turns into 576 dots; 58 mm would
            // give 384.
            int widthMm = settings?.PrinterPaperWidthMm ?? 80;

            int widthDots = ThermalTicketMetrics.WidthDotsFromMm(widthMm);

            PrinterDialect dialect = ParseDialect(settings?.PrinterDialect);

            return new EscPosOptions
            {
                TargetWidthDots = widthDots,
                CutPaper = settings?.PrinterCutPaper ?? true,
                PartialCut = settings?.PrinterPartialCut ?? true,
                Dialect = dialect
            };
        }

        private static PrinterDialect ParseDialect(string dialect)
        {
            // Only StarPrnt or Star, in any letter case, select the Star dialect; blank and
            // unknown names fall back to ESC/POS.
            if (string.IsNullOrWhiteSpace(dialect)) return PrinterDialect.EscPos;

            if (dialect.Equals("StarPrnt", StringComparison.OrdinalIgnoreCase)
                || dialect.Equals("Star", StringComparison.OrdinalIgnoreCase))
            {
                return PrinterDialect.StarPrnt;
            }

            return PrinterDialect.EscPos;
        }

        private static string ResolvePrinterTarget(string transport)
        {
            // Tcp and Bluetooth use the configured target, empty when unset. Every other transport
            // asks AKPrinterManagement for the default printer, whose result the callers compare
            // with [None].
            if (transport == "Tcp" || transport == "Bluetooth")
                return SettingsHelper.AppSettings?.PrinterTarget ?? string.Empty;

            return AKPrinterManagement.GetDefaultPrinter();
        }

        public void DestroyWebView()
        {
        }

        public async Task LaunchPrintingProcessAsync(string url, bool disallowPrint = false)
        {
            // Transport, target and image printer are resolved before the argument checks, and
            // started feeds the elapsed milliseconds reported later.
            DateTime started = DateTime.UtcNow;
            string transport = GetEffectiveTransport();
            string printer = ResolvePrinterTarget(transport);
            IImagePrinter imagePrinter = CreateImagePrinter();

            // Each guard below waits 3 s before reporting, except the missing image printer case.
            // No URL reports failure with Mindelayinsecondes*1000, disallowPrint reports success
            // with 0, and no printer reports success with Mindelayinsecondes*1000.
            if (string.IsNullOrEmpty(url))
            {
                await Task.Delay(3000).ConfigureAwait(false); // 3 secondes
                PrintEndReach?.Invoke(this, new PrintFromBrowserArgs("KO No ticket", Mindelayinsecondes * 1000, false));
                return;
            }

            if (disallowPrint)
            {
                await Task.Delay(3000).ConfigureAwait(false); // 3 secondes
                PrintEndReach?.Invoke(this, new PrintFromBrowserArgs("No Print Asked", 0, true));
                return;
            }

            // Garde "aucune imprimante configurée".
            bool spoolerNone = transport == "WindowsSpooler" && printer != null && printer.Equals("[None]");
            bool emptyTarget = (transport == "Tcp" || transport == "Bluetooth")
                               && string.IsNullOrWhiteSpace(printer);

            if (spoolerNone || emptyTarget)
            {
                await Task.Delay(3000).ConfigureAwait(false);
                PrintEndReach?.Invoke(this, new PrintFromBrowserArgs("OK No Printer", Mindelayinsecondes * 1000, true));
                return;
            }

            // Checked only after the no-printer guard, so an unconfigured target reports OK No
            // Printer even where no IImagePrinter exists.
            if (imagePrinter == null)
            {
                PrintEndReach?.Invoke(this,
                    new PrintFromBrowserArgs($"No IImagePrinter implementation for transport='{transport}' on this platform",
                        Mindelayinsecondes * 1000, false));
                return;
            }

            PlayerErrorHelper.WriteLogInfo($"LaunchPrintingProcessAsync url={url} transport={transport} target={printer}");

            try
            {
                // The bytes come either from local rendering or from a download with a 30 s token.
                // A download error or cancellation lands in the catch below, and its message
                // becomes the event message.
                byte[] pngBytes = await GetTicketPngAsync(url).ConfigureAwait(false);

                if (pngBytes == null || pngBytes.Length == 0)
                {
                    PrintEndReach?.Invoke(this,
                        new PrintFromBrowserArgs("Empty ticket image", (int)(DateTime.UtcNow - started).TotalMilliseconds, false));
                    return;
                }

                bool ok = await PrintSerializedWithTimeoutAsync(imagePrinter, pngBytes, printer).ConfigureAwait(false);

                PrintEndReach?.Invoke(this,
                    new PrintFromBrowserArgs(ok ? "Printing succeeded" : "Print failed",
                        (int)(DateTime.UtcNow - started).TotalMilliseconds, ok));
            }
            catch (Exception ex)
            {
                PrintEndReach?.Invoke(this,
                    new PrintFromBrowserArgs(ex.Message, (int)(DateTime.UtcNow - started).TotalMilliseconds, false));
                PlayerErrorHelper.SendError("LaunchPrintingProcessAsync ERROR", ex);
            }

            // Reached after a completed print or a caught exception, but not after the empty-image
            // return.
            PlayerErrorHelper.WriteLogInfo("LaunchPrintingProcessAsync<<<");
        }

        /// <summary>
        /// Rendu LOCAL du ticket client : l'URL HTML du ticket est rendue en image PNG par le
        /// <see cref="IHtmlToImageRenderer"/> de la plateforme, puis imprimée via <see cref="PrintImageBytesAsync"/>.
        /// </summary>
        public async Task LaunchLocalPrintingProcessAsync(string ticketHtmlUrl)
        {
            DateTime started = DateTime.UtcNow;

            // Unlike GetTicketPngAsync, this path ignores PrinterLocalRender and the failure
            // breaker, never updates the failure count and has no server fallback.
            IHtmlToImageRenderer renderer = HtmlToImageRendererFactory?.Invoke();

            if (renderer == null)
            {
                PrintEndReach?.Invoke(this,
                    new PrintFromBrowserArgs("Rendu local indisponible sur cette plateforme (spike Android)", 0, false));
                return;
            }

            if (string.IsNullOrWhiteSpace(ticketHtmlUrl))
            {
                PrintEndReach?.Invoke(this, new PrintFromBrowserArgs("KO No ticket (local)", 0, false));
                return;
            }

            // La largeur capturée suit la largeur papier configurée.
            int widthDots = ThermalTicketMetrics.WidthDotsFromMm(SettingsHelper.AppSettings?.PrinterPaperWidthMm ?? 80);

            PlayerErrorHelper.WriteLogInfo($"LaunchLocalPrintingProcessAsync url={ticketHtmlUrl} widthDots={widthDots}");

            try
            {
                using CancellationTokenSource captureCts = new CancellationTokenSource(TimeSpan.FromSeconds(25));

                // The renderer gets a token cancelled after 25 s and the dot width from the paper
                // setting, for example 576 for the 80 mm default.
                byte[] pngBytes = await renderer.RenderUrlToPngAsync(ticketHtmlUrl, widthDots, captureCts.Token).ConfigureAwait(false);

                if (pngBytes == null || pngBytes.Length == 0)
                {
                    PrintEndReach?.Invoke(this,
                        new PrintFromBrowserArgs("Rendu local KO (image vide)", (int)(DateTime.UtcNow - started).TotalMilliseconds, false));
                    return;
                }

                // PrintImageBytesAsync raises the final PrintEndReach itself, so nothing is raised
                // here on success.
                await PrintImageBytesAsync(pngBytes).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                PrintEndReach?.Invoke(this,
                    new PrintFromBrowserArgs($"Rendu local exception : {ex.Message}", (int)(DateTime.UtcNow - started).TotalMilliseconds, false));
                PlayerErrorHelper.SendError("LaunchLocalPrintingProcessAsync ERROR", ex);
            }
        }

        /// <summary>
        /// Impression d'une image PNG déjà rendue. Réutilise le même chemin que <see cref="LaunchPrintingProcessAsync"/>
        /// (imagePrinter + garde "imprimante configurée" + sémaphore + délai dur) — seule la source des bytes change.
        /// </summary>
        public async Task PrintImageBytesAsync(byte[] pngBytes)
        {
            // Same guards as LaunchPrintingProcessAsync but without the 3 s waits. The image check
            // comes after the printer checks, so empty bytes with no printer still report OK No
            // Printer.
            DateTime started = DateTime.UtcNow;
            string transport = GetEffectiveTransport();
            string printer = ResolvePrinterTarget(transport);
            IImagePrinter imagePrinter = CreateImagePrinter();

            bool spoolerNone = transport == "WindowsSpooler" && printer != null && printer.Equals("[None]");
            bool emptyTarget = (transport == "Tcp" || transport == "Bluetooth")
                               && string.IsNullOrWhiteSpace(printer);

            if (spoolerNone || emptyTarget)
            {
                PrintEndReach?.Invoke(this, new PrintFromBrowserArgs("OK No Printer", Mindelayinsecondes * 1000, true));
                return;
            }

            if (imagePrinter == null)
            {
                PrintEndReach?.Invoke(this,
                    new PrintFromBrowserArgs($"No IImagePrinter implementation for transport='{transport}' on this platform",
                        Mindelayinsecondes * 1000, false));
                return;
            }

            if (pngBytes == null || pngBytes.Length == 0)
            {
                PrintEndReach?.Invoke(this, new PrintFromBrowserArgs("Empty ticket image", 0, false));
                return;
            }

            try
            {
                bool ok = await PrintSerializedWithTimeoutAsync(imagePrinter, pngBytes, printer).ConfigureAwait(false);

                PrintEndReach?.Invoke(this,
                    new PrintFromBrowserArgs(ok ? "Printing succeeded" : "Print failed",
                        (int)(DateTime.UtcNow - started).TotalMilliseconds, ok));
            }
            catch (Exception ex)
            {
                PrintEndReach?.Invoke(this,
                    new PrintFromBrowserArgs(ex.Message, (int)(DateTime.UtcNow - started).TotalMilliseconds, false));
                PlayerErrorHelper.SendError("PrintImageBytesAsync ERROR", ex);
            }
        }

        /// <summary>
        /// Impression serialisée avec delai dur, partagée par le chemin serveur (<see cref="LaunchPrintingProcessAsync"/>) et le
        /// rendu local (<see cref="LaunchLocalPrintingProcessAsync"/>).
        /// </summary>
        private static async Task<bool> PrintSerializedWithTimeoutAsync(IImagePrinter imagePrinter, byte[] pngBytes, string printer)
        {
            // The wait has no timeout, so jobs queue here behind the running one.
            await _printGate.WaitAsync().ConfigureAwait(false);

            try
            {
                // Not in a using block: after a timeout the abandoned print may still read the
                // token, so disposal moves to the continuation below. On success the source is
                // disposed right after the result.
                CancellationTokenSource printCts = new CancellationTokenSource(TimeSpan.FromSeconds(PrintTokenTimeoutSeconds));

                Task<bool> printTask = imagePrinter.PrintAsync(pngBytes, printer, printCts.Token);

                try
                {
                    // WaitAsync throws TimeoutException after 50 s while printTask keeps running.
                    // Any exception from PrintAsync itself is rethrown to the caller's catch.
                    bool ok = await printTask.WaitAsync(TimeSpan.FromSeconds(PrintHardCapSeconds)).ConfigureAwait(false);
                    printCts.Dispose();
                    return ok;
                }
                catch (TimeoutException)
                {
                    printCts.Cancel();

                    // Reading t.Exception marks a later fault as observed, so it is not raised as
                    // unobserved. The token source is disposed only once the print task ends.
                    _ = printTask.ContinueWith(t =>
                    {
                        _ = t.Exception;
                        printCts.Dispose();
                    }, TaskScheduler.Default);

                    PlayerErrorHelper.SendError("PrintFromBrowser: impression au-delà du délai maximal",
                        new TimeoutException($"PrintAsync > {PrintHardCapSeconds}s (imprimante bloquée ?) target={printer}"));
                    return false;
                }
            }
            finally
            {
                // Released in every case, including right after a timeout, so the next queued job
                // may start while the abandoned one is still finishing.
                _printGate.Release();
            }
        }

        private static void RecordLocalRenderSuccess()
        {
            // Interlocked because the counter is static and shared by concurrent prints from any
            // instance.
            Interlocked.Exchange(ref _localRenderConsecutiveFailures, 0);
        }

        private static void RecordLocalRenderFailure(string reason)
        {
            int failures = Interlocked.Increment(ref _localRenderConsecutiveFailures);

            // The counter keeps rising past the threshold, but CompareExchange flips the flag from
            // 0 to 1 only once, so the error is sent a single time per session.
            if (failures >= LocalRenderCircuitBreakerThreshold && Interlocked.CompareExchange(ref _localRenderCircuitOpen, 1, 0) == 0)
            {
                // Log unique à l'ouverture du circuit.
                PlayerErrorHelper.SendError(
                    $"PrintFromBrowser: rendu local DÉSACTIVÉ pour le reste de la session après {failures} échecs consécutifs ({reason}) — bascule PNG serveur systématique");
            }
        }

        private static async Task<byte[]> GetTicketPngAsync(string ticketUrl)
        {
            // Rendu local du ticket, piloté par PrinterLocalRender. Off, circuit ouvert, pas de renderer
            // ou rendu vide/KO → fallback = PNG serveur (HandlerTicket).
            if ((SettingsHelper.AppSettings?.PrinterLocalRender ?? false) && _localRenderCircuitOpen == 0)
            {
                IHtmlToImageRenderer renderer = HtmlToImageRendererFactory?.Invoke();

                if (renderer != null)
                {
                    // La largeur rendue suit la largeur papier configurée.
                    int widthDots = ThermalTicketMetrics.WidthDotsFromMm(SettingsHelper.AppSettings?.PrinterPaperWidthMm ?? 80);

                    try
                    {
                        using CancellationTokenSource captureCts = new CancellationTokenSource(TimeSpan.FromSeconds(25));

                        byte[] localPng = await renderer.RenderUrlToPngAsync(ticketUrl, widthDots, captureCts.Token).ConfigureAwait(false);

                        // A null or empty image counts as a failure, just like an exception.
                        if (localPng != null && localPng.Length > 0)
                        {
                            RecordLocalRenderSuccess();
                            PlayerErrorHelper.WriteLogInfo($"GetTicketPng: rendu LOCAL OK ({localPng.Length} o)");
                            return localPng;
                        }
                        else
                        {
                            PlayerErrorHelper.WriteLogInfo("GetTicketPng: rendu local vide → fallback PNG serveur");
                            RecordLocalRenderFailure("rendu vide");
                        }

                    }
                    catch (Exception ex)
                    {
                        PlayerErrorHelper.SendError("GetTicketPng: rendu local échoué → fallback PNG serveur", ex);
                        RecordLocalRenderFailure($"exception {ex.GetType().Name}");
                    }
                }
            }

            return await DownloadTicketImageAsync(ticketUrl).ConfigureAwait(false);
        }

        private static async Task<byte[]> DownloadTicketImageAsync(string ticketUrl)
        {
            // ServerRoot supplies the base. The shared HttpClient has no timeout of its own, so
            // this 30 s token is the only limit on the download.
            string fullHandlerUrl = BuildHandlerTicketUrl(AppContextParams.ServerRoot, ticketUrl);

            using CancellationTokenSource cts = new CancellationTokenSource(TimeSpan.FromSeconds(30));

            return await _httpClient.GetByteArrayAsync(fullHandlerUrl, cts.Token).ConfigureAwait(false);
        }

        /// <summary>
        /// renderServerRoot must not be null. Example: root srv/ and ticket a?b=1 give
        /// srv/httphandlers/HandlerTicket.ashx?url=a%3Fb%3D1. The encoding keeps the ticket's own
        /// query inside the url parameter.
        /// </summary>
        public static string BuildHandlerTicketUrl(string renderServerRoot, string ticketUrl)
        {
            return renderServerRoot.TrimEnd('/') + "/httphandlers/HandlerTicket.ashx?url=" + System.Net.WebUtility.UrlEncode(ticketUrl);
        }
    }

    /// <summary>
    /// MsDelay depends on the path: the elapsed time for print attempts, and
    /// Mindelayinsecondes*1000 or 0 for guard outcomes. IsOk is also true for No Print Asked and OK
    /// No Printer, where nothing printed.
    /// </summary>
    public class PrintFromBrowserArgs : EventArgs
    {
        private string _message;
        private int _msdelay;
        /// <summary>
        /// The true default is always replaced by the constructor argument.
        /// </summary>
        private bool _isok = true;

        public PrintFromBrowserArgs(string message, int msdelay, bool isok)
        {
            Message = message;
            MsDelay = msdelay;
            IsOk = isok;
        }

        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }

        public int MsDelay
        {
            get { return _msdelay; }
            set { _msdelay = value; }
        }

        public bool IsOk
        {
            get { return _isok; }
            set { _isok = value; }
        }
    }
}
