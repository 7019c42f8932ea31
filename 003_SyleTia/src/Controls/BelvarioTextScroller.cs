/*
 * Gathers ticker text from several sources, turns it into inline XAML with downloaded inline
 * images, builds a TextBlock-based visual and hands it to a MarqueeScroller engine that moves it
 * across the canvas. When the control loads, content is prepared with growing retry delays until
 * the engine exists. After that, the engine's PrefetchReached and CycleCompleted events start
 * background refreshes. A refresh result is parked in _pending and swapped in only when a scroll
 * cycle ends. Text fetching, regex work and downloads run off the UI thread, while parsing,
 * measuring and rasterizing are marshalled onto it. The Interlocked flags _initialLoadInFlight and
 * _refreshInFlight allow at most one initial load and one refresh at a time, and OnKill detaches
 * the engine and disposes the current and pending rasters.
 */
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Layout;
using Avalonia.Media;
using LorveRia.Controller;
using LorveRia.Widget;
using LorsaRo.Extensions;
using SyleTia.Classes;
using SyleTia.Classes.Behavior;
using SyleTia.Classes.Diagnostics;
using SyleTia.Classes.Extensions;
using SyleTia.Classes.Helper;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace SyleTia.Controls
{
    public class BelvarioTextScroller : BelvarioScrollableElement, IDisposable
    {
        /// <summary>
        /// Gives each instance a distinct increasing number taken from the shared static counter;
        /// Interlocked keeps numbers unique even when instances are created on different threads.
        /// It is used only to tag log lines.
        /// </summary>
        private int _scrollerId = Interlocked.Increment(ref _scrollerInstanceCounter);
        private static int _scrollerInstanceCounter = 0;
        /// <summary>
        /// Records whether Initialize started the UI heartbeat, so that OnKill stops it only in
        /// that case and only once.
        /// </summary>
        private bool _heartbeatStarted;

        /// <summary>
        /// Created lazily by EnsureEngine on the first install and set back to null by OnKill; the
        /// initial-load retry loop keeps running while this is null.
        /// </summary>
        private MarqueeScroller _engine;
        /// <summary>
        /// Raster behind the installed visual, owned by this control: it is disposed when
        /// InstallContent replaces it or when OnKill runs.
        /// </summary>
        private MarqueeTileFactory.RasterizedMarqueeContent _currentRaster;
        /// <summary>
        /// Content prepared by a refresh that waits for the end of the current cycle. Every read
        /// and write goes through Interlocked.Exchange, so exactly one party takes each instance
        /// and becomes responsible for disposing its raster.
        /// </summary>
        private PreparedContent _pending;
        /// <summary>
        /// Flag that is 0 when idle and 1 while RefreshContentAsync runs; it is set by
        /// CompareExchange in TryBeginRefresh and cleared in the refresh's finally block.
        /// </summary>
        private int _refreshInFlight;
        /// <summary>
        /// Flag that is 0 when idle and 1 while the Loaded handler runs the retry loop, so a second
        /// Loaded event during that time does nothing.
        /// </summary>
        private int _initialLoadInFlight;
        /// <summary>
        /// Set in BuildXamlStringAsync whenever texts are fetched, even if they turn out empty. It
        /// starts as DateTime.MinValue, so the first NeedRefresh check is due for any interval
        /// other than -1.
        /// </summary>
        private DateTime _lastContentUpdate;

        private TextBlock _txtblock;
        public TextBlock Txtblock { get => _txtblock; set => _txtblock = value; }

        public bool? _displaydefaultsitetext;
        public bool DisplayDefaultSiteText { get { return false; } set { _displaydefaultsitetext = value; } }

        public bool? _displayhorairesitetext;
        /// <summary>
        /// Reads the displayhorairesitetext attribute once and caches it in the nullable field. A
        /// value that bool.TryParse rejects yields false, and an explicit set takes precedence
        /// because the attribute is only consulted while the field has no value.
        /// </summary>
        public bool DisplayHoraireSiteText
        {
            get
            {
                if (WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "displayhorairesitetext") && !_displayhorairesitetext.HasValue)
                {
                    bool.TryParse(ScrollableElement_attributes["displayhorairesitetext"], out bool bValue);
                    _displayhorairesitetext = bValue;
                }
                else if (!_displayhorairesitetext.HasValue) { _displayhorairesitetext = false; }
                return _displayhorairesitetext.GetValueOrDefault();
            }
            set { _displayhorairesitetext = value; }
        }

        private int _timer_RefreshText_interval;
        /// <summary>
        /// Re-reads the timerscrollvalue attribute on every get, so when present it overrides any
        /// value set through the setter. An unparsable value makes TryParse write 0, which makes a
        /// refresh due on every trigger; -1 disables refreshing in NeedRefresh.
        /// </summary>
        public int Timer_RefreshText_interval
        {
            get
            {
                if (WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "timerscrollvalue"))
                {
                    int.TryParse(ScrollableElement_attributes["timerscrollvalue"], out _timer_RefreshText_interval);
                }
                return _timer_RefreshText_interval;
            }
            set { _timer_RefreshText_interval = value; }
        }

        /// <summary>
        /// A value below 1 means not yet resolved; the getter then computes the velocity and stores
        /// it.
        /// </summary>
        private double vitesse = -1d;
        private const double DefaultVelocity = 50d;

        public double Vitesse
        {
            get
            {
                // Resolution starts from 50 px/s and parses the velocity attribute with the
                // invariant culture, so "12.5" gives 12.5 whatever the device culture. A failed
                // parse leaves 0, which Math.Max lifts to 1 px/s. Setting a value below 1 makes
                // the next get resolve it again.
                if (vitesse < 1)
                {
                    double velocity = DefaultVelocity;
                    if (WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "velocity"))
                    {
                        double.TryParse(ScrollableElement_attributes["velocity"], NumberStyles.Float, CultureInfo.InvariantCulture, out velocity);
                    }
                    vitesse = Math.Max(velocity, 1);
                    ScrollerDiag.Log($"[SCROLLER#{_scrollerId}] velocity={vitesse} px/s (server raw={velocity}, bitmap={ShouldUseBitmapMarquee()})");
                }
                return vitesse;
            }
            set { vitesse = value; }
        }

        private string _NewttypeSep = string.Empty;
        /// <summary>
        /// Separator placed between text items: three spaces when scrolling horizontally, an HTML
        /// line break when vertical. It is cached after the first read.
        /// </summary>
        private string NewsTypeSep
        {
            get
            {
                if (string.IsNullOrEmpty(_NewttypeSep))
                {
                    _NewttypeSep = ScrollingDirection == "horizontal" ? HorizontalParagraphSep : "<br />";
                }
                return _NewttypeSep;
            }
        }

        private string _scrollingdirection = string.Empty;
        /// <summary>
        /// Only an attribute equal to "horizontal", compared case-insensitively, selects horizontal
        /// scrolling; a missing or other value gives "vertical". The result is cached after the
        /// first read.
        /// </summary>
        private string ScrollingDirection
        {
            get
            {
                if (string.IsNullOrEmpty(_scrollingdirection))
                {
                    _scrollingdirection = WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "scrollingdirection") && ScrollableElement_attributes["scrollingdirection"].ToLower() == "horizontal"
                        ? "horizontal"
                        : "vertical";
                }
                return _scrollingdirection.ToLower();
            }
        }

        private bool IsHorizontal => ScrollingDirection == "horizontal";

        private string _scrollingtext = string.Empty;
        /// <summary>
        /// An empty value re-reads the scrollingtext attribute, so setting an empty string falls
        /// back to the attribute on the next get.
        /// </summary>
        public string ScrollingText
        {
            get
            {
                if (string.IsNullOrEmpty(_scrollingtext))
                {
                    _scrollingtext = WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "scrollingtext") ? ScrollableElement_attributes["scrollingtext"] : string.Empty;
                }
                return _scrollingtext;
            }
            set { _scrollingtext = value; }
        }

        /// <summary>
        /// Only forwards to the base class; the canvas setup and event wiring happen in the
        /// Initialize override.
        /// </summary>
        public BelvarioTextScroller(Dictionary<string, string> canvas_style, Dictionary<string, string> attributes, string id = null)
            : base(canvas_style, attributes, id)
        {
        }

        /// <summary>
        /// Clipping hides the content while the engine moves it outside the canvas, and turning
        /// layout rounding off keeps fractional positions. The Loaded subscription is what starts
        /// the first content load.
        /// </summary>
        protected override void Initialize()
        {
            ScrollerDiag.Log($"[SCROLLER#{_scrollerId}] Initialize >>> name={Name}");
            base.Initialize();
            ScrollableElementCanvas.ClipToBounds = true;
            ScrollableElementCanvas.UseLayoutRounding = false;
            Loaded += BelvarioTextScroller_Loaded;

            if (ScrollerDiag.Enabled)
            {
                _heartbeatStarted = true;
                UIThreadHeartbeat.Start($"SCROLLER#{_scrollerId}");
            }
        }

        /// <summary>
        /// Runs on every Loaded event. Killed or cancelled controls do nothing, and the
        /// CompareExchange guard lets only one retry loop run. A later Loaded event re-enters the
        /// loop, but the loop exits at once if the engine already exists.
        /// </summary>
        private async void BelvarioTextScroller_Loaded(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            ScrollerDiag.Log($"[SCROLLER#{_scrollerId}] Loaded >>> killed={IsKilled}");
            if (IsKilled || WPFCommon.ApplicationCancelTokenSource.IsCancellationRequested)
            {
                return;
            }
            if (Interlocked.CompareExchange(ref _initialLoadInFlight, 1, 0) != 0)
            {
                return;
            }
            try { await LoadInitialContentWithRetryAsync(); } finally { Interlocked.Exchange(ref _initialLoadInFlight, 0); }
        }

        /// <summary>
        /// Wait times between failed initial loads; once the last entry is reached it is reused for
        /// every later attempt.
        /// </summary>
        private static readonly int[] InitialLoadBackoffMs = { 30000, 60000, 120000 };

        /// <summary>
        /// Keeps preparing content until one attempt yields something installable, the control is
        /// killed, or the application token is cancelled. A null result (empty text or a skipped
        /// draw) and an exception both lead to the back-off wait.
        /// </summary>
        private async Task LoadInitialContentWithRetryAsync()
        {
            for (int attempt = 0; !IsKilled && !WPFCommon.ApplicationCancelTokenSource.IsCancellationRequested && _engine == null; attempt++)
            {
                PreparedContent prepared = null;
                try
                {
                    prepared = await PrepareContentAsync();
                    ScrollerDiag.Log($"[SCROLLER#{_scrollerId}] Loaded prepared={prepared != null} (tentative {attempt + 1})");

                    // Content prepared after a kill has no owner, so its raster is disposed here
                    // instead of being installed.
                    if (IsKilled)
                    {
                        prepared?.Raster?.Dispose();
                        break;
                    }
                    if (prepared != null)
                    {
                        InstallContent(prepared);
                        break;
                    }
                }
                catch (Exception ex)
                {
                    PlayerErrorHelper.SendError($"[SCROLLER#{_scrollerId}] initial load ERROR (tentative {attempt + 1})", ex);
                }

                // The index is clamped to the last entry: attempt 0 waits 30000 ms, attempt 1
                // waits 60000 ms, and attempt 4 uses min(4, 2) = 2, which is 120000 ms.
                int delayMs = InitialLoadBackoffMs[Math.Min(attempt, InitialLoadBackoffMs.Length - 1)];
                ScrollerDiag.Log($"[SCROLLER#{_scrollerId}] initial load vide/échec → retry dans {delayMs}ms (tentative {attempt + 2})");
                // Passing the application token means a shutdown ends the wait at once, and the
                // loop stops instead of retrying.
                try { await Task.Delay(delayMs, WPFCommon.ApplicationCancelTokenSource.Token); }
                catch (OperationCanceledException) { break; }
            }
        }

        /// <summary>
        /// Builds the engine once, using the direction, velocity and composition setting that hold
        /// at that moment; later changes to Vitesse do not reach an existing engine. Both event
        /// subscriptions are removed again in OnKill.
        /// </summary>
        private void EnsureEngine()
        {
            if (_engine != null)
            {
                return;
            }

            _engine = new MarqueeScroller(ScrollableElementCanvas, IsHorizontal, Vitesse, ShouldUseCompositionOffset());
            _engine.PrefetchReached += Engine_PrefetchReached;
            _engine.CycleCompleted += Engine_CycleCompleted;
        }

        /// <summary>
        /// Starts a refresh before the cycle ends, so new content may already be waiting in
        /// _pending when CycleCompleted fires.
        /// </summary>
        private void Engine_PrefetchReached()
        {
            ScrollerDiag.Log($"[SCROLLER#{_scrollerId}] [TRIG] PrefetchReached killed={IsKilled}");
            if (IsKilled || WPFCommon.ApplicationCancelTokenSource.IsCancellationRequested)
            {
                return;
            }
            TryBeginRefresh();
        }

        /// <summary>
        /// Visible content changes only here, at a cycle boundary. Pending content is taken
        /// atomically and installed. When nothing is waiting, a refresh is tried so the next
        /// boundary can pick up its result. A killed control only stops the engine.
        /// </summary>
        private void Engine_CycleCompleted()
        {
            if (IsKilled)
            {
                _engine?.Stop();
                return;
            }
            if (WPFCommon.ApplicationCancelTokenSource.IsCancellationRequested)
            {
                return;
            }

            PreparedContent pending = Interlocked.Exchange(ref _pending, null);
            ScrollerDiag.Log($"[SCROLLER#{_scrollerId}] [TRIG] CycleCompleted pending={pending != null}");
            if (pending != null)
            {
                InstallContent(pending);
            }
            else
            {
                TryBeginRefresh();
            }
        }

        /// <summary>
        /// A refresh starts only if one is due and nothing is already parked. The CompareExchange
        /// on _refreshInFlight lets a single refresh run at a time. The task is not awaited because
        /// RefreshContentAsync handles its own errors and always clears the flag.
        /// </summary>
        private void TryBeginRefresh()
        {
            ScrollerDiag.Log($"[SCROLLER#{_scrollerId}] [TRIG] TryBeginRefresh need={NeedRefresh()} interval={Timer_RefreshText_interval} pendingNull={_pending == null} inflight={_refreshInFlight}");
            if (!NeedRefresh() || _pending != null)
            {
                return;
            }

            if (Interlocked.CompareExchange(ref _refreshInFlight, 1, 0) != 0)
            {
                return;
            }

            _ = RefreshContentAsync();
        }

        /// <summary>
        /// An interval of -1 turns refreshing off. Otherwise the refresh is due once the interval
        /// has elapsed since the last fetch: with 60000 ms and a fetch 45 s ago, 45000 &lt; 60000
        /// gives false. An interval of 0 is always due.
        /// </summary>
        private bool NeedRefresh()
        {
            if (Timer_RefreshText_interval == -1)
            {
                return false;
            }
            return (DateTime.UtcNow - _lastContentUpdate).TotalMilliseconds >= Timer_RefreshText_interval;
        }

        /// <summary>
        /// Prepares new content and parks it in _pending without installing it;
        /// Engine_CycleCompleted installs it.
        /// </summary>
        private async Task RefreshContentAsync()
        {
            try
            {
                var prepared = await PrepareContentAsync();
                if (IsKilled)
                {
                    prepared?.Raster?.Dispose();
                }
                else if (prepared != null)
                {
                    // Replacing an older, never-installed pending result disposes that result's
                    // raster, so only the newest prepared content is kept.
                    Interlocked.Exchange(ref _pending, prepared)?.Raster?.Dispose();
                    // A kill between the first check and the publish would leave content that
                    // OnKill no longer clears, so the slot is emptied again and its raster
                    // disposed.
                    if (IsKilled)
                    {
                        Interlocked.Exchange(ref _pending, null)?.Raster?.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError($"[SCROLLER#{_scrollerId}] RefreshContentAsync ERROR", ex);
            }
            finally
            {
                Interlocked.Exchange(ref _refreshInFlight, 0);
            }
        }

        /// <summary>
        /// Texte, regex et téléchargement des images inline s'exécutent hors UI thread ;
        /// la construction visuelle (parse, mesures, rastérisation) s'exécute sur l'UI thread.
        /// </summary>
        private async Task<PreparedContent> PrepareContentAsync()
        {
            // Building the markup and downloading images continue off the UI thread because of
            // ConfigureAwait(false). BuildVisual is then marshalled to the UI thread at Normal
            // priority on Android and Background priority elsewhere. A null result means nothing
            // should be installed: killed, cancelled, or empty markup.
            Stopwatch swTotal = Stopwatch.StartNew();
            (string xamlString, List<Avalonia.Media.Imaging.Bitmap> inlineImages, string sourceHtml) = await BuildXamlStringAsync().ConfigureAwait(false);
            if (IsKilled || WPFCommon.ApplicationCancelTokenSource.IsCancellationRequested || string.IsNullOrWhiteSpace(xamlString))
            {
                return null;
            }

            PreparedContent prepared = await Avalonia.Threading.Dispatcher.UIThread.InvokeAsync(() => BuildVisual(xamlString, inlineImages),
                OperatingSystem.IsAndroid() ? Avalonia.Threading.DispatcherPriority.Normal : Avalonia.Threading.DispatcherPriority.Background);
            if (prepared != null)
            {
                // The HTML is attached so InstallContent can report it to the draw guard once the
                // content is shown.
                prepared.SourceHtml = sourceHtml;
            }

            swTotal.Stop();
            // Runs above 200 ms go to the info log even when diagnostics are off; faster runs only
            // reach the diagnostic log.
            if (swTotal.ElapsedMilliseconds > 200)
            {
                PlayerErrorHelper.WriteLogInfo($"[SCROLLER#{_scrollerId}] PrepareContent SLOW total={swTotal.ElapsedMilliseconds}ms len={xamlString.Length}");
            }
            else
            {
                ScrollerDiag.Log($"[SCROLLER#{_scrollerId}] PrepareContent total={swTotal.ElapsedMilliseconds}ms len={xamlString.Length}");
            }
            return prepared;
        }

        private async Task<(string xaml, List<Avalonia.Media.Imaging.Bitmap> images, string sourceHtml)> BuildXamlStringAsync()
        {
            // Computed before the first await, so the canvas bounds are read on the thread that
            // called PrepareContentAsync, not on a pool thread.
            double inlineImgTarget = ComputeInlineImageTargetSize();
            ScrollerDiag.Log($"[SCROLLER#{_scrollerId}] BuildXaml >>> getting texts");
            string html = await GetAllScrollerTexts().ConfigureAwait(false);
            ScrollerDiag.Log($"[SCROLLER#{_scrollerId}] BuildXaml texts len={html?.Length ?? -1}");
            // Updated before the emptiness checks, so an empty or skipped fetch still postpones
            // the next refresh by a full interval.
            _lastContentUpdate = DateTime.UtcNow;

            // Text consisting only of one line break becomes a space, which the whitespace check
            // below then treats as no content.
            if (html == "<br />")
            {
                html = " ";
            }
            if (string.IsNullOrWhiteSpace(html))
            {
                return (string.Empty, null, null);
            }
            // When the guard asks to skip, the empty result makes the caller treat it as no new
            // content; the guard learns of shown content through OnDrawSucceeded and is cleared by
            // Reset in OnKill.
            if (_drawGuard.ShouldSkipDraw(html, Name))
            {
                return (string.Empty, null, null);
            }

            string xaml = WPFStaticTools.ConvertHtmlToXaml(html, false);
            // A marker in the converted markup is widened into barcode query parameters. The
            // "&amp;" escapes keep the XAML valid, and they are decoded back when the URL is
            // captured below.
            xaml = xaml.Replace("=pnge=QRCode=", "&amp;imgFormat=png&amp;Barcodetype=QRCode&amp;code=");

            // Flattens block markup into one inline stream: Section tags and Paragraph openings
            // are dropped, each Paragraph close becomes the separator, and one trailing separator
            // is trimmed. For example, horizontally
            // "<Paragraph>A</Paragraph><Paragraph>B</Paragraph>" becomes "A" + three spaces + "B".
            bool horizontal = IsHorizontal;
            string newLineOrSpacer = horizontal ? HorizontalParagraphSep : LineBreakXaml;
            xaml = BlockSectionRegex.Replace(xaml, string.Empty);
            xaml = ParagraphOpenRegex.Replace(xaml, string.Empty);
            xaml = ParagraphCloseRegex.Replace(xaml, newLineOrSpacer);
            if (xaml.EndsWith(newLineOrSpacer, StringComparison.Ordinal))
            {
                xaml = xaml.Substring(0, xaml.Length - newLineOrSpacer.Length);
            }

            // Collects every image URL in document order, HTML-decoded. InjectInlineImages later
            // relies on that same order to pair bitmaps with image containers by index.
            var inlineUrls = new List<string>();
            xaml = FinalImageRegex.Replace(xaml, m =>
            {
                inlineUrls.Add(WebUtility.HtmlDecode(m.Groups["url"].Value));
                // Removing the Source attribute keeps the XAML parser from loading the image
                // itself; the downloaded bitmap is assigned in InjectInlineImages instead.
                string withoutSource = SourceAttrRegex.Replace(m.Value, string.Empty);
                string inlineImg = "<InlineUIContainer>" + withoutSource + "</InlineUIContainer>";
                // In vertical mode each image is set on its own line by line breaks before and
                // after; horizontally it stays inline with the text.
                return horizontal ? inlineImg : LineBreakXaml + inlineImg + LineBreakXaml;
            });

            // The list has one entry per collected URL, with null where a download failed, so its
            // indexes stay aligned with the image containers.
            List<Avalonia.Media.Imaging.Bitmap> inlineImages = await DownloadInlineImagesAsync(inlineUrls, inlineImgTarget).ConfigureAwait(false);
            string fullXaml = "<TextBlock xmlns=\"https://github.com/avaloniaui\" >" + xaml + "</TextBlock>";
            return (fullXaml, inlineImages, html);
        }

        /// <summary>
        /// Falls back to the control's set Width and Height before layout has given the canvas a
        /// size. Horizontal: 85% of the height, so h = 100 gives 85. Vertical: the smaller of the
        /// width and a third of the height, so 300x600 gives min(300, 200) = 200. NaN or a
        /// non-positive result becomes 0, which means no size limit.
        /// </summary>
        private double ComputeInlineImageTargetSize()
        {
            double w = ScrollableElementCanvas.Bounds.Width > 0 ? ScrollableElementCanvas.Bounds.Width : base.Width;
            double h = ScrollableElementCanvas.Bounds.Height > 0 ? ScrollableElementCanvas.Bounds.Height : base.Height;
            double target = IsHorizontal ? h * 0.85d : Math.Min(w, h / 3d);
            return double.IsNaN(target) || target <= 0d ? 0d : target;
        }

        /// <summary>
        /// Returns null when there are no URLs, otherwise one entry per URL in the same order, null
        /// on failure. A failed bitmap is not stored, because Put ignores null, so it is downloaded
        /// again on the next refresh.
        /// </summary>
        private async Task<List<Avalonia.Media.Imaging.Bitmap>> DownloadInlineImagesAsync(List<string> urls, double targetSize)
        {
            if (urls == null || urls.Count == 0)
            {
                return null;
            }
            // The size is rounded up to whole pixels: a target of 84.2 gives 85, and a target of 0
            // disables the size parameters.
            int codeSize = targetSize > 0d ? (int)Math.Ceiling(targetSize) : 0;
            var images = new List<Avalonia.Media.Imaging.Bitmap>(urls.Count);
            int okCount = 0;
            int fromCache = 0;
            foreach (string rawUrl in urls)
            {
                string url = rawUrl;
                // For URLs containing "barcode", any existing CodeWidth or CodeHeight parameter is
                // stripped (its preceding ? or & stays), then both are appended with the computed
                // size. For example "x?code=1" becomes "x?code=1&CodeWidth=85&CodeHeight=85".
                // Because the cache key is this adjusted URL, each size is cached separately.
                if (codeSize > 0 && url.IndexOf("barcode", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    url = CodeSizeParamRegex.Replace(url, "$1");
                    string sep = url.IndexOf('?') >= 0 ? "&" : "?";
                    url += $"{sep}CodeWidth={codeSize}&CodeHeight={codeSize}";
                }

                Avalonia.Media.Imaging.Bitmap bmp = InlineImageCache.Get(url);
                if (bmp != null)
                {
                    fromCache++;
                }
                else
                {
                    try
                    {
                        bmp = await ImageHelper.LoadFromWeb(url, -1d, -1d).ConfigureAwait(false);
                    }
                    catch (Exception ex)
                    {
                        PlayerErrorHelper.SendError($"[SCROLLER#{_scrollerId}] inline image download ERROR {url}", ex);
                    }
                    InlineImageCache.Put(url, bmp);
                }

                if (bmp != null)
                {
                    okCount++;
                }
                images.Add(bmp);
            }
            ScrollerDiag.Log($"[SCROLLER#{_scrollerId}] inline images: {urls.Count} url(s), {okCount} OK ({fromCache} via cache), codeSize={codeSize}");
            return images;
        }

        /// <summary>
        /// Per-instance guard consulted before building markup; InstallContent and OnKill keep it
        /// informed.
        /// </summary>
        private readonly DrawSignatureGuard _drawGuard = new DrawSignatureGuard("[SCROLLER]");

        /// <summary>
        /// Cache disque+mémoire des images inline (QR codes & co), keyé par URL après
        /// normalisation de la taille. Best-effort : une erreur disque est journalisée
        /// et l'image reste servie sans cache disque.
        /// </summary>
        private static class InlineImageCache
        {
            /// <summary>
            /// The memory tier holds at most 128 bitmaps and evicts in insertion order, because Get
            /// does not reorder _memOrder.
            /// </summary>
            private const int MaxMemEntries = 128;
            /// <summary>
            /// One lock, shared by all scrollers, guards _mem, _memOrder and _manifest.
            /// </summary>
            private static readonly object _lock = new object();
            private static readonly Dictionary<string, Avalonia.Media.Imaging.Bitmap> _mem
                = new Dictionary<string, Avalonia.Media.Imaging.Bitmap>();
            private static readonly Queue<string> _memOrder = new Queue<string>();

            /// <summary>
            /// The disk tier holds at most 256 entries and evicts the ones with the oldest
            /// LastUsedUtc.
            /// </summary>
            private const int MaxDiskEntries = 256;

            /// <summary>
            /// A manifest record that is serialized to JSON; File is a name relative to _dir, and
            /// Size holds the bitmap's pixel width.
            /// </summary>
            private sealed class Entry
            {
                public string Url { get; set; }
                public string File { get; set; }
                public int Size { get; set; }
                public DateTime LastUsedUtc { get; set; }
            }

            /// <summary>
            /// Stays null until EnsureInit runs, then maps each URL to its disk entry for the rest
            /// of the process.
            /// </summary>
            private static Dictionary<string, Entry> _manifest;
            private static string _dir;
            private static string _manifestPath;
            /// <summary>
            /// Once set, this stays true for the rest of the process; after that, reads and writes
            /// use only the memory tier.
            /// </summary>
            private static bool _diskDisabled;
            private static readonly System.Text.Json.JsonSerializerOptions _jsonOptions = new System.Text.Json.JsonSerializerOptions { WriteIndented = true };

            /// <summary>Cache disque + manifeste en lecture seule (dossier ou qrcache.json refusés,
            /// cas Android RO/SAF) : on désactive le disque pour la session, le cache mémoire continue de servir.</summary>
            private static bool TryDisableDiskOnAccessDenied(Exception ex, string context)
            {
                // Only an access-denied error switches off the disk tier; it is logged the first
                // time only. Returning true tells the caller the error is handled, so it skips its
                // own log.
                if (!(ex is UnauthorizedAccessException))
                {
                    return false;
                }
                if (!_diskDisabled)
                {
                    _diskDisabled = true;
                    string manifestInfo = " | " + PathAccessProbe.Describe(_manifestPath);
                    PlayerErrorHelper.SendError(context + " — accès refusé, cache disque QR désactivé pour la session (mémoire seule)" + manifestInfo, ex);
                }
                return true;
            }

            /// <summary>
            /// Double-checked initialization: the unlocked read is the fast path, and the check
            /// inside the lock stops two threads from both loading the manifest. Entries without a
            /// URL or file name are dropped. Any exception is logged and leaves an empty manifest.
            /// _manifest is assigned last, so the fast path never sees a half-filled dictionary.
            /// </summary>
            private static void EnsureInit()
            {
                if (_manifest != null)
                {
                    return;
                }
                lock (_lock)
                {
                    if (_manifest != null)
                    {
                        return;
                    }
                    var m = new Dictionary<string, Entry>();
                    try
                    {
                        _dir = System.IO.Path.Combine(AppContextParams.RootDataFolder, "QR");
                        System.IO.Directory.CreateDirectory(_dir);
                        _manifestPath = System.IO.Path.Combine(_dir, "qrcache.json");
                        if (System.IO.File.Exists(_manifestPath))
                        {
                            var list = System.Text.Json.JsonSerializer.Deserialize<List<Entry>>(System.IO.File.ReadAllText(_manifestPath));
                            if (list != null)
                            {
                                foreach (var e in list)
                                {
                                    if (e != null && !string.IsNullOrEmpty(e.Url) && !string.IsNullOrEmpty(e.File))
                                    {
                                        m[e.Url] = e;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        PlayerErrorHelper.SendError("[QRCache] init ERROR", ex);
                    }
                    _manifest = m;
                }
            }

            /// <summary>
            /// Lookup order is memory, then the manifest, then the file on disk; a disk hit is
            /// copied into memory. Touching LastUsedUtc changes only the in-memory manifest, which
            /// is written to disk on the next Put. The file is read outside the lock, so other
            /// threads are not held up by disk access.
            /// </summary>
            public static Avalonia.Media.Imaging.Bitmap Get(string url)
            {
                if (string.IsNullOrEmpty(url))
                {
                    return null;
                }
                lock (_lock)
                {
                    if (_mem.TryGetValue(url, out var bmp))
                    {
                        return bmp;
                    }
                }
                EnsureInit();
                string file = null;
                lock (_lock)
                {
                    if (_manifest.TryGetValue(url, out var e))
                    {
                        file = e.File;
                        e.LastUsedUtc = DateTime.UtcNow;
                    }
                }
                if (file == null || _dir == null || _diskDisabled)
                {
                    return null;
                }
                try
                {
                    var bmp = ImageHelper.LoadFromPath(System.IO.Path.Combine(_dir, file), -1d, -1d);
                    if (bmp != null)
                    {
                        PutMem(url, bmp);
                        return bmp;
                    }
                }
                catch (Exception ex)
                {
                    PlayerErrorHelper.SendError("[QRCache] disk read ERROR", ex);
                }
                return null;
            }

            /// <summary>
            /// The bitmap always goes to memory first, so the disk steps below only add
            /// persistence. On disk, the same URL always maps to the same file name, so storing it
            /// again overwrites the file and the manifest entry. Each store also runs eviction and
            /// rewrites the whole manifest, all under the lock.
            /// </summary>
            public static void Put(string url, Avalonia.Media.Imaging.Bitmap bmp)
            {
                if (bmp == null || string.IsNullOrEmpty(url))
                {
                    return;
                }
                PutMem(url, bmp);
                EnsureInit();
                if (_dir == null || _diskDisabled)
                {
                    return;
                }
                lock (_lock)
                {
                    try
                    {
                        string file = HashName(url) + ".png";
                        bmp.Save(System.IO.Path.Combine(_dir, file), Avalonia.Media.Imaging.PngBitmapEncoderOptions.Default);
                        _manifest[url] = new Entry { Url = url, File = file, Size = bmp.PixelSize.Width, LastUsedUtc = DateTime.UtcNow };
                        EvictOldDiskEntries();
                        PersistManifest();
                    }
                    catch (Exception ex)
                    {
                        if (!TryDisableDiskOnAccessDenied(ex, "[QRCache] persist ERROR"))
                        {
                            PlayerErrorHelper.SendError("[QRCache] persist ERROR", ex);
                        }
                    }
                }
            }

            /// <summary>
            /// Called with the lock held. Each pass scans all entries for the oldest LastUsedUtc
            /// and deletes that file, ignoring delete errors, until the count is at or below the
            /// cap. With 257 entries exactly one entry is removed.
            /// </summary>
            private static void EvictOldDiskEntries()
            {
                int evicted = 0;
                while (_manifest.Count > MaxDiskEntries)
                {
                    Entry oldest = null;
                    foreach (var e in _manifest.Values)
                    {
                        if (oldest == null || e.LastUsedUtc < oldest.LastUsedUtc)
                        {
                            oldest = e;
                        }
                    }
                    if (oldest == null)
                    {
                        break;
                    }
                    try { System.IO.File.Delete(System.IO.Path.Combine(_dir, oldest.File)); } catch { }
                    _manifest.Remove(oldest.Url);
                    evicted++;
                }
                if (evicted > 0)
                {
                    PlayerErrorHelper.WriteLogInfo($"[QRCache] éviction LRU disque : {evicted} entrée(s) purgée(s) (cap {MaxDiskEntries})");
                }
            }

            /// <summary>
            /// A URL already present keeps its first bitmap and is not queued again. The trim then
            /// drops the earliest inserted URLs, so the 129th distinct URL evicts the first one.
            /// </summary>
            private static void PutMem(string url, Avalonia.Media.Imaging.Bitmap bmp)
            {
                lock (_lock)
                {
                    if (!_mem.ContainsKey(url))
                    {
                        _mem[url] = bmp;
                        _memOrder.Enqueue(url);
                    }
                    while (_memOrder.Count > MaxMemEntries)
                    {
                        _mem.Remove(_memOrder.Dequeue());
                    }
                }
            }

            /// <summary>
            /// Writes every manifest entry as indented JSON. For I/O errors the log also describes
            /// the manifest path's access state.
            /// </summary>
            private static void PersistManifest()
            {
                try
                {
                    var list = new List<Entry>(_manifest.Count);
                    foreach (var kv in _manifest)
                    {
                        list.Add(kv.Value);
                    }
                    System.IO.File.WriteAllText(_manifestPath, System.Text.Json.JsonSerializer.Serialize(list, _jsonOptions));
                }
                catch (Exception ex)
                {
                    if (TryDisableDiskOnAccessDenied(ex, "[QRCache] manifest write ERROR"))
                    {
                        return;
                    }
                    string extra = ex is System.IO.IOException ? " | " + PathAccessProbe.Describe(_manifestPath) : string.Empty;
                    PlayerErrorHelper.SendError("[QRCache] manifest write ERROR" + extra, ex);
                }
            }

            /// <summary>
            /// The SHA-1 hash serves only as a file name: the URL maps to 40 hex characters with no
            /// characters that are invalid in a path.
            /// </summary>
            private static string HashName(string url)
            {
                byte[] h = System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(url));
                return Convert.ToHexString(h);
            }
        }

        /// <summary>
        /// Pairs bitmaps with image containers by position, depth-first through Spans, matching the
        /// order in which BuildXamlStringAsync captured the URLs. A null bitmap still uses up its
        /// index, so the images after it keep their pairing. Baseline centring is applied only when
        /// at least one image was supplied.
        /// </summary>
        private void InjectInlineImages(TextBlock tb, List<Avalonia.Media.Imaging.Bitmap> images)
        {
            if (tb?.Inlines == null || images == null || images.Count == 0)
            {
                return;
            }
            double targetSize = ComputeInlineImageTargetSize();
            int i = 0;
            int injected = 0;
            foreach (var container in EnumerateInlineImageContainers(tb.Inlines))
            {
                if (i >= images.Count)
                {
                    break;
                }
                var bmp = images[i++];
                if (bmp == null || !(container.Child is Avalonia.Controls.Image img))
                {
                    continue;
                }
                try
                {
                    img.Source = bmp;
                    img.Stretch = Avalonia.Media.Stretch.Uniform;
                    // The display size never exceeds the bitmap's smaller side. A target of 85 and
                    // a 200x150 bitmap give 85; a target of 0 gives 150.
                    double nativeSquare = Math.Min(bmp.PixelSize.Width, bmp.PixelSize.Height);
                    double target = targetSize > 0d ? Math.Min(targetSize, nativeSquare) : nativeSquare;
                    img.MaxWidth = target;
                    img.MaxHeight = target;
                    injected++;
                }
                catch (Exception ex)
                {
                    PlayerErrorHelper.SendError($"[SCROLLER#{_scrollerId}] inline image inject ERROR", ex);
                }
            }
            SetInlinesBaselineCenter(tb.Inlines);
            ScrollerDiag.Log($"[SCROLLER#{_scrollerId}] inline images injectées: {injected}/{images.Count} target={targetSize:F0}");
        }

        /// <summary>Centre verticalement texte et images dans le flux inline du ticker. Récursif sur les Spans (couleurs CSS inline).</summary>
        private static void SetInlinesBaselineCenter(InlineCollection inlines)
        {
            foreach (Inline il in inlines)
            {
                il.BaselineAlignment = BaselineAlignment.Center;
                if (il is Span span)
                {
                    SetInlinesBaselineCenter(span.Inlines);
                }
            }
        }

        /// <summary>
        /// Enumerates lazily in document order, descending into Spans. Containers whose child is
        /// not an Image are skipped, so they do not use up a bitmap index.
        /// </summary>
        private static IEnumerable<InlineUIContainer> EnumerateInlineImageContainers(InlineCollection inlines)
        {
            foreach (Inline il in inlines)
            {
                if (il is InlineUIContainer uic && uic.Child is Avalonia.Controls.Image)
                {
                    yield return uic;
                }
                else if (il is Span span)
                {
                    foreach (var nested in EnumerateInlineImageContainers(span.Inlines))
                    {
                        yield return nested;
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread. It parses the markup, applies CSS font and colour, and sizes the
        /// text: horizontal text is shrunk to fit the height, vertical text wraps to the width. It
        /// then returns the first option that succeeds: a bitmap raster when that setting is on, a
        /// chunked StackPanel for horizontal text when chunking is enabled, or else the single live
        /// TextBlock.
        /// </summary>
        private PreparedContent BuildVisual(string xamlString, List<Avalonia.Media.Imaging.Bitmap> inlineImages)
        {
            Stopwatch swParse = Stopwatch.StartNew();
            TextBlock tb = XamlHelper.BuildInlineTextBlock(xamlString);
            swParse.Stop();
            // Markup that fails to parse yields null, which callers treat as no content.
            if (tb == null)
            {
                return null;
            }
            ScrollerDiag.Log($"[BUILD-PROF.IN] BuildVisual parse ms={swParse.ElapsedMilliseconds} xamlLen={xamlString?.Length ?? 0}");
            if (swParse.ElapsedMilliseconds > 100)
            {
                PlayerErrorHelper.WriteLogInfo($"[SCROLLER#{_scrollerId}] SLOW XamlParse {swParse.ElapsedMilliseconds}ms");
            }

            tb.Name = TreeHelper.BuildElementName(Name, "_Scroller_textcontainer");
            // The CSS font size is applied only when it is positive; otherwise the size parsed
            // from the markup remains.
            if (CssFontsize > 0)
            {
                tb.FontSize = CssFontsize;
            }
            tb.FontFamily = CssFontFamily;
            tb.Foreground = CssFontColor.ToSolidColorBrush();

            double availableWidth = ScrollableElementCanvas.Bounds.Width > 0 ? ScrollableElementCanvas.Bounds.Width : base.Width;
            double maxHeight = ScrollableElementCanvas.Bounds.Height > 0 ? ScrollableElementCanvas.Bounds.Height : base.Height;
            Stopwatch swInjectImg = Stopwatch.StartNew();
            InjectInlineImages(tb, inlineImages);
            swInjectImg.Stop();
            ScrollerDiag.Log($"[BUILD-PROF.IN] BuildVisual InjectInlineImages ms={swInjectImg.ElapsedMilliseconds} imgs={inlineImages?.Count ?? 0}");

            if (IsHorizontal)
            {
                Stopwatch swAuto = Stopwatch.StartNew();
                AutoResizeFontShrinkOnly(tb, maxHeight);
                swAuto.Stop();
                ScrollerDiag.Log($"[BUILD-PROF.IN] BuildVisual AutoResizeFont ms={swAuto.ElapsedMilliseconds}");
            }
            else
            {
                // In vertical mode a font taller than the canvas is reduced to the canvas height,
                // with a floor of 8: a height of 20 turns font 30 into 20, and a height of 6 gives
                // 8.
                double fontSizeToUse = CssFontsize > 0 ? CssFontsize : tb.FontSize;
                if (maxHeight > 0 && fontSizeToUse > maxHeight)
                {
                    tb.FontSize = Math.Max(8d, maxHeight);
                }
                tb.TextWrapping = TextWrapping.Wrap;
                tb.Width = availableWidth;

                // An explicit text-align: justify in the canvas style wins; otherwise the CSS
                // horizontal alignment is mapped, and anything other than Center or Right becomes
                // Left.
                bool hasJustify = WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_canvas_style, "text-align")
                    && ScrollableElement_canvas_style["text-align"].Trim().ToLower() == "justify";
                tb.TextAlignment = hasJustify
                    ? TextAlignment.Justify
                    : CssHorizontalAlignment switch
                    {
                        HorizontalAlignment.Center => TextAlignment.Center,
                        HorizontalAlignment.Right => TextAlignment.Right,
                        _ => TextAlignment.Left
                    };
            }

            if (ShouldUseBitmapMarquee())
            {
                // The scaling falls back to 1 while the control is not yet attached to a
                // top-level.
                double scale = TopLevel.GetTopLevel(this)?.RenderScaling ?? 1d;
                bool hasInlineImages = inlineImages != null && inlineImages.Count > 0;
                // The horizontal raster receives the height and vertical alignment directly; a
                // null raster falls through to the live-visual paths below.
                var raster = IsHorizontal
                    ? MarqueeTileFactory.TryRasterize(tb, true, scale, maxHeight, ResolveTickerVerticalAlignment(), hasInlineImages)
                    : MarqueeTileFactory.TryRasterize(tb, false, scale);
                if (raster != null)
                {
                    return new PreparedContent { Visual = raster.Visual, Text = tb, Raster = raster };
                }
            }

            if (IsHorizontal)
            {
                // Vertical placement through padding is needed only for live horizontal text; it
                // uses the size measured during the font shrink.
                ApplyVerticalTextLayout(tb, maxHeight);
            }

            tb.UseLayoutRounding = false;
            TextOptions.SetTextHintingMode(tb, TextHintingMode.None);

            bool wantCache = ShouldUseChunkedCache();
            if (IsHorizontal && (wantCache || ShouldUseLiveChunks()))
            {
                try
                {
                    // Any error while chunking is logged and the single TextBlock is used instead.
                    // On success Text points to the first chunk, which is what Txtblock will
                    // expose.
                    StackPanel host = BuildChunkedHost(tb, wantCache);
                    if (host != null)
                    {
                        Control firstChunk = host.Children.Count > 0 ? host.Children[0] : null;
                        return new PreparedContent { Visual = host, Text = firstChunk as TextBlock, Raster = null };
                    }
                }
                catch (Exception ex)
                {
                    PlayerErrorHelper.SendError($"[SCROLLER#{_scrollerId}] {(wantCache ? "ChunkedCache" : "LiveChunks")} ERROR — fallback TextBlock vivant", ex);
                }
            }

            return new PreparedContent { Visual = tb, Text = tb, Raster = null };
        }

        /// <summary>
        /// Heuristique de coût de mesure en caractères : les images InlineUIContainer pèsent
        /// plus lourd qu'un caractère.
        /// </summary>
        internal static int EstimateInlineCost(Inline u) => u is Run r ? (r.Text?.Length ?? 0) : u is InlineUIContainer ? 10 : u is Span sp ? sp.Inlines.Sum(EstimateInlineCost) : 1;

        /// <summary>
        /// TextBlock géant → StackPanel de chunks (budget fixe en chars), BitmapCache par
        /// chunk si useBitmapCache, sinon chunks vivants. Découpe textuelle au niveau du Run,
        /// format inchangé, coupe au dernier espace.
        /// </summary>
        private Avalonia.Controls.StackPanel BuildChunkedHost(TextBlock source, bool useBitmapCache)
        {
            // Text set through the Text property is moved into one Run, because splitting works
            // only on Inlines.
            var inlines = source.Inlines;
            if (inlines == null || inlines.Count == 0)
            {
                if (!string.IsNullOrEmpty(source.Text))
                {
                    string txt = source.Text;
                    source.Text = string.Empty;
                    source.Inlines ??= new InlineCollection();
                    source.Inlines.Add(new Avalonia.Controls.Documents.Run(txt));
                    inlines = source.Inlines;
                }
            }
            if (inlines == null || inlines.Count == 0)
            {
                PlayerErrorHelper.WriteLogInfo($"[SCROLLER#{_scrollerId}] ChunkedCache SKIP (ni Inlines ni Text) → TextBlock vivant");
                return null;
            }

            // Chunk size budget: the average character width is estimated as 0.55 × font size,
            // with at least 4, and the budget is the number of such characters in 2048, with at
            // least 120. Font 10 gives 5.5, so 372 characters; font 40 gives 22, so 93, raised to
            // 120; font 0 uses 30, so 16.5 gives 124.
            double avgCharW = Math.Max(4d, (source.FontSize > 0 ? source.FontSize : 30d) * 0.55);
            int budgetChars = Math.Max(120, (int)(2048d / avgCharW));
            double renderScale = TopLevel.GetTopLevel(this)?.RenderScaling ?? 1d;
            double coeff = AppContextParams.WidthCoeff > 0 ? AppContextParams.WidthCoeff : 1d;
            // The cache scale is the width coefficient times the screen scaling, clamped to
            // 0.25–2: 1.5 × 2 = 3 becomes 2.
            double renderAtScale = Math.Clamp(coeff * renderScale, 0.25d, 2.0d);

            // A copy is taken and the source collection cleared, so the same Inline objects can be
            // moved into the chunks.
            var allInlines = new List<Inline>(inlines);
            inlines.Clear();

            var panel = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 0d };
            panel.UseLayoutRounding = false;
            panel.Name = TreeHelper.BuildElementName(Name, "_Scroller_textcontainer") + "_chunks";

            int chunkLen = 0;
            // Every chunk copies the source's font, colour and padding, so the vertical placement
            // set by ApplyVerticalTextLayout carries over to every chunk.
            TextBlock NewChunk()
            {
                var t = new TextBlock
                {
                    FontSize = source.FontSize,
                    FontFamily = source.FontFamily,
                    Foreground = source.Foreground,
                    FontWeight = source.FontWeight,
                    FontStyle = source.FontStyle,
                    Padding = source.Padding
                };
                t.UseLayoutRounding = false;
                if (useBitmapCache)
                {
                    t.CacheMode = new Avalonia.Media.BitmapCache { RenderAtScale = renderAtScale };
                }
                TextOptions.SetTextHintingMode(t, TextHintingMode.None);
                return t;
            }

            TextBlock chunk = NewChunk();

            // Adds the current chunk to the panel and starts a new one; an empty chunk is
            // discarded. When the last Run ends in spaces, those spaces move to the start of the
            // new chunk and count toward its length. For example "hello  " leaves "hello" and
            // opens a new chunk with two spaces. A Run made only of spaces is removed.
            void CloseChunk()
            {
                if (chunk.Inlines != null && chunk.Inlines.Count > 0)
                {
                    if (chunk.Inlines[chunk.Inlines.Count - 1] is Avalonia.Controls.Documents.Run r && r.Text is string at && at.Length > 0)
                    {
                        int e = at.Length;
                        while (e > 0 && at[e - 1] == ' ') e--;
                        if (e < at.Length)
                        {
                            var spaces = at.Substring(e);
                            if (e == 0) chunk.Inlines.RemoveAt(chunk.Inlines.Count - 1);
                            else r.Text = at.Substring(0, e);
                            panel.Children.Add(chunk);
                            chunk = NewChunk();
                            chunk.Inlines.Add(new Avalonia.Controls.Documents.Run(spaces));
                            chunkLen = spaces.Length;
                            return;
                        }
                    }
                    panel.Children.Add(chunk);
                }
                chunk = NewChunk();
                chunkLen = 0;
            }

            // Inlines within the budget are added whole, and the current chunk is closed first if
            // they would overflow it. An empty chunk is not closed, so an oversized non-Run inline
            // still gets a chunk of its own. Runs larger than the budget are split below.
            foreach (var u in allInlines)
            {
                int w = EstimateInlineCost(u);
                if (u is Run r && w > budgetChars)
                {
                    var txt = r.Text;
                    if (txt != null)
                    {
                        int idx = 0;
                        while (idx < txt.Length)
                        {
                            // Each slice fills the room left in the chunk and then backs off to
                            // just after the last space in that slice, if that space lies after
                            // the start. With budget 120 and a space at 110, the first slice is
                            // 0–110 (111 characters). With no space the cut falls mid-word, and
                            // zero room closes the chunk first.
                            int cap = Math.Min(budgetChars - chunkLen, txt.Length - idx);
                            if (cap <= 0) { CloseChunk(); continue; }
                            int cut = idx + cap;
                            if (cut < txt.Length)
                            {
                                int back = txt.LastIndexOf(' ', cut - 1, cap);
                                if (back > idx) cut = back + 1;
                            }
                            chunk.Inlines.Add(new Avalonia.Controls.Documents.Run(txt.Substring(idx, cut - idx)));
                            chunkLen += cut - idx;
                            idx = cut;
                            if (chunkLen >= budgetChars) CloseChunk();
                        }
                        continue;
                    }
                }
                if (chunkLen > 0 && chunkLen + w > budgetChars) CloseChunk();
                chunk.Inlines.Add(u);
                chunkLen += w;
            }

            // The last partly filled chunk is added here; an empty panel returns null so the
            // caller uses the live TextBlock.
            if (chunk.Inlines != null && chunk.Inlines.Count > 0)
            {
                panel.Children.Add(chunk);
            }
            if (panel.Children.Count == 0)
            {
                return null;
            }

            PlayerErrorHelper.WriteLogInfo(useBitmapCache
                ? $"[SCROLLER#{_scrollerId}] O7+O8 ChunkedCache ACTIF chunks={panel.Children.Count} budgetChars={budgetChars} renderAtScale={renderAtScale:F2} (coeff={coeff:F2}×rs={renderScale:F2})"
                : $"[SCROLLER#{_scrollerId}] LiveChunks ACTIF chunks={panel.Children.Count} budgetChars={budgetChars} (chunks vivants sans cache — culling par visual)");
            return panel;
        }

        /// <summary>
        /// Réduit la taille de police (jamais d'agrandissement) par recherche dichotomique
        /// jusqu'à ce que le texte tienne dans maxHeight, avec un plancher de 8.
        /// </summary>
        private void AutoResizeFontShrinkOnly(TextBlock tb, double maxHeight)
        {
            // Binary search over the reduction subtracted from the base size, looking for the
            // smallest reduction that fits. With base 30, hi is 22; if nothing fits, best stays at
            // hi and the font ends at 8. A base of 8 gives hi 0, so the font is set to 8 directly.
            // The final Measure leaves DesiredSize up to date for ApplyVerticalTextLayout.
            if (tb == null || maxHeight <= 0)
            {
                return;
            }
            double baseFs = CssFontsize > 0 ? CssFontsize : tb.FontSize;
            tb.FontSize = baseFs;
            Stopwatch swM1 = Stopwatch.StartNew();
            tb.Measure(Size.Infinity);
            swM1.Stop();
            ScrollerDiag.Log($"[BUILD-PROF.IN] AutoResize Measure#1 ms={swM1.ElapsedMilliseconds} desiredH={tb.DesiredSize.Height:F0} maxH={maxHeight:F0} desiredW={tb.DesiredSize.Width:F0}");
            if (tb.DesiredSize.Height <= maxHeight)
            {
                return;
            }
            int lo = 1;
            int hi = (int)Math.Ceiling(baseFs - 8d);
            if (hi < 1)
            {
                tb.FontSize = 8d;
                tb.Measure(Size.Infinity);
                return;
            }
            int best = hi;
            while (lo <= hi)
            {
                int mid = (lo + hi) / 2;
                tb.FontSize = Math.Max(8d, baseFs - mid);
                tb.Measure(Size.Infinity);
                if (tb.DesiredSize.Height <= maxHeight)
                {
                    best = mid;
                    hi = mid - 1;
                }
                else
                {
                    lo = mid + 1;
                }
            }
            tb.FontSize = Math.Max(8d, baseFs - best);
            tb.Measure(Size.Infinity);
        }

        /// <summary>
        /// Positionnement vertical via le Padding (marges haut/bas) selon l'alignement
        /// vertical du ticker.
        /// </summary>
        private void ApplyVerticalTextLayout(TextBlock tb, double maxHeight)
        {
            // Splits the free height into top and bottom padding. With a canvas of 100 and a line
            // of 40: Center gives 30/30, Bottom gives 60/0, Top gives 0/60. Text taller than the
            // canvas gets no padding.
            double lineHeight = tb.DesiredSize.Height;
            if (lineHeight <= 0 || maxHeight <= 0)
            {
                return;
            }
            double freeSpace = maxHeight - lineHeight;
            var valign = ResolveTickerVerticalAlignment();
            double topMargin = valign switch
            {
                VerticalAlignment.Center => freeSpace / 2d,
                VerticalAlignment.Bottom => freeSpace,
                _ => 0d
            };
            double maxPad = Math.Max(0d, maxHeight - lineHeight);
            topMargin = Math.Min(Math.Max(0d, topMargin), maxPad);
            double bottomMargin = Math.Max(0d, maxHeight - lineHeight - topMargin);
            tb.Padding = new Thickness(0d, topMargin, 0d, bottomMargin);
            ScrollerDiag.Log($"[SCROLLER#{_scrollerId}] vfit canvasH={maxHeight:F1} font={tb.FontSize:F1} lineH={lineHeight:F1} top={topMargin:F1} bottom={bottomMargin:F1} valign={valign}");
        }

        /// <summary>
        /// Center is the default when the canvas style has no vertical-align; otherwise the base
        /// class's parsed alignment is used.
        /// </summary>
        private VerticalAlignment ResolveTickerVerticalAlignment()
        {
            if (!WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_canvas_style, "vertical-align"))
            {
                return VerticalAlignment.Center;
            }
            return CssVerticalAlignment;
        }

        /// <summary>
        /// Returns true only for "On", compared case-insensitively; "Off", any other value and
        /// missing settings all give false.
        /// </summary>
        private static bool ShouldUseBitmapMarquee()
        {
            string value = SettingsHelper.AppSettings?.ScrollerBitmapMarquee;
            if (string.Equals(value, "On", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            if (string.Equals(value, "Off", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Read once, when EnsureEngine creates the engine.
        /// </summary>
        private static bool ShouldUseCompositionOffset()
        {
            return string.Equals(SettingsHelper.AppSettings?.ScrollerCompositionOffset, "On", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Enables an extra BitmapCache on non-raster content in InstallContent, with a size log.
        /// </summary>
        private static bool ShouldUseBitmapCachePoc()
        {
            return string.Equals(SettingsHelper.AppSettings?.ScrollerBitmapCachePoc, "On", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The decision is left to RetainedCachePolicy, which receives the raw setting.
        /// </summary>
        private static bool ShouldUseChunkedCache()
        {
            return RetainedCachePolicy.Resolve(SettingsHelper.AppSettings?.ScrollerChunkedCache);
        }

        private static bool ShouldUseLiveChunks()
        {
            return string.Equals(SettingsHelper.AppSettings?.ScrollerLiveChunks, "On", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Swaps the shown content. The engine exists before it receives the visual. The old raster
        /// is kept until the canvas holds the new visual and the fields point to it, and only then
        /// disposed. The draw guard is told about the HTML now shown, and the engine starts last.
        /// </summary>
        private void InstallContent(PreparedContent prepared)
        {
            if (IsKilled)
            {
                // A killed control discards the content and its raster rather than installing it.
                prepared.Raster?.Dispose();
                return;
            }

            EnsureEngine();
            _engine.SetContent(prepared.Visual);

            MarqueeTileFactory.RasterizedMarqueeContent oldRaster = _currentRaster;
            TextLayoutReleaseHelper.ClearChildrenReleasingText(ScrollableElementCanvas);
            ScrollableElementCanvas.Children.Add(prepared.Visual);
            _currentRaster = prepared.Raster;
            Txtblock = prepared.Text;
            oldRaster?.Dispose();
            _drawGuard.OnDrawSucceeded(prepared.SourceHtml);

            if (prepared.Raster == null && ShouldUseBitmapCachePoc())
            {
                prepared.Visual.CacheMode = new Avalonia.Media.BitmapCache();
                int id = _scrollerId;
                var visual = prepared.Visual;
                // Posted at Background priority so the visual has been measured and arranged
                // before its extent is read; an extent above 16384 adds a warning to the log.
                Avalonia.Threading.Dispatcher.UIThread.Post(() =>
                {
                    if (IsKilled)
                    {
                        return;
                    }
                    double extent = Math.Max(visual.Bounds.Width, visual.DesiredSize.Width);
                    PlayerErrorHelper.WriteLogInfo($"[SCROLLER#{id}] POC O8 BitmapCache ACTIF extent={extent:F0}dip"
                        + (extent > 16384 ? " ⚠ >16384 → downscale/flou attendu (réduire maxnewsloaded pour le POC)" : string.Empty));
                }, Avalonia.Threading.DispatcherPriority.Background);
            }

            _engine.Start();
            ScrollerDiag.Log($"[SCROLLER#{_scrollerId}] InstallContent raster={prepared.Raster != null} visual={prepared.Visual.GetType().Name}");
            LogScrollerGeometry();
        }

        /// <summary>
        /// Dump géométrique complet de la chaîne ScrollerCanvas → MBBorder →
        /// ScrollableElementCanvas → contenu (+ tuiles marquee) → texte source,
        /// en design, dips et coordonnées device.
        /// </summary>
        private void LogScrollerGeometry()
        {
            // Does nothing unless diagnostics are on. The dump is posted to the dispatcher so it
            // runs after layout, and any exception is logged instead of escaping. With no
            // top-level, the scaling is 0 and the device coordinates print as 0.
            if (!ScrollerDiag.Enabled)
            {
                return;
            }
            int id = _scrollerId;
            Avalonia.Threading.Dispatcher.UIThread.Post(() =>
            {
                try
                {
                    var root = TopLevel.GetTopLevel(this);
                    double rs = root?.RenderScaling ?? 0;
                    void WriteGeo(string s) => ScrollerDiag.Log($"[GEO#{id}] {s}");
                    // translation ÉCRAN réelle (device px) pour une root et visual donnés
                    string ScreenPosition(Visual v)
                    {
                        var g = v != null && root != null ? v.TranslatePoint(new Point(0, 0), root) : null;
                        if (g == null)
                        {
                            return "écran=null";
                        }
                        return $"écran=root({g.Value.X:F1},{g.Value.Y:F1})→device({g.Value.X * rs:F0},{g.Value.Y * rs:F0})px";
                    }
                    WriteGeo("══════════ GEOMETRY DUMP ══════════");
                    WriteGeo($"écran: RenderScaling={rs:F3} | Original={AppContextParams.OriginalScreenWidth:F0}x{AppContextParams.OriginalScreenHeight:F0} | Window={AppContextParams.Window_Screen_width:F0}x{AppContextParams.Window_Screen_height:F0} | Wc={AppContextParams.WidthCoeff:F4} Hc={AppContextParams.HeightCoeff:F4} | UseScaleTransform={true}");
                    string border = WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_canvas_style, "border-width") ? ScrollableElement_canvas_style["border-width"] : "0";
                    WriteGeo($"design CSS: top={O_top} left={O_left} W={O_width} H={O_height} | font={CssFontsize} border={border}px valign={ResolveTickerVerticalAlignment()} horizontal={IsHorizontal}");
                    string geoAttr(Visual v) => $"Bounds=[{v?.Bounds.Width:F1}x{v?.Bounds.Height:F1} @({v?.Bounds.X:F1},{v?.Bounds.Y:F1})]";
                    WriteGeo($"this(BelvarioTextScroller): {geoAttr(this)} setWH=[{Width:F1}x{Height:F1}] {ScreenPosition(this)}");
                    var border2 = ScrollableElement_MBBorder;
                    if (border2 != null)
                    {
                        WriteGeo($"MBBorder(rouge): {geoAttr(border2)} Thickness={border2.BorderThickness} Margin={border2.Margin} {ScreenPosition(border2)}");
                    }
                    var sc = ScrollableElementCanvas;
                    if (sc != null)
                    {
                        WriteGeo($"ScrollableElementCanvas: {geoAttr(sc)} setWH=[{sc.Width:F1}x{sc.Height:F1}] {ScreenPosition(sc)} enfants={sc.Children.Count}");
                        foreach (Control child in sc.Children)
                        {
                            WriteGeo($"  ├─content<{child.GetType().Name}>: {geoAttr(child)} setWH=[{child.Width:F1}x{child.Height:F1}] RenderTransform={child.RenderTransform?.ToString() ?? "none"} {ScreenPosition(child)}");
                            if (child is Canvas cc)
                            {
                                foreach (Control t in cc.Children)
                                {
                                    WriteGeo($"  │  └─tuile<{t.GetType().Name}>: {geoAttr(t)} setWH=[{t.Width:F1}x{t.Height:F1}] cTop={Canvas.GetTop(t):F1} cLeft={Canvas.GetLeft(t):F1} {ScreenPosition(t)}");
                                }
                            }
                        }
                    }
                    if (Txtblock != null)
                    {
                        WriteGeo($"Txtblock(source): Font={Txtblock.FontSize:F1} Desired=[{Txtblock.DesiredSize.Width:F1}x{Txtblock.DesiredSize.Height:F1}] {geoAttr(Txtblock)}");
                    }
                    WriteGeo("══════════ END DUMP ══════════");
                }
                catch (Exception ex)
                {
                    PlayerErrorHelper.SendError($"[GEO#{id}] geometry dump error", ex);
                }
            }
                ,
                Avalonia.Threading.DispatcherPriority.Normal
            );
        }

        /// <summary>
        /// Concatenates, in this order: the static text, the catalogue, the horaires text and the
        /// news, with the separator between them. An exception in any fetch keeps what was gathered
        /// before it. The whole string is HTML-decoded before it is converted to XAML.
        /// </summary>
        private async Task<string> GetAllScrollerTexts()
        {
            string str = string.Empty;
            if (!string.IsNullOrEmpty(ScrollingText))
            {
                str += ScrollingText.ReplaceNewLine(NewsTypeSep) + NewsTypeSep;
            }

            try
            {
                str += await GetTexteCatalogue().ConfigureAwait(false);
                str += await GetHoraires().ConfigureAwait(false);
                ScrollerDiag.Log($"[SCROLLER#{_scrollerId}] GetAllScrollerTexts horaires done, fetching news");
                str += await GetNewsString().ConfigureAwait(false);
                ScrollerDiag.Log($"[SCROLLER#{_scrollerId}] GetAllScrollerTexts news done len={str.Length}");
            }
            catch (Exception ex) { PlayerErrorHelper.SendError("ERROR BelvarioTextScroller.GetAllScrollerTexts ", ex); }

            return WebUtility.HtmlDecode(str);
        }

        /// <summary>
        /// Only the presence of the datasource and datatemplate attributes is checked; the URL is
        /// built from the server root, screen path and ticker id. Empty text yields nothing;
        /// otherwise a separator is appended.
        /// </summary>
        private async Task<string> GetTexteCatalogue()
        {
            if (!WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "datasource")
                || !WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "datatemplate"))
            {
                return string.Empty;
            }
            string serverRoot = AppContextParams.ServerRoot;
            string screenPath = AppContextParams.ScreenPath;
            string tickerId = WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "id") ? ScrollableElement_attributes["id"] : string.Empty;
            if (!LorveRia.Controller.ReadWriteDataRSSController.CatalogUrls.CanBuild(serverRoot, screenPath, tickerId))
            {
                return string.Empty;
            }
            string sourceUrl = LorveRia.Controller.ReadWriteDataRSSController.CatalogUrls.Text(serverRoot, screenPath, tickerId);
            var catalog = await LorveRia.Controller.ReadWriteDataRSSController.GetCatalogTextAsync(sourceUrl).ConfigureAwait(false);
            catalog.TraceOnce("BelvarioTextScroller", sourceUrl);
            string catalogText = catalog.Text;
            ScrollerDiag.Log($"[SCROLLER#{_scrollerId}] catalogue len={catalogText?.Length ?? 0}");
            return string.IsNullOrEmpty(catalogText) ? string.Empty : catalogText.ReplaceNewLine(NewsTypeSep) + NewsTypeSep;
        }

        /// <summary>
        /// Returns nothing unless the horaires option is on. The handler is called with the device
        /// identity and language in the query, and non-empty results are wrapped in separators on
        /// both sides.
        /// </summary>
        private async Task<string> GetHoraires()
        {
            if (!DisplayHoraireSiteText)
            {
                return string.Empty;
            }
            string str = await HoraireManagement.GetHoraireStringAsync(AppContextParams.ServerRoot + "handlerhoraires.ashx?DeviceIdentity=" + AppContextParams.DeviceIdentity + "&LNG=" + AppContextParams.Lng, ScrollingDirection).ConfigureAwait(false);
            if (!string.IsNullOrEmpty(str))
            {
                str = NewsTypeSep + str + NewsTypeSep;
            }
            return str;
        }

        /// <summary>
        /// Reads the news only when a newssource attribute is set; maxnewsloaded defaults to 10
        /// when it is missing or not an integer.
        /// </summary>
        private async Task<string> GetNewsString()
        {
            string newsString = string.Empty;
            if (WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "newssource"))
            {
                NewsReader newsReader = new NewsReader
                {
                    NewsSource = ScrollableElement_attributes["newssource"],
                    ScrollingDirection = ScrollingDirection,
                    FormatedNews = WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "formatednews") ? ScrollableElement_attributes["formatednews"] : string.Empty,
                    MaxNewsLoaded = WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "maxnewsloaded") && int.TryParse(ScrollableElement_attributes["maxnewsloaded"], out var limit) ? limit : 10
                };
                if (!string.IsNullOrEmpty(newsReader.NewsSource))
                {
                    newsString = await newsReader.LoadNewsTextAsync(AppContextParams.ServerRoot, AppContextParams.Ci).ConfigureAwait(false);
                }
            }
            return newsString;
        }

        /// <summary>
        /// The handlers are removed before the engine is disposed, so it cannot call back into a
        /// control that is being killed. The canvas, the current raster and any pending raster are
        /// released. The draw guard is reset, and the heartbeat is stopped only if Initialize
        /// started it.
        /// </summary>
        protected override void OnKill()
        {
            ScrollerDiag.Log($"[SCROLLER#{_scrollerId}] Kill >>>");
            if (_engine != null)
            {
                _engine.PrefetchReached -= Engine_PrefetchReached;
                _engine.CycleCompleted -= Engine_CycleCompleted;
                _engine.Dispose();
                _engine = null;
            }
            Loaded -= BelvarioTextScroller_Loaded;

            TextLayoutReleaseHelper.ClearChildrenReleasingText(ScrollableElementCanvas);
            _currentRaster?.Dispose();
            _currentRaster = null;
            Interlocked.Exchange(ref _pending, null)?.Raster?.Dispose();
            Txtblock = null;
            _drawGuard.Reset();

            if (_heartbeatStarted)
            {
                _heartbeatStarted = false;
                UIThreadHeartbeat.Stop($"SCROLLER#{_scrollerId}");
            }
        }

        // Capture l'URL Source uniquement dans une balise <Image ...>, exclut les href des hyperliens.
        private static readonly Regex FinalImageRegex = new Regex(@"<Image\b[^>]*?\bSource\s*=\s*""(?<url>[^""]*)""[^>]*?>", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        /// <summary>
        /// Removes the Source attribute together with its leading whitespace: `&lt;Image Width="10"
        /// Source="a.png"/&gt;` becomes `&lt;Image Width="10"/&gt;`.
        /// </summary>
        private static readonly Regex SourceAttrRegex = new Regex(@"\s*\bSource\s*=\s*""[^""]*""", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        /// <summary>
        /// Matches a CodeWidth or CodeHeight parameter with its value; group 1 keeps the preceding
        /// ? or &amp; when the match is replaced.
        /// </summary>
        private static readonly Regex CodeSizeParamRegex = new Regex(@"([?&])Code(?:Width|Height)=[^&]*", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        private const string LineBreakXaml = "<LineBreak/>";

        /// <summary>
        /// Three spaces; this separates items and paragraphs in horizontal mode, where line breaks
        /// would not show.
        /// </summary>
        private const string HorizontalParagraphSep = "   ";

        /// <summary>
        /// Removes opening and closing Section tags, keeping only their inline content.
        /// </summary>
        private static readonly Regex BlockSectionRegex = new Regex(@"</?Section\b[^>]*>", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex ParagraphOpenRegex = new Regex(@"<Paragraph\b[^>]*>", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex ParagraphCloseRegex = new Regex(@"</Paragraph>", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>
        /// Result of one preparation. Visual is what the engine scrolls; Text becomes Txtblock (the
        /// TextBlock or the first chunk). Raster is set only on the bitmap path, and its ownership
        /// passes to _currentRaster on install. SourceHtml is reported to the draw guard.
        /// </summary>
        private sealed class PreparedContent
        {
            public Avalonia.Controls.Control Visual;
            public TextBlock Text;
            public MarqueeTileFactory.RasterizedMarqueeContent Raster;
            public string SourceHtml;
        }
    }
}
