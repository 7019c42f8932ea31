/*
 * A test window for ticket rendering that turns an inscription id into a ticket URL and wraps it
 * in a render-handler URL on the chosen server. It downloads the resulting PNG over HTTP, shows it
 * as an Avalonia bitmap and measures how much of the width is inked using SkiaSharp. The same
 * bytes are handed to the print manager, whose PrintEndReach event reports the outcome back on the
 * UI thread. The _lastPng cache is shared by both buttons and cleared whenever either input text
 * changes. Closing unsubscribes from the manager and destroys its web view.
 */
using Avalonia.Controls;
using Avalonia.Threading;
using SyleTia.Classes;
using SyleTia.Classes.Helper;
using SyleTia.Classes.Printer;
using SkiaSharp;
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace SyleTia
{
    /// <summary>
    /// Fenêtre de test du rendu ticket.
    /// Récupère le PNG depuis le handler de rendu, l'affiche dans l'aperçu,
    /// et l'envoie au gestionnaire d'impression.
    /// </summary>
    public partial class WindowTicketTest : Window
    {
        /// <summary>
        /// One static client is shared by all instances and has no timeout of its own; each request
        /// is limited instead by the 30-second token in FetchPngAsync.
        /// </summary>
        private static readonly HttpClient _httpClient = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        private readonly PrintFromBrowserManager _printerManager;
        /// <summary>
        /// Null means nothing is cached; Preview or Print fill it and the TextChanged handlers
        /// clear it.
        /// </summary>
        private byte[] _lastPng;       // PNG en cache pour l'imprimer sans re-télécharger

        public WindowTicketTest()
        {
            InitializeComponent();

            WindowHelper.ApplySecondaryWindowPolicy(this);
            WindowHelper.ActivateOtherWdw(this);

            _printerManager              = new PrintFromBrowserManager();
            // Removed again in OnClosed, so a closed window no longer receives print results.
            _printerManager.PrintEndReach += OnPrintEnd;

            Closed += OnClosed;

            // Réinitialiser le cache PNG quand l'utilisateur change la source ou l'idInscription
            TxtIdInscription.TextChanged += (_, _) => { _lastPng = null; };
            // Without these resets, Print would send the ticket fetched for the previous id or
            // server.
            TxtRenderServer.TextChanged  += (_, _) => { _lastPng = null; };

            ShowContext();
        }

        private void ShowContext()
        {
            // Pré-remplit le serveur avec le ServerRoot de la config
            TxtRenderServer.Text = AppContextParams.ServerRoot;
            LblServer.Text = $"Source ticket (Ticket.aspx) : {AppContextParams.ServerRoot}";

            bool doc   = SettingsHelper.AppSettings?.PrinterModeDocument ?? false;
            // Falls back to 72 mm when the settings object is null.
            int  mm    = SettingsHelper.AppSettings?.PrinterPaperWidthMm ?? 72;
            string tx  = PrintFromBrowserManager.GetEffectiveTransport();
            LblParams.Text = $"Largeur : {(doc ? "A4 (document)" : $"{mm} mm")}   ·   Transport : {tx}";
        }

        // -------------------------------------------------------------------
        // Construction de l'URL du ticket
        // Param unique : idInscription
        //   -1 (défaut, saisie invalide ou 0)
        //   id > 0      → ticket d'une inscription spécifique
        // -------------------------------------------------------------------
        private string BuildTicketUrl()
        {
            // Blank, unparsable or zero input becomes -1, e.g. "abc" → -1 and " 42 " → 42; a
            // signed value such as "-5" parses and is kept as -5.
            if (!long.TryParse(TxtIdInscription.Text?.Trim(), out long id) || id == 0)
                id = -1;

            // The second argument is always the empty string here.
            return PlayerApiHelper.BuildPrintTicketUrl(id, string.Empty);
        }

        // -------------------------------------------------------------------
        // Construction de l'URL du handler de rendu
        // -------------------------------------------------------------------
        private string BuildHandlerUrl(string ticketUrl)
        {
            string server = TxtRenderServer.Text?.Trim();
            // A blank field falls back to the configured ServerRoot, so a URL can always be built.
            if (string.IsNullOrWhiteSpace(server))
                server = AppContextParams.ServerRoot;

            return PrintFromBrowserManager.BuildHandlerTicketUrl(server, ticketUrl);
        }

        // -------------------------------------------------------------------
        // Téléchargement du PNG via le handler de rendu
        // -------------------------------------------------------------------
        private async Task<byte[]> FetchPngAsync()
        {
            string ticketU = BuildTicketUrl();
            string handlerU = BuildHandlerUrl(ticketU);
            using CancellationTokenSource cts = new CancellationTokenSource(TimeSpan.FromSeconds(30));
            // A non-success status or the 30-second cancellation throws, and both callers catch
            // and display it; ConfigureAwait(true) resumes on the UI context, so controls can be
            // touched afterwards.
            return await _httpClient.GetByteArrayAsync(handlerU, cts.Token).ConfigureAwait(true);
        }

        private static Task<Avalonia.Media.Imaging.Bitmap> DecodeBitmapAsync(byte[] png)
        {
            // Decoding runs on a worker thread so large PNGs don't block the UI; the stream is
            // disposed once the constructor returns.
            return Task.Run(() =>
            {
                using MemoryStream ms = new MemoryStream(png);
                return new Avalonia.Media.Imaging.Bitmap(ms);
            });
        }

        // -------------------------------------------------------------------
        // Bouton : Aperçu
        // -------------------------------------------------------------------
        private async void BtnPreview_Click(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            // Both buttons stay disabled until finally, so a preview and a print cannot overlap or
            // race on _lastPng.
            SetBusy(true);
            TxtInfo.Text = "Récupération du ticket…";
            TxtStatus.Text = string.Empty;

            try
            {
                byte[] png = await FetchPngAsync();
                // HTTP errors have already thrown by this point, so this branch only catches an
                // empty body.
                if (png == null || png.Length == 0)
                {
                    TxtInfo.Text = "PNG vide (serveur injoignable ?).";
                    return;
                }

                // Cached before decoding, so if decoding fails, Print can still reuse these bytes.
                _lastPng = png;   // mettre en cache pour le bouton Imprimer

                // Afficher dans l'Image
                ImgTicket.Source = await DecodeBitmapAsync(png).ConfigureAwait(true);

                // Mesurer le contenu en arrière-plan
                var (w, h, pct) = await Task.Run(() => MeasureContent(png)).ConfigureAwait(true);
                // Example: a 576 px PNG inked from x=40 to x=535 spans 496 px → 86 %, which
                // reaches the 85 % threshold and shows the full-width mark.
                TxtInfo.Text       = $"PNG {w}×{h} px   ·   contenu ≈ {pct} % de la largeur" +
                                     (pct >= 85 ? "   ✓ pleine largeur" : "   ⚠ contenu étroit/centré");
                TxtInfo.Foreground = pct >= 85 ? Avalonia.Media.Brushes.Green : Avalonia.Media.Brushes.DarkOrange;
            }
            catch (Exception ex)
            {
                // Covers timeouts, HTTP failures and decode errors alike; only the message text is
                // shown.
                TxtInfo.Text       = $"Erreur aperçu : {ex.Message}";
                TxtInfo.Foreground = Avalonia.Media.Brushes.Red;
            }
            finally
            {
                SetBusy(false);
            }
        }

        // -------------------------------------------------------------------
        // Bouton : Imprimer
        //   Si PNG déjà en cache (après Aperçu) → on réutilise sans re-télécharger
        //   Sinon on le télécharge et on l'affiche avant l'impression.
        // -------------------------------------------------------------------
        private async void BtnPrint_Click(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            // The "in progress" status stays until OnPrintEnd replaces it or an exception does.
            SetBusy(true);
            TxtStatus.Text       = "Impression en cours…";
            TxtStatus.Foreground = Avalonia.Media.Brushes.Gray;

            try
            {
                // Réutiliser le PNG déjà affiché si disponible
                byte[] png = _lastPng;
                // No cached PNG (Preview never ran, or an input changed since), so fetch now.
                if (png == null || png.Length == 0)
                {
                    png = await FetchPngAsync();
                    if (png == null || png.Length == 0)
                    {
                        TxtStatus.Text       = "✗ PNG vide (serveur de rendu injoignable ?)";
                        TxtStatus.Foreground = Avalonia.Media.Brushes.Red;
                        return;
                    }
                    _lastPng = png;
                    // The preview is updated so the image on screen matches what is printed.
                    ImgTicket.Source = await DecodeBitmapAsync(png).ConfigureAwait(true);
                }

                // The awaited call only starts the print; the final success or failure arrives
                // through PrintEndReach.
                await _printerManager.PrintImageBytesAsync(png).ConfigureAwait(true);
            }
            catch (Exception ex)
            {
                TxtStatus.Text       = $"Erreur impression : {ex.Message}";
                TxtStatus.Foreground = Avalonia.Media.Brushes.Red;
            }
            finally
            {
                SetBusy(false);
            }
        }

        // -------------------------------------------------------------------
        // Résultat impression
        // -------------------------------------------------------------------
        private void OnPrintEnd(object? sender, PrintFromBrowserArgs args)
        {
            // The event may be raised off the UI thread, so the status update is queued onto the
            // dispatcher.
            Dispatcher.UIThread.Post(() =>
            {
                // Null args count as a failure with an empty message.
                bool ok = args?.IsOk ?? false;
                TxtStatus.Text       = (ok ? "✓ " : "✗ ") + (args?.Message ?? string.Empty);
                TxtStatus.Foreground = ok ? Avalonia.Media.Brushes.Green : Avalonia.Media.Brushes.Red;
            });
        }

        // -------------------------------------------------------------------
        // Utilitaires
        // -------------------------------------------------------------------
        private void SetBusy(bool busy)
        {
            BtnPreview.IsEnabled = !busy;
            BtnPrint.IsEnabled   = !busy;
        }

        /// <summary>
        /// Mesure la largeur effective du contenu dessiné sur le PNG.
        /// Bord gauche = premier pixel non-blanc, bord droit = dernier.
        /// Retourne (largeur totale, hauteur, pourcentage rempli 0-100).
        /// </summary>
        private static (int width, int height, int pct) MeasureContent(byte[] png)
        {
            using SKBitmap bmp = SKBitmap.Decode(png);
            // SKBitmap.Decode returns null for bytes it cannot decode, which yields (0, 0, 0).
            if (bmp == null || bmp.Width == 0)
                return (0, 0, 0);

            int w = bmp.Width, h = bmp.Height;
            // Starting with left at w and right at -1 means the first inked pixel moves both
            // bounds; if none is found, right < left.
            int left = w, right = -1;

            // Only even rows are scanned, which halves the work; content that lies only on odd
            // rows is not seen.
            for (int y = 0; y < h; y += 2)          // 1 ligne sur 2 suffit
            {
                for (int x = 0; x < w; x++)
                {
                    SKColor px = bmp.GetPixel(x, y);
                    // A pixel counts as content when any channel is below 245, so near-white such
                    // as (250,250,250) is ignored.
                    if (px.Red < 245 || px.Green < 245 || px.Blue < 245)
                    {
                        if (x < left)  left  = x;
                        if (x > right) right = x;
                    }
                }
            }

            // Example: w=576, left=10, right=565 → 556×100/576 = 96.5 → 97; with no content found,
            // the result is 0.
            int pct = right >= left ? (int)Math.Round((right - left + 1) * 100.0 / w) : 0;
            return (w, h, pct);
        }

        // -------------------------------------------------------------------
        // Fermeture
        // -------------------------------------------------------------------
        private void BtnClose_Click(object sender, Avalonia.Interactivity.RoutedEventArgs e)
            => Close();

        protected override void OnClosing(WindowClosingEventArgs e)
        {
            base.OnClosing(e);
            // Runs after the base closing logic and undoes the ActivateOtherWdw call made in the
            // constructor.
            WindowHelper.ResetFromOtherWdw(this);
        }

        private void OnClosed(object sender, EventArgs e)
        {
            _printerManager.PrintEndReach -= OnPrintEnd;
            // Unsubscribe first, then release the manager's web view, because this window created
            // the manager and owns it.
            _printerManager.DestroyWebView();
        }
    }
}
