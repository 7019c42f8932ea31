using LorveRia.Widget;
using LorsaRo.BO.Com;
using LorsaRo.Extensions;
using SyleTia.Classes;
using SyleTia.Classes.DownloadManagement;
using SyleTia.Classes.Extensions;
using SyleTia.Classes.Helper;
using SyleTia.Classes.Platform;
using SyleTia.Classes.Platform.Overlay;
using SyleTia.Classes.Platform.Web;
using SyleTia.Controls.AutoCompleteTB;
using SyleTia.VirtualKeyboard.Controls;
using SyleTia.VirtualKeyboard.LogicalKeys;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Threading;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Threading.Tasks;

namespace SyleTia.Controls
{
    /// <summary>Widget web (AUD-16 / AVA-168). La navigation, les événements web et l'injection JS
    /// passent par <see cref="WebBro"/> (<see cref="WebView2Adapter"/> encapsule le `NativeWebView` Avalonia).
    /// <para>Les navigations sont observées (<see cref="NavigateObserved"/>) : leurs fautes sont
    /// journalisées (A-AVA-112).</para></summary>
    internal class BelvarioWebBrowser : BelvarioScrollableElement, IDisposable
    {
        /// <summary>
        /// Stays null until WebBro is first read, and returns to null after OnKill. Reinit writes a
        /// fresh adapter straight into this field, bypassing the property.
        /// </summary>
        private SyleTia.Classes.Platform.Web.WebView2Adapter _webBro;
        /// <summary>Adapter web — créé paresseusement à la 1re demande.</summary>
        public SyleTia.Classes.Platform.Web.WebView2Adapter WebBro
        {
            get
            {
                // The getter creates the adapter on demand, so any read of WebBro after OnKill has
                // nulled the field builds a new adapter.
                _webBro ??= CreateNewBrowserControl();
                return _webBro;
            }
            // An adapter assigned here gets no OnWebBroReady subscription, because only
            // CreateNewBrowserControl adds it.
            set => _webBro = value;
        }

        /// <summary>
        /// Created by EnsureWatchdogStarted after the first successful navigation. It is disposed
        /// at the start of each Reinit and in OnKill, so a new one starts only after the next
        /// success.
        /// </summary>
        private SyleTia.Classes.Platform.Web.WebViewWatchdog _watchdog;
        // State machine Reinit.
        private bool _reiniting;
        /// <summary>
        /// The count of consecutive Reinits. Value 5 (ReinitBeforeErrorPage) switches to the
        /// waiting page. A successful navigation more than 90 s after the last Reinit resets it to
        /// 0, and the retry timer sets it to 4.
        /// </summary>
        private int _reinitStreak;          // backoff par widget — N Reinit consécutifs
                                             // → délai augmentant (0 / 2 s / 5 s / 15 s / 60 s plafonné).
        private DateTime _lastReinitUtc = DateTime.MinValue; // horodatage du dernier Reinit — sert à mesurer la stabilité
        /// <summary>
        /// Example: Reinit at time T, then a successful load at T+60 s keeps the streak; a
        /// successful load at T+91 s resets it.
        /// </summary>
        private static readonly TimeSpan ReinitStabilityDelay = TimeSpan.FromSeconds(90); // navigation stable > 90 s → streak remis à 0
        /// <summary>
        /// True from ShowErrorPage until a retry tick or OnKill. While true, NavigationCompleted
        /// ignores every result, and the retry timer acts only while it is set.
        /// </summary>
        private bool _showingErrorPage;

        /// <summary>
        /// Volet C — page d'attente + re-tentative périodique.
        /// À la streak de Reinit = <see cref="ReinitBeforeErrorPage"/>, on remplace l'URL cible par la page
        /// HTML d'attente. Tous les <see cref="ErrorPageRetryPeriod"/> on retente l'URL réelle. Réinitialisée au Kill.
        /// </summary>
        private const int ReinitBeforeErrorPage = 5;
        /// <summary>
        /// Also passed to the waiting-page HTML in seconds (300), so the page and the timer use the
        /// same period.
        /// </summary>
        private static readonly TimeSpan ErrorPageRetryPeriod = TimeSpan.FromMinutes(5);
        /// <summary>
        /// Non-null means a retry is pending. StartErrorRetryTimer will not create a second timer
        /// until StopErrorRetryTimer clears this.
        /// </summary>
        private Avalonia.Threading.DispatcherTimer _errorRetryTimer;

        /// <summary>
        /// Zoom ratio computed once from the "zoomfactor" percentage and clamped to 0.25–4.
        /// </summary>
        private System.Nullable<double> _zoomFactor;
        /// <summary>
        /// Null until Showadressbar is first read, or until the setter overrides the attribute.
        /// </summary>
        private System.Nullable<bool> _showadressbar;
        /// <summary>
        /// Parsed lazily from the ';'-separated "blacklist" attribute by Blacklist.
        /// </summary>
        private System.Collections.Generic.List<string> _blacklist;
        /// <summary>
        /// Parsed lazily from the ';'-separated "whitelist" attribute by Whitelist, which may add
        /// the start host to it.
        /// </summary>
        private System.Collections.Generic.List<string> _whitelist;
        /// <summary>
        /// Created only by BuildNavPart and set back to null in OnKill, which is why every address
        /// bar handler checks it for null first.
        /// </summary>
        private AutoCompleteTextBox tbAdress = null;
        private Avalonia.Controls.Button btnGO;
        private Avalonia.Controls.Button btnHome;
        private Avalonia.Controls.Button btnBack;
        private Avalonia.Controls.Button btnKeyBoard;
        private BrowserBlackAndWhiteList _blackandwhitelist;
        /// <summary>
        /// Zero means not yet computed; HeightPnlAdress fills it on first read.
        /// </summary>
        private double heightpnlAdress = 0;
        /// <summary>
        /// Suffix generated once per widget by Gui.
        /// </summary>
        private string gui = string.Empty;
        /// <summary>
        /// The HTML last generated by BuildBrowser; when it is non-empty it is loaded as a string
        /// instead of navigating to a URL.
        /// </summary>
        private string html = string.Empty;
        /// <summary>
        /// The raw src value. BuildBrowser overwrites it with a local path for .pdf and .swf
        /// sources.
        /// </summary>
        private string _url = string.Empty;
        /// <summary>
        /// The resolved social widget URL. It stays empty for non-social widgets, and
        /// NavigationCompleted relies on that emptiness.
        /// </summary>
        private string _SocialNetWorkUrl = string.Empty;
        /// <summary>
        /// Created lazily by Keyboard; OnKill closes it and clears it.
        /// </summary>
        private FloatingTouchScreenKeyboard _keyboard = null;
        /// <summary>
        /// Value of the "scrolling" attribute, defaulting to "auto".
        /// </summary>
        private string _scrolling = null;
        private bool _socialSansFenetreTrace;                       // trace de l'absence de fenêtre, une fois par widget
        /// <summary>Panneau barre d'adresse + boutons.</summary>
        Avalonia.Controls.StackPanel _pnladressandbuttons;
        /// <summary>La politique de selection tactile de la barre d'adresse a-t-elle ete posee ? (A-AVA-177)</summary>
        private bool _politiqueSelectionTactilePosee;
        /// <summary>Flyout contextuel d'origine de la barre : il n'est affiche QUE sur pression souris (A-AVA-177).</summary>
        private Avalonia.Controls.Primitives.FlyoutBase _flyoutOrigine;
        /// <summary>Largeur minimale de la barre d'adresse (A-AVA-193).</summary>
        private const double LargeurMiniBarreAdresse = 40d;
        /// <summary>Nombre de refus du deroulant integre de l'AutoCompleteBox (A-AVA-177).</summary>
        private int _integratedDropDownRefusals;
        /// <summary>Largeur de l'ascenseur, elargi pour le tactile.</summary>
        private const double LargeurAscenseurTactile = 28d;

        /// <summary>
        /// True only when Url is absolute, its host equals the ServerRoot host (case-insensitive),
        /// and its path is exactly /Resources/map.html. The query string plays no part because
        /// AbsolutePath excludes it. NavigationCompleted skips script injection for this page.
        /// </summary>
        private bool isMap { get { return (Uri.TryCreate(AppContextParams.ServerRoot, UriKind.Absolute, out var serverUri) && Uri.TryCreate(Url, UriKind.Absolute, out var urlUri) && serverUri.Host.Equals(urlUri.Host, StringComparison.InvariantCultureIgnoreCase) && urlUri.AbsolutePath.Equals("/Resources/map.html", StringComparison.InvariantCultureIgnoreCase)); } }

        /// <summary>AUD-21 — true si l'URL n'est pas une vraie page web (vide, about:, data:,
        /// chrome-error:, http://localhost).</summary>
        internal static bool IsTechnicalBrowserUrl(string url)
        {
            // Null or blank counts as technical. Reinit therefore never restores such a value, and
            // NavigationStarted lets it through without list filtering.
            if (string.IsNullOrWhiteSpace(url))
            {
                return true;
            }
            return url.StartsWith("about:", StringComparison.OrdinalIgnoreCase)
                   || url.StartsWith("data:", StringComparison.OrdinalIgnoreCase)
                   || url.StartsWith("chrome-error:", StringComparison.OrdinalIgnoreCase)
                   || url.TrimEnd('/').Equals("http://localhost", StringComparison.OrdinalIgnoreCase);
        }

        public string Gui
        {
            get
            {
                if (string.IsNullOrEmpty(gui))
                {
                    // The tick count is turned into a string and its first eight digits are
                    // dropped, keeping the fast-changing low-order part. It is computed once per
                    // instance and reused in the synthetic page name built by BuildBrowser.
                    gui = DateTime.UtcNow.Ticks.ToString().Substring(8);
                }
                return gui;
            }
        }
        private int OffsetX
        {
            get
            {
                // An absent or empty "offsetx" gives 0. Convert.ToInt32 throws on a non-integer
                // value. The value -999 on both axes selects direct navigation in BuildBrowser.
                if (WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "offsetx"))
                {
                    return Convert.ToInt32(ScrollableElement_attributes["offsetx"]);
                }
                return 0;
            }
        }
        private int OffsetY
        {
            get
            {
                // Same rule as OffsetX, read from "offsety".
                if (WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "offsety"))
                {
                    return Convert.ToInt32(ScrollableElement_attributes["offsety"]);
                }
                return 0;
            }
        }
        public double ZoomFactor
        {
            get
            {
                if (!_zoomFactor.HasValue)
                {
                    // The attribute is an integer percentage, with 100 when absent. Example: "150"
                    // gives 1.5, "10" gives 0.1 and is raised to 0.25, and "500" gives 5 and is
                    // lowered to 4.
                    _zoomFactor = WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "zoomfactor") ? Convert.ToInt32(ScrollableElement_attributes["zoomfactor"]) : 100;
                    _zoomFactor = _zoomFactor / 100;
                    if (_zoomFactor < 0.25)
                    {
                        _zoomFactor = 0.25;
                    }
                    if (_zoomFactor > 4)
                    {
                        _zoomFactor = 4;
                    }
                }
                return _zoomFactor.Value;
            }
        }
        public bool NavAllowed
        {
            get
            {
                // An absent attribute means false. Otherwise Convert.ToBoolean accepts only "true"
                // or "false" (case-insensitive) and throws on anything else.
                if (!WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "navallowed"))
                {
                    return false;
                }
                return Convert.ToBoolean(ScrollableElement_attributes["navallowed"]);
            }
        }
        private BrowserBlackAndWhiteList BlackAndWhiteList
        {
            get
            {
                // Built once from the current Whitelist and Blacklist results. The same object is
                // then used for popups, NavigationStarted and Goto.
                _blackandwhitelist ??= new BrowserBlackAndWhiteList(Whitelist, Blacklist);
                return _blackandwhitelist;
            }
        }
        public double HeightPnlAdress
        {
            get
            {
                // Ten percent of the canvas height, clamped to 20–50. Example: a 300-high canvas
                // gives 30, a 100-high canvas gives 20, and an 800-high canvas gives 50. The value
                // is computed once.
                if (heightpnlAdress == 0)
                {
                    heightpnlAdress = ScrollableElementCanvas.Height * 0.10;
                    if (heightpnlAdress < 20)
                    {
                        heightpnlAdress = 20;
                    }
                    else if (heightpnlAdress > 50)
                    {
                        heightpnlAdress = 50;
                    }
                }
                return heightpnlAdress;
            }
        }
        internal FloatingTouchScreenKeyboard Keyboard
        {
            get
            {
                // The popup is anchored below the widget. It is not focusable, so it never takes
                // focus from the field being typed in. Light dismiss is off, so tapping elsewhere
                // does not close it.
                _keyboard ??= new SyleTia.VirtualKeyboard.Controls.FloatingTouchScreenKeyboard
                {
                    Focusable = false,
                    IsOpen = false,
                    PlacementTarget = this,
                    Placement = PlacementMode.Bottom,
                    IsLightDismissEnabled = false,
                };
                return _keyboard;
            }
        }
        public string Scrolling
        {
            get
            {
                // A "no" value makes NavigationCompleted hide the body overflow. The value is also
                // passed to the iframe wrapper in BuildBrowser.
                _scrolling ??= ScrollableElement_attributes.ContainsKey("scrolling") ? ScrollableElement_attributes["scrolling"] : "auto";
                return _scrolling;
            }
            set => _scrolling = value;
        }
        public bool Showadressbar
        {
            get
            {
                if (!_showadressbar.HasValue)
                {
                    // Drives most layout and behaviour choices: the browser height, the list Tag,
                    // URL restoration in Reinit, the retry button on the waiting page, and the
                    // address bar panel itself.
                    _showadressbar = ScrollableElement_attributes.ContainsKey("showadressbar") ? Convert.ToBoolean(ScrollableElement_attributes["showadressbar"]) : false;
                }
                return _showadressbar.Value;
            }
            set => _showadressbar = value;
        }

        public bool AutoScroll
        {
            get
            {
                // Reads src directly, HTML-decoded, and not Url, so social widgets are recognised
                // by their relative path.
                string src = WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "src") ? System.Net.WebUtility.HtmlDecode(ScrollableElement_attributes["src"]) : string.Empty;
                if (src.StartsWith("/resources/fb.html?pgName", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Social "fb" pages scroll unless the query says autoscroll=false. Example:
                    // "...?pgName=x&autoscroll=False" disables it, while a missing parameter
                    // leaves it on.
                    return !src.GetParamQueryNS("autoscroll", true).Equals("false", StringComparison.InvariantCultureIgnoreCase);
                }
                if (src.StartsWith("/resources/tw.html?pgName", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Social "tw" pages never scroll automatically.
                    return false;
                }
                // Every other page needs autoscroll="true" and navigation not allowed, since
                // auto-scrolling a page the user can browse would fight with the user.
                return WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "autoscroll")
                    && ScrollableElement_attributes["autoscroll"].Equals("true", StringComparison.InvariantCultureIgnoreCase)
                    && !NavAllowed;
            }
        }
        public List<string> Blacklist
        {
            get
            {
                if (_blacklist is null)
                {
                    // Entries are split on ';' with empties dropped and each trimmed. Example:
                    // "a.b; c.d;;" gives ["a.b","c.d"].
                    _blacklist = WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "blacklist")
                    ? [.. ScrollableElement_attributes["blacklist"].Split(';', StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim())]
                    : [];
                }
                if (!string.IsNullOrWhiteSpace(Url) && _blacklist.Count > 0)
                {
                    Uri newuri;
                    // Runs on every read. When the start URL's host is listed exactly
                    // (case-insensitive), every entry containing that host is removed, so the
                    // widget's own start page can never be blacklisted. Example: with host "a.b",
                    // the entries "a.b" and "x.a.b" both go.
                    if (Uri.TryCreate(Url, UriKind.Absolute, out newuri) && _blacklist.Contains(newuri.Host, StringComparer.OrdinalIgnoreCase))
                    {
                        _blacklist.RemoveAll(r => r.Contains(newuri.Host, StringComparison.InvariantCultureIgnoreCase));
                    }
                }
                return _blacklist;
            }
            set => _blacklist = value;
        }
        public List<string> Whitelist
        {
            get
            {
                if (_whitelist is null)
                {
                    // _whitelist is assigned before Url is read below. This matters because Url
                    // can reach SocialNetWorkUrl, which reads Whitelist again and must find a list
                    // rather than re-enter this branch.
                    _whitelist = WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "whitelist")
                    ? [.. ScrollableElement_attributes["whitelist"].Split(';', StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim())]
                    : [];

                    if (!string.IsNullOrWhiteSpace(Url) && _whitelist.Count > 0 && System.Uri.TryCreate(Url, UriKind.Absolute, out System.Uri newuri))
                    {
                        if (!_whitelist.Contains(newuri.Host, StringComparer.OrdinalIgnoreCase))
                        {
                            string top = newuri.Host.IndexOf('.') != newuri.Host.LastIndexOf('.') ? newuri.Host.Substring(newuri.Host.IndexOf('.') + 1) : newuri.Host;
                            if (!_whitelist.Contains(top))
                            {
                                string newurit = newuri.Scheme + Uri.SchemeDelimiter + newuri.Host;
                                _whitelist.Add(newurit);
                            }
                        }
                    }
                }
                return _whitelist;
            }
            set => _whitelist = value;
        }
        // Les url (=src) des widgets réseaux sociaux sont relatives (/resources/xxxx) :
        // la racine du serveur est implicite et doit être ajoutée.
        public string SocialNetWorkUrl
        {
            get
            {
                if (string.IsNullOrEmpty(_SocialNetWorkUrl))
                {
                    if (_url.StartsWith("/resources/fb.html?pgName", StringComparison.InvariantCultureIgnoreCase)
                    || _url.StartsWith("/resources/tw.html?pgName", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Resolution needs the display window's content scaling to turn the widget
                        // size into device pixels.
                        MainView display = GetDisplayWindow();
                        // Tant que la fenêtre d'affichage n'est pas résolue, rien n'est mis en cache :
                        // le prochain appel re-essaiera la résolution.
                        if (display is null)
                        {
                            if (!_socialSansFenetreTrace)
                            {
                                _socialSansFenetreTrace = true;
                                PlayerErrorHelper.WriteLogInfo(
                                    "BelvarioWebBrowser.SocialNetWorkUrl : fenêtre d'affichage indisponible, URL sociale non résolue (nouvelle tentative au prochain accès)");
                            }
                            return _url;
                        }
                        _socialSansFenetreTrace = false;  // fenêtre apparue plus tard : reprise tracée si ça recasse
                        string serverRoot = AppContextParams.ServerRoot;
                        // Example: Width 400 with ScaleX 1.5 gives width=600. The social page
                        // receives its real pixel size through the query.
                        int realwidth = (int)(this.Width * display.ContentScaler.ScaleX);
                        int realheight = (int)(this.Height * display.ContentScaler.ScaleY);
                        // The root's trailing '/' is trimmed because _url already starts with '/'.
                        string url = serverRoot.TrimEnd('/') + _url;

                        url = url.SetUrlParameter("width", realwidth.ToString());
                        url = url.SetUrlParameter("height", realheight.ToString());
                        // The server root is allowed so navigation inside the social page is not
                        // blocked when a whitelist is in force.
                        if (!Whitelist.Contains(serverRoot))
                        {
                            Whitelist.Add(serverRoot);
                        }

                        // The hour-stamped parameter is fixed once the URL is cached, so it
                        // records the hour of first resolution.
                        _SocialNetWorkUrl = url + "&dtdummy=" + DateTime.UtcNow.ToString("ddMMyyyyHH");
                    }
                }
                return _SocialNetWorkUrl;
            }
            set => _SocialNetWorkUrl = value;
        }

        public string Url
        {
            get
            {
                if (string.IsNullOrEmpty(_url))
                {
                    // The src attribute is HTML-decoded, so "&amp;" in the configuration becomes
                    // "&". Without src, a fixed default site is used.
                    _url = WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "src") ? System.Net.WebUtility.HtmlDecode(ScrollableElement_attributes["src"]) : "https://www.alritor.example/";
                }
                // Social widgets never expose their relative src; callers always receive the
                // absolute, sized URL, or _url while the window is unresolved.
                if (_url.StartsWith("/resources/fb.html?pgName", StringComparison.InvariantCultureIgnoreCase)
                || _url.StartsWith("/resources/tw.html?pgName", StringComparison.InvariantCultureIgnoreCase))
                {
                    return SocialNetWorkUrl;
                }
                return _url;
            }
            set => _url = value;
        }
        /// <summary>
        /// Only forwards to the base class. The browser itself is built later, in Initialize.
        /// </summary>
        public BelvarioWebBrowser(System.Collections.Generic.Dictionary<string, string> canvas_style, System.Collections.Generic.Dictionary<string, string> attributes, string id)
        : base(canvas_style, attributes, id)
        {
        }

        /// <summary>true si le WebView est prêt et non détruit.</summary>
        private bool IsWebViewValid()
        {
            try
            {
                // Being disposed or not fully built counts as invalid instead of throwing; the
                // retry timer uses this.
                return _webBro?.IsReady ?? false;
            }
            catch (Exception ex) when (ex is ObjectDisposedException or InvalidOperationException)
            {
                return false;
            }
        }

        /// <summary>Crée un nouveau controle navigateur (à l'instanciation comme au Reinit).</summary>
        private SyleTia.Classes.Platform.Web.WebView2Adapter CreateNewBrowserControl()
        {
            // The adapter covers the whole canvas width. Its height leaves room for the address
            // bar when it is shown, and Canvas.SetBottom in OnWebBroReady keeps that space at the
            // top.
            SyleTia.Classes.Platform.Web.WebView2Adapter browser = new(TreeHelper.BuildElementName(this.Name, "_webBrowser"), true) { Width = this.ScrollableElementCanvas.Width };
            browser.Height = Showadressbar ? this.ScrollableElementCanvas.Height - HeightPnlAdress : this.ScrollableElementCanvas.Height;
            // The list object is attached as Tag only when the address bar is shown.
            browser.Tag = Showadressbar ? BlackAndWhiteList : null;
            // Handlers are attached only when this adapter reports Ready, never at construction.
            browser.Ready += OnWebBroReady;
            return browser;
        }

        private void OnWebBroReady(object sender, EventArgs e)
        {
            // Guards against a Ready raised after OnKill has cleared the field.
            if (_webBro is null)
            {
                return;
            }
            // Attaching here means an adapter that never becomes ready gets no navigation,
            // filtering or failure handlers at all.
            AttachBrowserEvents();
            Canvas.SetBottom(_webBro, 0);
        }

        /// <summary>Détruit proprement le WebView2 en place et en recrée un, avec un backoff croissant
        /// selon le nombre de Reinit consécutifs (0 / 2 s / 5 s / 15 s / 60 s). Au seuil
        /// <see cref="ReinitBeforeErrorPage"/>, la page d'attente est affichée à la place.</summary>
        private void Reinit(string reason)
        {
            // Nothing is rebuilt once the widget is killed; watchdog or navigation callbacks that
            // arrive late end here.
            if (IsKilled)
            {
                return;
            }
            if (_reiniting)
            {
                return;   // déjà en cours de reconstruction (race navigation/watchdog)
            }
            _reiniting = true;
            // The watchdog is stopped first so that it cannot request a second Reinit during the
            // rebuild; a new one starts only after the next successful load.
            _watchdog?.Dispose();
            _watchdog = null;
            int streak = ++_reinitStreak;
            _lastReinitUtc = DateTime.UtcNow;
            // Backoff by streak: 1 gives 0 s, 2 gives 2 s, 3 gives 5 s, 4 gives 15 s, and 5 or
            // more gives 60 s. Streaks of 5 and above take the waiting-page branch below, so the
            // 60 s value only appears in the log.
            int delayMs = streak switch { 1 => 0, 2 => 2000, 3 => 5000, 4 => 15000, _ => 60000 };
            PlayerErrorHelper.WriteLogInfo($"[WEBNAV] Reinit #{streak} widget='{this.Name}' raison={reason} backoff={delayMs / 1000}s url='{_webBro?.CurrentUrl}'");

            // Volet C — réacheminer vers la page d'attente une fois le seuil atteint.
            if (streak >= ReinitBeforeErrorPage)
            {
                if (streak == ReinitBeforeErrorPage)
                {
                    PlayerErrorHelper.SendError($"[WEBNAV] widget '{this.Name}' : navigation en échec persistant (url='{this.Url}') → page d'attente + re-tentative {ErrorPageRetryPeriod.TotalMinutes:0} min (A-AVA-140)",
                                                new Exception("web widget navigation failing repeatedly"));
                }
                _reiniting = false;   // on libère la porte AVANT de lancer la page d'attente — c'est elle qui
                                      // inhibera les futures NavigationCompleted (via _showingErrorPage).
                ShowErrorPage();
                return;
            }

            // The teardown runs on the dispatcher while _reiniting stays true. Any
            // NavigationCompleted raised by the dying view therefore returns early.
            Dispatcher.InvokeAsync(async () =>
            {
                try
                {
                    if (IsKilled)
                    {
                        return;   // AUD-19 : kiosque fermé pendant le backoff Reinit
                    }
                    // The address is captured before the view is disposed, so it can be restored
                    // on the rebuilt one.
                    string src = _webBro?.CurrentUrl;
                    // Détacher proprement l'ancien pour ne rien fuir
                    if (_webBro != null && ScrollableElementCanvas.ContainsExt(_webBro))
                    {
                        ScrollableElementCanvas.Children.Remove(_webBro);
                    }
                    // DetachBrowserEvents works on _webBro, so it must run before the field is
                    // replaced below.
                    DetachBrowserEvents();
                    if (_webBro != null)
                    {
                        _webBro.Ready -= OnWebBroReady;
                        _webBro.Dispose();
                    }
                    // Volet C — backoff avant la recréation.
                    if (delayMs > 0)
                    {
                        // During this wait the old adapter is disposed and off the canvas;
                        // IsKilled is checked again afterwards because the widget may close
                        // meanwhile.
                        await Task.Delay(delayMs);
                        if (IsKilled)
                        {
                            return;   // AUD-19 : kiosque fermé pendant le backoff
                        }
                    }
                    // Rebuild from clean state
                    _webBro = CreateNewBrowserControl();
                    // Reprendre l'URL réelle UNIQUEMENT si l'utilisateur avait navigué ailleurs.
                    // Exclut les sentinelles techniques.
                    bool restore = Showadressbar
                        && !IsTechnicalBrowserUrl(src)
                        && !string.Equals(src, this.Url, StringComparison.OrdinalIgnoreCase);
                    // BuildBrowser adds the new adapter to the canvas and waits for it to be ready
                    // before navigating.
                    await BuildBrowser(restore ? src : null);
                    return;
                }
                catch (Exception ex)
                {
                    PlayerErrorHelper.SendError("BelvarioWebBrowser.Reinit lambda (AUD-19)", ex);
                    return;
                }
                finally
                {
                    // Cleared only after BuildBrowser finishes or fails, so the whole rebuild
                    // counts as one Reinit.
                    _reiniting = false;
                }
            });
        }

        /// <summary>Volet C — affiche une page HTML d'attente à la place de l'URL cible après le seuil de Reinit.
        /// <c>_showingErrorPage = true</c> est posé avant de naviguer pour qu'aucun NavigationCompleted
        /// ne relance un Reinit ; une re-tentative périodique <see cref="ErrorPageRetryPeriod"/> retente l'URL réelle.</summary>
        private void ShowErrorPage()
        {
            // A killed widget shows no page and starts no timer.
            if (IsKilled)
            {
                return;
            }
            Dispatcher.InvokeAsync(async () =>
            {
                bool afficheeOuTentee = false;
                try
                {
                    if (IsKilled || _webBro is null)
                    {
                        return;
                    }
                    // Translated texts are used when present and non-blank; otherwise fixed French
                    // defaults are used.
                    if (!SyleTia.Classes.CustomPlayerTrad.TryGetTrad("WebContentUnavailable", out string message)
                        || string.IsNullOrWhiteSpace(message))
                    {
                        message = "Contenu momentanément indisponible";
                    }
                    if (!SyleTia.Classes.CustomPlayerTrad.TryGetTrad("WebContentRetry", out string retry)
                        || string.IsNullOrWhiteSpace(retry))
                    {
                        retry = "Réessayer";
                    }
                    // The retry button is offered only when the user has an address bar;
                    // kiosk-only widgets get an empty label.
                    string retryButton = Showadressbar ? retry : string.Empty;
                    // The page receives the target URL and the 300-second period so it can refer
                    // to the upcoming retry.
                    string html = LorveRia.Widget.WebErrorHTML.GetErrorHTML(message, this.Url, retryButton, (int)ErrorPageRetryPeriod.TotalSeconds);
                    // _showingErrorPage à TRUE dès maintenant : les NavigationCompleted issus de la page d'attente
                    // ne réentrent plus dans Reinit.
                    _showingErrorPage = true;
                    // Set before the await, so the timer starts even if NavigateToStringAsync
                    // throws.
                    afficheeOuTentee = true;
                    await _webBro.NavigateToStringAsync(html);
                    PlayerErrorHelper.WriteLogInfo($"[WEBNAV] page d'attente affichée widget='{this.Name}' url='{this.Url}' — re-tentative dans {ErrorPageRetryPeriod.TotalMinutes:0} min");
                }
                catch (Exception ex)
                {
                    PlayerErrorHelper.SendError("BelvarioWebBrowser.ShowErrorPage", ex);
                }
                finally
                {
                    // Démarrage du timer dans un `finally` : succès OU échec de l'affichage aboutissent à un timer démarré.
                    if (afficheeOuTentee && !IsKilled)
                    {
                        StartErrorRetryTimer();
                    }
                }
            });
        }

        /// <summary>Volet C — timer périodique qui retente l'URL réelle pendant que la page d'attente est affichée.</summary>
        private void StartErrorRetryTimer()
        {
            if (IsKilled)
            {
                return;   // AUD-19 : kiosque fermé entre le NavigateToStringAsync et ce démarrage
            }
            // Garde : un seul timer à la fois.
            if (_errorRetryTimer != null)
            {
                return;
            }
            // A single-period timer in practice: its Tick handler stops it before navigating, and
            // a failed retry leads to a new one through Reinit and ShowErrorPage.
            _errorRetryTimer = new Avalonia.Threading.DispatcherTimer(Avalonia.Threading.DispatcherPriority.Background)
            {
                Interval = ErrorPageRetryPeriod
            };
            _errorRetryTimer.Tick += (_, _) =>
            {
                // The tick does nothing if the waiting page is no longer shown, for example when a
                // user navigation already succeeded, or if the view is not usable.
                if (IsKilled || !_showingErrorPage || !IsWebViewValid())
                {
                    return;
                }
                PlayerErrorHelper.WriteLogInfo($"[WEBNAV] re-tentative URL réelle widget='{this.Name}' url='{this.Url}'");
                // On bascule _showingErrorPage = false AVANT de naviguer : la navigation attendue aboutit
                // dans le handler NavigationCompleted.
                _showingErrorPage = false;
                // Example of the cycle: the tick sets the streak to 4 and navigates. Success comes
                // at least five minutes after the last Reinit, so it resets the streak to 0;
                // failure makes the streak 5 and shows the waiting page again.
                StopErrorRetryTimer();
                _reinitStreak = ReinitBeforeErrorPage - 1; // un nouvel échec ramène directement la page d'attente
                NavigateObserved(this.Url, "re-tentative page d'attente");
            };
            _errorRetryTimer.Start();
        }

        private void StopErrorRetryTimer()
        {
            _errorRetryTimer?.Stop();
            _errorRetryTimer = null;
        }

        /// <summary>Navigation observée : envoie la navigation au coeur natif et <b>observe</b> la Task via
        /// continuation (A-AVA-112 : pas d'exception silencieuse).
        /// <para>Seules les URL absolues sont envoyées au coeur ; les autres sont journalisées et ignorées.</para></summary>
        private void NavigateObserved(string url, string contexte)
        {
            // Relative strings such as "/resources/x" are logged and dropped, since the native
            // core accepts only absolute addresses.
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri? parsedUri))
            {
                PlayerErrorHelper.WriteLogInfo($"[WEBNAV] navigation ignorée ({contexte}) — URL non absolue : '{url}'");
                return;
            }
            // Takes a local copy so a Reinit that swaps _webBro cannot change which adapter
            // receives this call.
            var coeur = _webBro;
            if (coeur is null)
            {
                return;
            }
            // The continuation runs only when the task faults, and reports its AggregateException;
            // a successful navigation leaves no trace here.
            coeur.NavigateAsync(url).ContinueWith(
                t => PlayerErrorHelper.SendError($"BelvarioWebBrowser.NavigateObserved ({contexte}) url='{url}'", t.Exception!),
                TaskContinuationOptions.OnlyOnFaulted);
        }

        // ---- Événements web (Avalonia natif) + injection JS (WebView2Adapter) ----

        private void NativeWebView_NavigationStarted(object? sender, Avalonia.Controls.WebViewNavigationStartingEventArgs e)
        {
            // A request with no URI yields an empty string and is ignored without filtering.
            string url = e.Request?.AbsoluteUri ?? string.Empty;
            if (string.IsNullOrWhiteSpace(url))
            {
                return;
            }
            bool blocked = false;
            // mailto: and tel: are always cancelled, and no refusal message is shown for them.
            if (url.StartsWith("mailto:", StringComparison.InvariantCultureIgnoreCase)
                || url.StartsWith("tel:", StringComparison.InvariantCultureIgnoreCase))
            {
                blocked = true;
            }
            // Les URL techniques (chrome-error://, about:, data:) ne passent pas par le filtrage de la liste blanche/noire.
            else if (BlackAndWhiteList != null && !IsTechnicalBrowserUrl(url)
                     && (BlackAndWhiteList.Blacklist.Count + BlackAndWhiteList.Whitelist.Count) > 0)
            {
                string currentUrl = _webBro?.CurrentUrl ?? string.Empty;
                // The current address is passed as context for the decision; the rewritten address
                // returned in the out value is not used here.
                if (!BlackAndWhiteList.AllowedURL(url, currentUrl, out _))
                {
                    blocked = true;
                    // Informer l'utilisateur que la navigation a été bloquée.
                    AfficherMessageNavigationRefusee(url);
                }
            }
            if (blocked)
            {
                e.Cancel = true;
                return;
            }

            // Synchroniser la barre d'adresse avec l'URL en cours, sauf si l'utilisateur y saisit.
            if (Showadressbar && tbAdress != null && !url.StartsWith("about:", StringComparison.OrdinalIgnoreCase) && !url.StartsWith("data:", StringComparison.OrdinalIgnoreCase))
            {
                bool userFocused = tbAdress.IsFocused
                    || (tbAdress.FindChildren<TextBox>().FirstOrDefault()?.IsFocused == true);
                // Goes through PoserAdresseSansSuggestions so the resulting TextChanged is not
                // taken for typing.
                if (!userFocused) PoserAdresseSansSuggestions(url);
            }
        }
        /// <summary>
        /// async void: every exception is caught below, because none may escape into the
        /// dispatcher.
        /// </summary>
        private async void NativeWebView_NavigationCompleted(object? sender, Avalonia.Controls.WebViewNavigationCompletedEventArgs e)
        {
            if (IsKilled) return;   // AUD-19 : filet si le WebView a déjà été Disposé pendant un Reinit lambda
            try
            {
                // La barre d'adresse reflète CurrentUrl à chaque navigation.
                if (Showadressbar && tbAdress != null)
                    PoserAdresseSansSuggestions(_webBro?.CurrentUrl);
                SynchroniserBoutonPrecedent();
                if (_reiniting)
                {
                    return;   // navigation « terminée » parce que le WebView a été détruit par notre Reinit
                }
                if (_showingErrorPage)
                {
                    return;   // Volet C — la navigation terminée est celle de la page d'attente elle-même
                }
                // Volet C — remise du backoff UNIQUEMENT après une navigation stable (ReinitStabilityDelay = 90 s
                // depuis le dernier Reinit).
                if (e.IsSuccess)
                {
                    // Both conditions are needed: a success soon after a Reinit does not prove
                    // stability.
                    if (_reinitStreak != 0 && DateTime.UtcNow - _lastReinitUtc > ReinitStabilityDelay)
                    {
                        PlayerErrorHelper.WriteLogInfo($"[WEBNAV] navigation stable rétablie après {_reinitStreak} Reinit widget='{this.Name}' url='{_webBro?.CurrentUrl}'");
                        _reinitStreak = 0;
                    }
                    StopErrorRetryTimer();       // volet C — plus besoin du timer si l'URL réelle a fini par aboutir
                    // Does nothing if a watchdog already runs, so only the first success after
                    // each Reinit starts one.
                    EnsureWatchdogStarted(); // premier chargement réussi → surveillance du WebView démarre ici
                    string script = string.Empty;
                    if (Scrolling.Equals("no", StringComparison.InvariantCultureIgnoreCase))
                    {
                        script += "document.querySelector('body').style.overflow='hidden';\r\n";
                    }
                    // Social widgets and the map page get only the overflow rule. SocialNetWorkUrl
                    // is empty for every other widget, so this test selects ordinary pages.
                    if (string.IsNullOrWhiteSpace(SocialNetWorkUrl) && !isMap)
                    {
                        // ---- Listener focusin/focusout — hors Android (l'IME natif y gère la saisie) ----
                        if (!OperatingSystem.IsAndroid())
                        {
                        // The posted object {sens, tagName, type} is deserialised as
                        // HTmlElementFocus in WebMessageReceived. The key names must match its
                        // members, since System.Text.Json matching is case-sensitive by default.
                        // The _mbFocusInstalled and _mbObserver flags keep the listeners from
                        // being installed twice on one document.
                        script += @"
                        (function() {
                            function _mbPost(payload) {
                                try {
                                    if (window.chrome && window.chrome.webview && window.chrome.webview.postMessage) {
                                        window.chrome.webview.postMessage(payload);
                                    } else if (window.external && window.external.postMessage) {
                                        window.external.postMessage(JSON.stringify(payload));
                                    }
                                } catch (err) { /* bridge indispo : silencieux */ }
                            }
                            function _mbIsValid(el) {
                                if (!el) return false;
                                if (el.tagName !== 'INPUT' && el.tagName !== 'TEXTAREA') return false;
                                if (el.readOnly || el.disabled) return false;
                                return true;
                            }
                            function _mbResolveTarget(e) {
                                // Traverse les Shadow DOM ouverts (Web Components).
                                if (e && e.composedPath) {
                                    var path = e.composedPath();
                                    if (path && path.length > 0 && path[0]) return path[0];
                                }
                                return e ? e.target : null;
                            }
                            function _mbFocusIn(e) {
                                var el = _mbResolveTarget(e);
                                if (!_mbIsValid(el)) return;
                                _mbPost({ sens: 'in', tagName: el.tagName, type: (el.type || '').toLowerCase() });
                            }
                            function _mbFocusOut(e) {
                                var el = _mbResolveTarget(e);
                                if (!_mbIsValid(el)) return;
                                _mbPost({ sens: 'out', tagName: el.tagName, type: (el.type || '').toLowerCase() });
                            }
                            function _mbInstallOn(doc) {
                                if (!doc || doc._mbFocusInstalled) return;
                                doc._mbFocusInstalled = true;
                                // Capture phase (true) : se déclenche AVANT que les widgets puissent
                                // appeler stopPropagation. Plus fiable que la bubble phase.
                                doc.addEventListener('focusin',  _mbFocusIn,  true);
                                doc.addEventListener('focusout', _mbFocusOut, true);

                                if (_mbIsValid(doc.activeElement)) {
                                    _mbPost({ sens: 'in',
                                              tagName: doc.activeElement.tagName,
                                              type: (doc.activeElement.type || '').toLowerCase() });
                                }
                            }
                            function _mbWalkFrames(rootDoc) {
                                if (!rootDoc) return;
                                _mbInstallOn(rootDoc);
                                try {
                                    var iframes = rootDoc.querySelectorAll('iframe, frame');
                                    for (var i = 0; i < iframes.length; i++) {
                                        try {
                                            var d = iframes[i].contentDocument
                                                 || (iframes[i].contentWindow && iframes[i].contentWindow.document);
                                            if (d) _mbWalkFrames(d);
                                        } catch (err) {
                                            // Cross-origin iframe → SecurityError. Ignored : chatbots
                                            // hostés sur le même domaine que le widget passent ici.
                                        }
                                    }
                                } catch (err) {}
                            }

                            _mbWalkFrames(document);

                            // Observer pour iframes/widgets ajoutés dynamiquement (Dydu, Crisp,
                            // Intercom… sont injectés async par leur SDK quelques secondes après
                            // le DOMContentLoaded). On re-walk à chaque mutation significative.
                            try {
                                if (!window._mbObserver) {
                                    window._mbObserver = new MutationObserver(function(mutations) {
                                        for (var i = 0; i < mutations.length; i++) {
                                            if (mutations[i].addedNodes && mutations[i].addedNodes.length > 0) {
                                                _mbWalkFrames(document);
                                                return;
                                            }
                                        }
                                    });
                                    window._mbObserver.observe(document.body || document.documentElement,
                                                               { childList: true, subtree: true });
                                }
                            } catch (err) {}
                        })();
                    ";
                        }
                        // Déplacement du curseur par les flèches gauche/droite dans les champs de saisie.
                        script += @"
                        (function() {
                            function _mbGetCaret(ctrl) {
                                if (ctrl.selectionStart || ctrl.selectionStart == '0')
                                    return { start: ctrl.selectionStart, end: ctrl.selectionEnd };
                                return { start: 0, end: 0 };
                            }
                            function _mbSetCaret(ctrl, pos) {
                                if (ctrl.setSelectionRange) { ctrl.focus(); ctrl.setSelectionRange(pos, pos); }
                            }
                            document.addEventListener('keyup', function(event) {
                                var el = event.target;
                                if (!el || (el.tagName !== 'INPUT' && el.tagName !== 'TEXTAREA')) return;
                                if (event.keyCode === 37 || event.keyCode === 39) {
                                    var pos = _mbGetCaret(el).start;
                                    _mbSetCaret(el, event.keyCode === 37 ? pos - 1 : pos + 1);
                                }
                            }, false);
                        })();
                    ";
                    // Becomes a literal true or false in the script, so the context menu is
                    // blocked only for widgets without an address bar.
                    var hideBrowserTools = !Showadressbar;
                    script += @"
                        (function() {
                            // Bloque les raccourcis devtools (F12, Ctrl+Shift+I/J/C, Ctrl+U).
                            document.addEventListener('keydown', function(e) {
                                var k = e.keyCode || e.which;
                                var ctrlShift = e.ctrlKey && e.shiftKey;
                                if (k === 123                                          // F12
                                    || (ctrlShift && (k === 73 || k === 74 || k === 67)) // Ctrl+Shift+I/J/C
                                    || (e.ctrlKey && k === 85)) {                       // Ctrl+U (view-source)
                                    e.preventDefault();
                                    e.stopPropagation();
                                }
                            }, true);

                            // Empêche le swipe horizontal de naviguer back/forward (kiosque tactile).
                            // touch-action:pan-y autorise le scroll vertical mais bloque les gestes horizontaux.
                            try {
                                var s = document.documentElement.style;
                                s.touchAction = 'pan-y';
                                s.overscrollBehaviorX = 'none';
                            } catch (err) {}

                            // Menu contextuel : bloqué uniquement quand la barre d'adresse n'est pas
                            // visible (cf. WPF AreDefaultContextMenusEnabled conditionnel).
                            if (" + (hideBrowserTools ? "true" : "false") + @") {
                                document.addEventListener('contextmenu', function(e) {
                                    e.preventDefault();
                                    e.stopPropagation();
                                }, true);
                            }

                            // Neutralise window.close() — un kiosque ne doit JAMAIS être fermé
                            // par un script web. Parité WPF : CoreWebView2.WindowCloseRequested
                            // était souscrit avec un handler vide pour empêcher la fermeture par
                            // défaut. La neutralisation côté JS couvre la majorité des cas
                            // (window.close, self.close, top.close).
                            try {
                                var noop = function() {};
                                window.close = noop;
                                if (window.self)  window.self.close  = noop;
                                if (window.top && window.top !== window) {
                                    try { window.top.close = noop; } catch (_) {}
                                }
                            } catch (err) {}
                        })();
                    ";
                    }
                    // Garde explicite : IsKilled + _webBro non-null + script non-vide.
                    if (!IsKilled && _webBro is not null && !string.IsNullOrWhiteSpace(script))
                    {
                        // The script runs after each successful navigation, so every newly loaded
                        // document gets its own listeners.
                        await _webBro.ExecuteScriptAsync(script).ConfigureAwait(true);
                    }
                }
                else
                {
                   PlayerErrorHelper.WriteLogInfo($"[WEBNAV] échec navigation widget='{this.Name}' url='{_webBro?.CurrentUrl}' → Reinit");
                   // Any failed load, including one started by the retry timer, goes through the
                   // backoff state machine.
                   Reinit("échec navigation (IsSuccess=false)");
                }
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("BelvarioWebBrowser.NativeWebView_NavigationCompleted (AUD-19)", ex);
            }
        }
        private void NativeWebView_NewWindowRequested(object? sender, Avalonia.Controls.WebViewNewWindowRequestedEventArgs e)
        {
            // Tout popup passe par la liste blanche/noire, y compris les liens target=_blank.
            if (BlackAndWhiteList != null)
            {
                string currentUrlForPopup = _webBro?.CurrentUrl ?? string.Empty;
                string popupUrl = e.Request?.AbsoluteUri ?? string.Empty;
                if (BlackAndWhiteList.AllowedURL(popupUrl, currentUrlForPopup, out _))
                {
                    NavigateObserved(popupUrl, "NewWindowRequested (liste blanche)");
                }
                else
                {
                    // Informer l'utilisateur que la navigation demandée a été bloquée.
                    AfficherMessageNavigationRefusee(popupUrl);
                }
            }
            else
            {
                NavigateObserved(e.Request?.AbsoluteUri, "NewWindowRequested (sans liste)");
            }
            // Always set, so no separate window is ever opened by the engine.
            e.Handled = true;
        }

        /// <summary>Reçoit les messages postés par le script de focus (HTmlElementFocus sérialisé en JSON
        /// via window.chrome.webview.postMessage) et ouvre le clavier virtuel dans le mode adapté.</summary>
        private void NativeWebView_WebMessageReceived(object? sender, Avalonia.Controls.WebMessageReceivedEventArgs e)
        {
            // Android : la frappe passe par l'IME natif.
            if (OperatingSystem.IsAndroid()) return;
            // Every failure, including an invalid JSON body that makes Deserialize throw, lands in
            // the catch below and is reported.
            try
            {
                string raw = e.Body;
                PlayerErrorHelper.WriteLogDebug("BelvarioWebBrowser WebMessage raw: '" + raw + "'");
                if (string.IsNullOrWhiteSpace(raw)) return;

                var elm = JsonSerializer.Deserialize<HTmlElementFocus>(raw);
                if (elm == null) return;
                PlayerErrorHelper.WriteLogDebug($"BelvarioWebBrowser WebMessage parsed: sens={elm.sens} tagName={elm.tagName} type={elm.type}");

                // The popup keyboard is touched only on the UI thread, so the work is posted
                // there.
                Dispatcher.UIThread.Post(() =>
                {
                    // Only focus-in opens the keyboard; a focus-out message changes nothing.
                    if (elm.sens == "in")
                    {
                        KeyboardManager.SetBrowserTarget(_webBro);
                        // Example: type "email" gives "Web", type "tel" gives "Phone", and type
                        // "password" or a textarea gives "Reg".
                        string mode = (elm.type ?? string.Empty) switch
                        {
                            "number" or "date" or "time"   => "Num",
                            "email" or "url"                => "Web",
                            "tel"                            => "Phone",
                            _ => elm.tagName == "TEXTAREA" ? "Reg" : "Reg",
                        };
                        Keyboard.SetMode(mode);
                        Keyboard.PlacementTarget = _webBro ?? (Control)this;
                        Keyboard.IsOpen = true;
                    }
                });
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("BelvarioWebBrowser NativeWebView_WebMessageReceived", ex);
            }
        }

        // ---- Vivacité + cycle de vie (volet B + C, AVA-192) ----

        private void EnsureWatchdogStarted()
        {
            // One watchdog per adapter lifetime; nothing starts while no adapter exists.
            if (_watchdog is not null || _webBro is null)
            {
                return;
            }
            // The watchdog receives the heartbeat as its probe and a Reinit request as its failure
            // action.
            _watchdog = new SyleTia.Classes.Platform.Web.WebViewWatchdog(
                WebViewHeartbeatAsync,
                () => Reinit("watchdog vivacité KO"),
                null,
                null,
                3);
            _watchdog.Start();
        }

        /// <summary>Sonde de vivacité : exécute <c>"1"</c> via ExecuteScriptAsync. Réussite d'office si Reinit en cours ou WebView pas prêt.</summary>
        private async Task<bool> WebViewHeartbeatAsync()
        {
            var coeur = _webBro;
            // Reports healthy while no adapter exists, while a Reinit runs, or before the view is
            // ready, so the watchdog never triggers during startup or rebuilds.
            if (coeur is null || _reiniting || !coeur.IsReady)
            {
                return true; // pas encore initialisé → pas un échec
            }
            // A view that answers returns a non-empty result for the expression "1"; an empty or
            // null result counts as a failed beat.
            var r = await coeur.ExecuteScriptAsync("1").ConfigureAwait(true);
            // r est soit la chaîne du résultat, soit vide/null si la WebView ne répond pas.
            return !string.IsNullOrEmpty(r);
        }

        /// <summary>Destruction inattendue de l'adapter natif (crash du backend WebView) → Reinit.</summary>
        private void OnAdapterDestroyed(object sender, EventArgs e)
        {
            // Ignored during our own Reinit, which destroys the adapter on purpose, and before the
            // first successful load has started a watchdog, which also covers the time after
            // OnKill.
            if (_reiniting || _watchdog == null)
            {
                return;
            }
            // Only an adapter that is still on the canvas counts; a detached one is already being
            // replaced.
            if (_webBro is null || !ScrollableElementCanvas.ContainsExt(_webBro))
            {
                return;
            }
            PlayerErrorHelper.SendError("[WEBDOG] AdapterDestroyed inattendu (crash backend WebView) → Reinit", new Exception("WebView adapter destroyed unexpectedly"));
            Reinit("AdapterDestroyed (crash backend)");
        }

        private void AttachBrowserEvents()
        {
            if (_webBro is null)
            {
                return;
            }
            // Handlers go on the inner native view. Every subscription here has a matching removal
            // in DetachBrowserEvents.
            Avalonia.Controls.NativeWebView vue = _webBro.InnerWebView;
            vue.NavigationStarted += NativeWebView_NavigationStarted;
            vue.NavigationCompleted += NativeWebView_NavigationCompleted;
            vue.NewWindowRequested += NativeWebView_NewWindowRequested;
            vue.WebMessageReceived += NativeWebView_WebMessageReceived;
            vue.AdapterDestroyed += OnAdapterDestroyed;
        }

        private void DetachBrowserEvents()
        {
            if (_webBro is null)
            {
                return;
            }
            Avalonia.Controls.NativeWebView vue = _webBro.InnerWebView;
            vue.NavigationStarted -= NativeWebView_NavigationStarted;
            vue.NavigationCompleted -= NativeWebView_NavigationCompleted;
            vue.NewWindowRequested -= NativeWebView_NewWindowRequested;
            vue.WebMessageReceived -= NativeWebView_WebMessageReceived;
            vue.AdapterDestroyed -= OnAdapterDestroyed;
        }

        /// <summary>Focus de la barre d'adresse : clavier virtuel, politique tactile, caret en fin de texte
        /// puis affichage des suggestions.</summary>
        private void OnTbAdress_GotFocus(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            // A tap or click, meaning any focus not reached by Tab, on a non-empty bar puts the
            // caret at the end of the text, unless a suggestion was just chosen.
            if (e is Avalonia.Input.FocusChangedEventArgs fce
                && fce.NavigationMethod != Avalonia.Input.NavigationMethod.Tab
                && !string.IsNullOrEmpty(tbAdress?.Text))
            {
                // L'utilisateur a déjà choisi une suggestion (clic ou Entrée) : ne pas rouvrir la liste.
                if (_choixEnCours)
                {
                    return;
                }
                // Tap souris / tactile : le curseur est positionné en fin de texte.
                ((Avalonia.Controls.TextBox)e.Source!).CaretIndex = tbAdress.Text?.Length ?? 0;
            }

            var innerTb = tbAdress?.FindChildren<TextBox>().FirstOrDefault();
            // Android relies on its native IME, so the floating keyboard and its target are
            // skipped there.
            if (!OperatingSystem.IsAndroid())
            {
                if (innerTb != null)
                {
                    KeyboardManager.SetTarget(innerTb);
                }

                // Ouverture du clavier seulement s'il n'est pas déjà ouvert.
                if (!Keyboard.IsOpen)
                {
                    Keyboard.SetMode("Web");
                    Keyboard.PlacementTarget = tbAdress ?? (Control)this;
                    Keyboard.IsOpen = true;
                }
            }

            // La barre est vidée au focus pour proposer toutes les suggestions (A-AVA-177).
            if (tbAdress != null && !tbAdress.IsDropDownOpen
                && !string.IsNullOrEmpty(tbAdress.Text)
                && tbAdress.AutoSuggestionList is { Count: > 0 })
            {
                PoserAdresseSansSuggestions(string.Empty);
            }

            // Politique tactile au niveau de la barre, reappliquee a chaque focus (A-AVA-177).
            if (innerTb != null)
            {
                AppliquerPolitiqueSelectionTactile(innerTb);
            }

            // Caret en fin de texte.
            if (innerTb != null)
            {
                // Only moves the caret when it is not already at the end, which avoids a needless
                // selection change.
                if (innerTb.CaretIndex != (innerTb.Text?.Length ?? 0))
                    innerTb.CaretIndex = innerTb.Text?.Length ?? 0;
            }
            // Affiche les entrées de la liste maintenant que le focus est bien là.
            AfficherSuggestions();
        }

        /// <summary>Tap sur la barre d'adresse : ouvre la liste des suggestions si elle n'est pas déjà ouverte.</summary>
        private void OnTbAdress_Tapped(object? sender, Avalonia.Input.TappedEventArgs e)
        {
            // Does nothing while either form of the list is already open, so repeated taps do not
            // rebuild it.
            if (tbAdress == null || tbAdress.IsDropDownOpen || ListeSuggestionsOuverte) return;
            AfficherSuggestions();
        }

        /// <summary>Politique de selection tactile de la barre d'adresse (A-AVA-177) : pas de maintien,
        /// flyout contextuel uniquement a la souris, double tap sans selection.</summary>
        private void AppliquerPolitiqueSelectionTactile(Avalonia.Controls.TextBox innerTb)
        {
            try
            {
                // Holding is turned off on the TextBox and on all its current children on every
                // call, because the children may differ from one focus to the next.
                Avalonia.Input.InputElement.SetIsHoldingEnabled(innerTb, false);
                foreach (Avalonia.Controls.Control enfant in innerTb.FindChildren<Avalonia.Controls.Control>())
                {
                    Avalonia.Input.InputElement.SetIsHoldingEnabled(enfant, false);
                }
                // The flyout swap and the double-tap rule are wired only once; adding them again
                // would stack handlers.
                if (_politiqueSelectionTactilePosee)
                {
                    return;
                }
                _politiqueSelectionTactilePosee = true;
                _flyoutOrigine = innerTb.ContextFlyout;
                // A tunnel handler that also receives handled events runs before the TextBox
                // reacts to the press. A mouse press restores the saved flyout; touch or pen
                // leaves none.
                innerTb.AddHandler(Avalonia.Input.InputElement.PointerPressedEvent, (object _, Avalonia.Input.PointerPressedEventArgs ev) =>
                {
                    innerTb.ContextFlyout = ev.Pointer.Type == Avalonia.Input.PointerType.Mouse ? _flyoutOrigine : null;
                }, Avalonia.Interactivity.RoutingStrategies.Tunnel, true);
                // A double tap collapses any selection to its start, so a touch user never ends up
                // with a selected word.
                innerTb.DoubleTapped += (_, _) =>
                {
                    if (innerTb.SelectionEnd != innerTb.SelectionStart)
                    {
                        innerTb.SelectionEnd = innerTb.SelectionStart;
                    }
                };
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.WriteLogError("[A-AVA-177] pose de la politique de selection tactile", ex);
            }
        }

        /// <summary>Affiche un message transitoire centre quand la navigation est refusee (liste blanche/noire) :
        /// fenetre centree (BelvarioOverlay), fond rouge, texte blanc, fermeture automatique apres quelques secondes.</summary>
        private void AfficherMessageNavigationRefusee(string urlRefusee)
        {
            try
            {
                MainView fenetre = GetDisplayWindow();
                // With no display window the refusal is silent.
                if (fenetre == null) return;
                // Un refus chasse le deroulant : le message ne doit pas etre masque par la liste ouverte.
                FermerSuggestions();
                // The resource is looked up in the current culture; a fixed default is used when
                // it is missing.
                string entete = SyleTia.Resources.Resources.ResourceManager.GetString("UnallowedOperation", AppContextParams.Ci) ?? "Operation non autorisee";
                string domaine = ExtraireDomaine(urlRefusee);
                string texte = string.IsNullOrEmpty(domaine) ? entete : entete + Environment.NewLine + domaine;
                Border contenu = new Border
                {
                    Background = new SolidColorBrush(CouleurAccentCharte),
                    BorderBrush = new SolidColorBrush(CouleurAccentCharteFoncee),
                    BorderThickness = new Thickness(2),
                    CornerRadius = new CornerRadius(6),
                    Padding = new Thickness(24, 16),
                    Child = new TextBlock
                    {
                        Text = texte, FontSize = 22, Foreground = Brushes.White,
                        TextAlignment = TextAlignment.Center, TextWrapping = TextWrapping.Wrap,
                        HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center,
                    },
                };
                // Centred, 420 by 130, and not focus-taking, so a user typing in the bar keeps the
                // focus.
                fenetre.BelvarioOverlay.Show(contenu, new BelvarioOverlayOptions
                {
                    Placement = BelvarioOverlayPlacement.Centre,
                    Taille = new Size(420, 130),
                    PrendLeFocus = false,
                });
                // On ne ferme QUE si le message affiché est encore le nôtre.
                Avalonia.Threading.DispatcherTimer.RunOnce(() =>
                {
                    try
                    {
                        var overlay = GetDisplayWindow()?.BelvarioOverlay;
                        // Hides only if the overlay still shows this very Border, so a newer
                        // message or a suggestion list opened since then stays visible.
                        if (overlay?.EstAffiche(contenu) != true) return;
                        overlay.Hide();
                    }
                    catch (Exception ex)
                    {
                        PlayerErrorHelper.WriteLogError("[A-AVA-181] fermeture du message", ex);
                    }
                }, DureeMessage);
                PlayerErrorHelper.WriteLogInfo("[A-AVA-181] navigation refusee, message affiche : " + urlRefusee);
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.WriteLogError("[A-AVA-181] affichage du message de refus", ex);
            }
        }

        /// <summary>Extrait l'hôte d'une URL absolue ("http://www.domaine.com/blah.html?k=w" → "www.domaine.com") ;
        /// une chaîne non absolue est rendue telle quelle.</summary>
        private static string ExtraireDomaine(string url)
        {
            // Blank input gives "", and a string that is not absolute comes back unchanged.
            if (string.IsNullOrWhiteSpace(url)) return string.Empty;
            if (!Uri.TryCreate(url, UriKind.Absolute, out var uri)) return url;
            return uri.Host;
        }

        public Avalonia.Controls.StackPanel PnlAdressAndButtons
        {
            get
            {
                if (_pnladressandbuttons is null)
                {
                    // BuildNavPart fills _pnladressandbuttons and also creates tbAdress and the
                    // four buttons.
                    BuildNavPart(this.Name);
                }
                return _pnladressandbuttons;
            }
            set => _pnladressandbuttons = value;
        }
        private void BuildNavPart(string widgetname)
        {
            // The buttons take six times the bar height in total, shared four ways. Example: a bar
            // height of 30 gives 180, so each button is 45 wide and 27 high.
            double btnwidth = HeightPnlAdress * 6;
            _pnladressandbuttons = new Avalonia.Controls.StackPanel
            {
                Width = ScrollableElementCanvas.Width,
                Height = HeightPnlAdress,
                Orientation = Orientation.Horizontal,
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Left,
                Focusable = false,
                Name = TreeHelper.BuildElementName(widgetname, "pnladresswebbrowser_"),
            };

            // Example: a 150-wide canvas with a 30-high bar gives 150 - 180 = -30, which is raised
            // to 40 below.
            double largeurBarre = _pnladressandbuttons.Width - btnwidth;
            // A-AVA-193 : avec des boutons plus larges que le panneau, la soustraction donnerait une largeur
            // négative qui casse la mesure de l'arbre visuel.
            if (largeurBarre < LargeurMiniBarreAdresse)
            {
                PlayerErrorHelper.WriteLogInfo(
                    $"BelvarioWebBrowser : barre d'adresse écrêtée à {LargeurMiniBarreAdresse} dip "
                    + $"(largeur calculée {largeurBarre:0.#}, panneau {_pnladressandbuttons.Width:0.#}, "
                    + $"boutons {btnwidth:0.#}) — widget trop étroit pour la barre.");
                largeurBarre = LargeurMiniBarreAdresse;
            }
            // Example: a 30-high bar gives a field font of 18 and an entry font of 19.5. A 20-high
            // bar gives a field font of 12 and an entry font of 14.
            tbAdress = new AutoCompleteTextBox
            {
                Name = TreeHelper.BuildElementName(widgetname, "webrowsertbadress_"),
                FontSize = HeightPnlAdress * 0.6,
                // Taille des entrees de la liste : au moins 14.
                EntryFontSize = System.Math.Max(14, HeightPnlAdress * 0.65),
                Width = largeurBarre,
                Height = HeightPnlAdress,
                PlaceholderText = @"https://",
                VerticalAlignment = VerticalAlignment.Center,
            };
            // A vertical gradient behind the address field, from the top edge to the bottom edge.
            LinearGradientBrush backgroundBrush = new LinearGradientBrush
            {
                StartPoint = new RelativePoint(new Point(0, 0), RelativeUnit.Relative),
                EndPoint = new RelativePoint(new Point(0, 1), RelativeUnit.Relative),
            };

            backgroundBrush.GradientStops.Add(new GradientStop()
            {
                Color = ColorsExtension.GetMediaColorFromString("#FFF"),
                Offset = 0,
            });
            backgroundBrush.GradientStops.Add(new GradientStop()
            {
                Color = ColorsExtension.GetMediaColorFromString("#CCC"),
                Offset = 1,
            });
            var backgroundcolor = backgroundBrush;
            StackPanel pnladress_only = new Avalonia.Controls.StackPanel
            {
                Height = HeightPnlAdress,
                Width = largeurBarre,
                Orientation = Orientation.Horizontal,
                Focusable = false,
                Name = TreeHelper.BuildElementName(widgetname, "_pnladressonlycontainerwebbrowser_"),
                Background = backgroundcolor,
            };
            tbAdress.Width = largeurBarre;
            tbAdress.Height = HeightPnlAdress;
            // Suggestions = sites de la liste blanche, triés.
            if (Whitelist is not null)
            {
                // Suggestions are a sorted copy of the whitelist, taken once when the bar is
                // built.
                string[] sorted = [.. Whitelist];
                Array.Sort(sorted);
                foreach (var url in sorted)
                {
                    string trimurl = url.Trim();
                    if (!trimurl.StartsWith(System.Uri.UriSchemeHttp, StringComparison.InvariantCultureIgnoreCase))
                    {
                        trimurl = System.Uri.UriSchemeHttp + Uri.SchemeDelimiter + url.Trim();
                    }
                    if (!tbAdress.AutoSuggestionList.Contains(trimurl))
                    {
                        tbAdress.AutoSuggestionList.Add(trimurl);
                    }
                }
            }
            pnladress_only.Children.Add(tbAdress);
            _pnladressandbuttons.Children.Add(pnladress_only);

            var buttonHeight = (int)(HeightPnlAdress * .9);
            // Cast to int, so fractional sizes are truncated; see the worked example above.
            var buttonWidth = (int)(btnwidth / 4);
            // GO — orange
            GetBrowserNav(WPFCommon.GO__webbrow_, GetIconImage("fa-playCircle", Brushes.White),
                out btnGO, buttonWidth, buttonHeight,
                Brushes.DarkOrange, Brushes.White,
                SyleTia.Resources.Resources.BrowserBtnGo);
            _pnladressandbuttons.Children.Add(btnGO);

            // Home — vert
            GetBrowserNav(WPFCommon.Home__webbrow_, GetIconImage("Home", Brushes.White),
                out btnHome, buttonWidth, buttonHeight,
                Brushes.Green, Brushes.White,
                SyleTia.Resources.Resources.BrowserBtnHome);
            _pnladressandbuttons.Children.Add(btnHome);

            // Back — rouge foncé
            GetBrowserNav(WPFCommon.Back__webbrow_, GetIconImage("LongArrowLeft", Brushes.White),
                out btnBack, buttonWidth, buttonHeight,
                Brushes.DarkRed, Brushes.White,
                SyleTia.Resources.Resources.BrowserBtnBack);
            // Stays disabled until SynchroniserBoutonPrecedent sees that the view can go back.
            btnBack.IsEnabled = false;
            _pnladressandbuttons.Children.Add(btnBack);

            // Keyboard — noir (clavier natif ou FloatingTouchScreenKeyboard)
            GetBrowserNav(WPFCommon.KeyBoard__webbrow_, GetIconImage("Keyboard", Brushes.White),
                out btnKeyBoard, buttonWidth, buttonHeight,
                Brushes.Black, Brushes.White,
                SyleTia.Resources.Resources.BrowserBtnKeyboard);
            _pnladressandbuttons.Children.Add(btnKeyBoard);

            // Every handler added here has a matching removal in OnKill.
            tbAdress.SelectionChanged += OnTbAdress_SelectionChanged;
            tbAdress.LostFocus += OnTbAdress_LostFocus;
            tbAdress.TextChanged += OnTbAdress_TextChanged;
            tbAdress.Tapped += OnTbAdress_Tapped;
            // Sur Android avec fenetre native, le deroulant integre de l'AutoCompleteBox est refuse (A-AVA-177).
            tbAdress.DropDownOpening += OnTbAdress_DropDownOpening;
            tbAdress.GotFocus += OnTbAdress_GotFocus;
            tbAdress.DropDownClosed += OnTbAdress_DropDownClosed;
            // Registered to receive key events already marked handled, so Enter still reaches Goto
            // even when the inner control consumes it.
            tbAdress.AddHandler(Avalonia.Input.InputElement.KeyDownEvent, OnTbAdress_KeyDown, Avalonia.Interactivity.RoutingStrategies.Bubble, true);
            // Entry click → navigation vers l'entrée choisie.
            tbAdress.EntryClicked += OnTbAdress_EntryClicked;
            // The bar's own drop-down gets the same wide, always-visible scroll bar as the native
            // list.
            ElargirAscenseur(tbAdress);
        }

        /// <summary>Le bouton Précédent n'est actif que si le navigateur peut revenir en arrière.</summary>
        private void SynchroniserBoutonPrecedent()
        {
            try
            {
                if (btnBack is null)
                {
                    return;
                }
                bool peutRevenir = _webBro?.InnerWebView?.CanGoBack ?? false;
                // Changes are applied and logged only on transitions, so repeated navigations do
                // not fill the log.
                if (peutRevenir == btnBack.IsEnabled)
                {
                    return;
                }
                btnBack.IsEnabled = peutRevenir;
                PlayerErrorHelper.WriteLogInfo($"[NAV-BACK] bouton Precedent {(peutRevenir ? "ACTIF" : "GRISE")} (CanGoBack={peutRevenir})");
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.WriteLogError("BelvarioWebBrowser.SynchroniserBoutonPrecedent", ex);
            }
        }

        // ---- Deroulant integre des sites autorises (A-AVA-177) ----
        // Sur Android avec fenetre native, les suggestions passent par BelvarioOverlay ; ailleurs le
        // deroulant de l'AutoCompleteBox reste utilise.
        private bool ListeSuggestionsOuverte => GetDisplayWindow()?.BelvarioOverlay?.EstAffiche(_hoteListeSuggestions) ?? false;

        /// <summary>Hote (bordure) de la liste de suggestions actuellement affichee dans la fenetre native.</summary>
        private Avalonia.Controls.Control _hoteListeSuggestions;
        /// <summary>La liste d'entrees du deroulant integre, si la fenetre affichee en est une.</summary>
        private Avalonia.Controls.ListBox ListeSuggestionsAffichee => (_hoteListeSuggestions as Avalonia.Controls.Decorator)?.Child as Avalonia.Controls.ListBox;
        /// <summary>Ecriture programmatique de la barre : le filtrage ne referme pas la liste.</summary>
        private bool _ecritureAdresseParProgramme;
        /// <summary>Derniere adresse posee sans liste : le retour TextChanged qui en decoule ne se filtre pas.</summary>
        private string _derniereAdressePoseeParProgramme;

        /// <summary>
        /// The native overlay list is used only on Android and only when the platform reports
        /// support for native windows.
        /// </summary>
        private static bool ListeParFenetreNative => OperatingSystem.IsAndroid() && BelvarioOverlayPlatform.SupporteFenetreNative;
        /// <summary>Cycle en cours de choix d'une entree : ni ouverture ni filtrage ne rouvrent la liste.</summary>
        private bool _choixEnCours;

        private bool ConsommerEcritureParProgramme()
        {
            // A synchronous write through PoserAdresseSansSuggestions is still in progress.
            if (_ecritureAdresseParProgramme)
            {
                return true;
            }
            if (_derniereAdressePoseeParProgramme is { } dernier
                && string.Equals(tbAdress?.Text ?? string.Empty, dernier, StringComparison.Ordinal))
            {
                _derniereAdressePoseeParProgramme = null;
                return true;
            }
            return false;
        }

        /// <summary>Dernier motif de non-ouverture trace (chaque motif n'est trace qu'une fois de suite).</summary>
        private string _dernierMotifNonOuverture;

        private void TracerNonOuverture(string cle, Func<string> details = null)
        {
            // Only consecutive repeats are suppressed. A successful opening resets the key to
            // null, so the same reason is logged again after that. The details callback runs only
            // when a line is actually written.
            if (_dernierMotifNonOuverture == cle)
            {
                return;
            }
            _dernierMotifNonOuverture = cle;
            PlayerErrorHelper.WriteLogInfo("[A-AVA-177] liste NON ouverte — " + cle + (details == null ? string.Empty : " — " + details()));
        }

        /// <summary>Pose la barre par programme : le retour TextChanged qui en decoule ne doit ni
        /// filtrer la liste, ni se faire prendre pour une saisie.</summary>
        private void PoserAdresseSansSuggestions(string adresse)
        {
            if (tbAdress == null)
            {
                return;
            }
            // The previous value is saved and restored so nested calls do not clear the flag
            // early.
            bool precedent = _ecritureAdresseParProgramme;
            _ecritureAdresseParProgramme = true;
            // Recorded for ConsommerEcritureParProgramme in case TextChanged arrives after this
            // method returns.
            _derniereAdressePoseeParProgramme = adresse ?? string.Empty;
            try
            {
                tbAdress.Text = adresse ?? string.Empty;
            }
            finally
            {
                _ecritureAdresseParProgramme = precedent;
            }
        }

        /// <summary>Ouvre (ou met a jour) la liste des suggestions, source unique = AutoSuggestionList
        /// filtree par la saisie courante. Fenetre native ancree sous la barre d'adresse sur Android,
        /// deroulant de l'AutoCompleteBox ailleurs.</summary>
        private void AfficherSuggestions()
        {
            if (tbAdress == null)
            {
                TracerNonOuverture("barre d'adresse absente");
                return;
            }
            // Set by ChoisirSuggestion while it closes the list, writes the bar and navigates, so
            // nothing reopens the list during that sequence.
            if (_choixEnCours)
            {
                TracerNonOuverture("choix d'une entree en cours");
                return;
            }
            if (!ListeParFenetreNative)
            {
                // Android sans fenetre native : le deroulant integre s'ouvrira sous les vues natives.
                if (OperatingSystem.IsAndroid())
                {
                    TracerNonOuverture("voie dropdown natif sur Android",
                        () => "fabrique de fenetre native absente, la liste s'ouvrira SOUS les vues natives");
                }
                if (!tbAdress.IsDropDownOpen)
                {
                    // ShowAllSuggestions reports whether anything was opened; false means the
                    // suggestion list is empty.
                    if (tbAdress.ShowAllSuggestions())
                    {
                        _dernierMotifNonOuverture = null;
                        return;
                    }
                    TracerNonOuverture("aucune suggestion a proposer (liste blanche vide)");
                }
                return;
            }
            try
            {
                // Entrees visibles = AutoSuggestionList filtree par la saisie courante.
                string saisie = (tbAdress.Text ?? string.Empty).Trim();
                // Keeps the entries containing the trimmed text (case-insensitive), without
                // duplicates. Empty text keeps them all.
                var entrees = tbAdress.AutoSuggestionList
                    .Where(s => saisie.Length == 0 || s.Contains(saisie, StringComparison.InvariantCultureIgnoreCase))
                    .Distinct()
                    .ToList();
                if (entrees.Count == 0)
                {
                    TracerNonOuverture("aucune entree apres filtre", () => $"filtre='{saisie}' listeBlanche={tbAdress.AutoSuggestionList?.Count ?? 0}");
                    FermerSuggestions();
                    return;
                }

                MainView display = GetDisplayWindow();
                if (display == null)
                {
                    TracerNonOuverture("fenetre d'affichage introuvable");
                    return;
                }
                // Example: an entry font of 20 gives rows of 44. Nine matches are capped to six
                // rows, so the height is 6 × 44 + 8 = 272.
                double hauteurSaisie = tbAdress.EntryFontSize * 2.2;
                // Au plus 6 entrees visibles ; au-dela, ascenseur propre a la liste.
                double hauteur = (System.Math.Min(entrees.Count, 6) * hauteurSaisie) + 8;
                // Largeur : barre d'adresse + ascenseur, au moins la largeur du panneau.
                double largeurBarre = tbAdress.Bounds.Width > 0 ? tbAdress.Bounds.Width : 420;
                double largeurPanneau = _pnladressandbuttons != null
                    ? ((_pnladressandbuttons.Bounds.Width > 0
                       ? _pnladressandbuttons.Bounds.Width : _pnladressandbuttons.Width))
                    : 0;
                double largeur = Math.Max(largeurBarre + LargeurAscenseurTactile, double.IsFinite(largeurPanneau) ? largeurPanneau : 0);
                var liste = ListeSuggestionsAffichee;
                // An already open list is updated in place and resized rather than shown again.
                if (ListeSuggestionsOuverte && liste != null)
                {
                    liste.ItemsSource = entrees;
                    display.BelvarioOverlay.Redimensionner(new Size(largeur, hauteur));
                    return;
                }
                liste = new ListBox
                {
                    ItemsSource = entrees,
                    FontSize = tbAdress.EntryFontSize,
                    Background = Brushes.White,
                    BorderThickness = new Thickness(0),
                    Padding = new Thickness(0, 0, LargeurAscenseurTactile, 0),
                };
                ElargirAscenseur(liste);
                // Choosing an entry, by tap or by keyboard, navigates at once through
                // ChoisirSuggestion.
                liste.SelectionChanged += (_, _) =>
                {
                    if (liste.SelectedItem is not string choisi) return;
                    ChoisirSuggestion(choisi);
                };
                var bordure = new Border
                {
                    Background = Brushes.White,
                    BorderBrush = Brushes.DimGray,
                    BorderThickness = new Thickness(1),
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    Child = liste,
                };
                // Anchored under the bar and not focus-taking, so typing continues in the bar; a
                // click outside closes it.
                display.BelvarioOverlay.Show(bordure, new BelvarioOverlayOptions
                {
                    Placement = BelvarioOverlayPlacement.SousAncrage,
                    AncrageSur = tbAdress,
                    Taille = new Size(largeur, hauteur),
                    // Liste d'autocompletion : l'ecriture continue dans la barre meme ouverte.
                    PrendLeFocus = false,
                    FermerAuClicExterieur = true,
                });
                // Remembered so that ListeSuggestionsOuverte and FermerSuggestions can tell this
                // list apart from other overlay content.
                _hoteListeSuggestions = bordure;
                _dernierMotifNonOuverture = null;
                PlayerErrorHelper.WriteLogInfo($"[A-AVA-177] liste ouverte (fenetre native) entrees={entrees.Count} filtre='{saisie}'");
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.WriteLogError("[A-AVA-177] affichage de la liste des sites autorises", ex);
                FermerSuggestions();
            }
        }

        /// <summary>Ascenseur elargi et toujours visible (pas d'auto-masquage) pour le tactile.</summary>
        private static void ElargirAscenseur(Avalonia.Controls.Control hote)
        {
            if (hote == null)
            {
                return;
            }
            // The scroll bar size resource is raised to 28 for touch, and auto-hide is turned off
            // for every ScrollViewer and ScrollBar inside the host.
            hote.Resources["ScrollBarSize"] = LargeurAscenseurTactile;
            var styleDefilement = new Avalonia.Styling.Style(x => Avalonia.Styling.Selectors.OfType<Avalonia.Controls.ScrollViewer>(x));
            styleDefilement.Setters.Add(new Avalonia.Styling.Setter(Avalonia.Controls.ScrollViewer.AllowAutoHideProperty, false));
            hote.Styles.Add(styleDefilement);
            var styleBarre = new Avalonia.Styling.Style(x => Avalonia.Styling.Selectors.OfType<Avalonia.Controls.Primitives.ScrollBar>(x));
            styleBarre.Setters.Add(new Avalonia.Styling.Setter(Avalonia.Controls.Primitives.ScrollBar.AllowAutoHideProperty, false));
            hote.Styles.Add(styleBarre);
        }

        /// <summary>Ferme la liste de la fenetre native, en conservant la saisie.</summary>
        private void FermerSuggestions()
        {
            // Whether our list is showing is read before the host is cleared, because that check
            // depends on the host.
            bool avecPrealable = ListeSuggestionsOuverte;
            _hoteListeSuggestions = null;                        // repose le prochain affichage
            if (!avecPrealable)
            {
                return;                                          // rien d'ouvert : rien a fermer
            }
            try
            {
                // Hide is reached only when our list was showing, so this call does not remove a
                // refusal message on its own.
                GetDisplayWindow()?.BelvarioOverlay?.Hide();
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.WriteLogError("[A-AVA-177] fermeture de la liste", ex);
            }
        }

        /// <summary>
        /// Accent colours for the background and border of the refusal message.
        /// </summary>
        private static readonly Avalonia.Media.Color CouleurAccentCharte = Avalonia.Media.Color.FromRgb(0xC7, 0x35, 0x1C);
        private static readonly Avalonia.Media.Color CouleurAccentCharteFoncee = Avalonia.Media.Color.FromRgb(0x91, 0x16, 0x1B);
        /// <summary>
        /// How long the refusal message stays up before the one-shot timer removes it.
        /// </summary>
        private static readonly TimeSpan DureeMessage = TimeSpan.FromSeconds(4);

        private void ChoisirSuggestion(string url)
        {
            // The flag spans the whole close, write and navigate sequence; finally clears it even
            // if Goto throws.
            _choixEnCours = true;
            try
            {
                FermerSuggestions();
                PoserAdresseSansSuggestions(url);
                Goto();
            }
            finally
            {
                _choixEnCours = false;
            }
        }

        /// <summary>Navigue vers l'adresse saisie si la liste blanche/noire l'autorise, sinon restaure
        /// l'adresse courante et affiche le message de refus.</summary>
        private void Goto()
        {
            try
            {
                // The list is closed first so that a refusal message is not covered by it.
                FermerSuggestions();
                string saisie = tbAdress?.Text ?? string.Empty;
                if (string.IsNullOrWhiteSpace(saisie))
                {
                    return;
                }
                // The current page is the reference for the list check; the configured Url is used
                // only when no adapter exists.
                string adresse = _webBro?.CurrentUrl ?? Url;
                PlayerErrorHelper.WriteLogInfo(" Goto uriStr " + saisie + " adr:" + adresse);
                // AllowedURL rewrites adresse through its out value: on success it is the address
                // to open, and on refusal it is what the bar is reset to.
                if (BlackAndWhiteList.AllowedURL(saisie, adresse, out adresse))
                {
                    _webBro?.NavigateAsync(adresse);
                }
                else
                {
                    PoserAdresseSansSuggestions(adresse);
                    AfficherMessageNavigationRefusee(saisie);
                }
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError(ex, "BelvarioWebBrowser.Goto");
            }
        }

        private void OnTbAdress_SelectionChanged(object sender, Avalonia.Controls.SelectionChangedEventArgs e)
        {
        }

        /// <summary>Entree cliquee dans la liste : navigation vers l'entree choisie.</summary>
        private void OnTbAdress_EntryClicked(object? sender, string url)
        {
            // Same path as choosing an entry in the native list.
            ChoisirSuggestion(url);
        }

        private void OnTbAdress_KeyDown(object sender, Avalonia.Input.KeyEventArgs e)
        {
            if (e.Key == Avalonia.Input.Key.Enter || e.Key == Avalonia.Input.Key.Return || e.Key == Avalonia.Input.Key.ImeProcessed)
            {
                // Marked handled so no other key handler acts on the same Enter.
                e.Handled = true;
                // Sur Android, l'IME natif est masque apres validation.
                if (OperatingSystem.IsAndroid()) SyleTia.Classes.Platform.Keyboard.NativeKeyboardController.Hide?.Invoke();
                Goto();
            }
        }

        private void OnTbAdress_LostFocus(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            // Re-verification apres propagation Dispatcher : le focus a pu revenir dans la barre.
            Avalonia.Threading.Dispatcher.UIThread.Post(() =>
            {
                if (tbAdress is null) return;
                if (tbAdress.IsKeyboardFocusWithin) return;
                FermerSuggestions();
            }, Avalonia.Threading.DispatcherPriority.Background);

            // Android : le clavier n'est pas ferme sur perte de focus.
            if (OperatingSystem.IsAndroid()) return;
            // The floating keyboard closes with the bar's focus on other platforms.
            if (_keyboard is not null)
            {
                _keyboard.IsOpen = false;
            }
        }

        /// <summary>Saisie dans la barre : met a jour la liste ouverte de la fenetre native.</summary>
        private void OnTbAdress_TextChanged(object sender, Avalonia.Controls.TextChangedEventArgs e)
        {
            // Only the native-window list reacts to typing here; the AutoCompleteBox filters its
            // own drop-down.
            if (!ListeParFenetreNative)
            {
                return;
            }
            if (ConsommerEcritureParProgramme())
            {
                return;
            }
            // Typing updates a list that is already open but never opens one.
            if (!ListeSuggestionsOuverte)
            {
                return;
            }
            AfficherSuggestions();
        }

        private void OnTbAdress_DropDownClosed(object sender, EventArgs e)
        {
        }

        /// <summary>Sur Android avec fenetre native, le deroulant integre de l'AutoCompleteBox est refuse :
        /// il se dessinerait sous les vues natives (A-AVA-177).</summary>
        private void OnTbAdress_DropDownOpening(object sender, CancelEventArgs e)
        {
            if (!ListeParFenetreNative)
            {
                return;
            }
            // The built-in drop-down is always cancelled on this path so it cannot open.
            e.Cancel = true;
            int refus = ++_integratedDropDownRefusals;
            // Logs refusals 1 to 20, then only every 50th (50, 100, ...), to keep the log bounded.
            if (refus <= 20 || refus % 50 == 0)
            {
                PlayerErrorHelper.WriteLogInfo("[A-AVA-177] deroulant integre de l'AutoCompleteBox refuse (n=" + refus.ToString() + ") : sur Android il se dessinerait sous les vues natives, la liste passe par la fenetre native");
            }
        }

        /// <summary>Boutons aller / domicile / precedent / clavier de la barre d'adresse.</summary>
        private void GetBrowserNav(string name, object content,
                                   out Avalonia.Controls.Button retour, double btnWidth, double btnHeight,
                                   Avalonia.Media.IImmutableBrush backcolor, Avalonia.Media.IImmutableBrush ForeColor, string tooltip)
        {
            if (content is Control contenu)
            {
                // The icon takes 65% of the smaller button side. Example: a 45 by 27 button gives
                // a 17.55 icon.
                double taille = Math.Min(btnWidth, btnHeight) * 0.65;
                contenu.Width = taille;
                contenu.Height = taille;
                contenu.VerticalAlignment = VerticalAlignment.Center;
                contenu.HorizontalAlignment = HorizontalAlignment.Center;
            }
            Avalonia.Controls.Button btn = new()
            {
                Content = content,
                Name = TreeHelper.BuildElementName(base.Name, name),
                Focusable = false,
                Cursor = new Avalonia.Input.Cursor(Avalonia.Input.StandardCursorType.Hand),
                Foreground = ForeColor,
                Background = backcolor,
                Height = btnHeight,
                Width = btnWidth,
                MinWidth = 10,
                MinHeight = 10,
                Padding = new Thickness(0),
                HorizontalContentAlignment = HorizontalAlignment.Center,
                VerticalContentAlignment = VerticalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
            };
            retour = btn;
            retour.Classes.Add("solidFlatBtn");
            if (tooltip != null)
            {
                ToolTip.SetTip(retour, tooltip);
            }
            // All four buttons share one handler, which dispatches on the button name.
            retour.Click += BtnGO_Click;
        }

        /// <summary>Clic sur un bouton de la barre d'adresse, identifie par son nom.</summary>
        private void BtnGO_Click(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            FermerSuggestions();
            string nom = (sender as Avalonia.Controls.Button)?.Name ?? string.Empty;
            // Order matters only if one constant contains another, since the first Contains match
            // wins.
            if (nom.Contains(WPFCommon.GO__webbrow_))
            {
                Goto();
                return;
            }
            if (nom.Contains(WPFCommon.Back__webbrow_))
            {
                if (_webBro?.InnerWebView?.CanGoBack ?? false)
                {
                    _webBro.GoBack();
                }
                return;
            }
            if (nom.Contains(WPFCommon.Home__webbrow_))
            {
                // Home reloads the configured Url, which for social widgets is the resolved
                // absolute URL.
                _webBro?.NavigateAsync(Url);
                return;
            }
            if (nom.Contains(WPFCommon.KeyBoard__webbrow_))
            {
                // When a native IME exists the button toggles it: it hides the IME if visible, and
                // otherwise focuses the inner TextBox and shows the IME.
                if (SyleTia.Classes.Platform.Keyboard.NativeKeyboardController.IsNativeAvailable)
                {
                    bool imeVisible = SyleTia.Classes.Platform.Keyboard.NativeKeyboardController.IsImeVisible?.Invoke() ?? false;
                    PlayerErrorHelper.WriteLogInfo($"[IME] BtnKeyboard click — IsImeVisible={imeVisible}");
                    if (imeVisible)
                    {
                        SyleTia.Classes.Platform.Keyboard.NativeKeyboardController.Hide?.Invoke();
                        return;
                    }
                    var innerTbNatif = tbAdress?.FindChildren<TextBox>().FirstOrDefault();
                    if (innerTbNatif != null)
                    {
                        PlayerErrorHelper.WriteLogInfo("[IME] BtnKeyboard — focusing innerTb to trigger IME");
                        innerTbNatif.Focus(Avalonia.Input.NavigationMethod.Pointer, Avalonia.Input.KeyModifiers.None);
                        // Show is posted so that the focus change is applied before the IME is
                        // asked to appear.
                        Avalonia.Threading.Dispatcher.UIThread.Post(() => SyleTia.Classes.Platform.Keyboard.NativeKeyboardController.Show?.Invoke());
                        return;
                    }
                    PlayerErrorHelper.WriteLogInfo("[IME] BtnKeyboard — innerTb null, calling Show direct");
                    SyleTia.Classes.Platform.Keyboard.NativeKeyboardController.Show?.Invoke();
                    return;
                }
                // Target and mode are set only when about to open; closing just flips the flag.
                if (!Keyboard.IsOpen)
                {
                    var innerTb = tbAdress?.FindChildren<TextBox>().FirstOrDefault();
                    if (innerTb != null)
                    {
                        KeyboardManager.SetTarget(innerTb);
                    }
                    Keyboard.SetMode("Web");
                    Keyboard.PlacementTarget = tbAdress ?? (Control)this;
                }
                Keyboard.IsOpen = !Keyboard.IsOpen;
            }
        }

        /// <summary>Liberation du widget navigateur (appelee pendant le Kill) : desabonnements,
        /// retrait de la barre d'adresse, fermeture du clavier, arret du watchdog et du WebView.</summary>
        protected override void OnKill()
        {
            // Only a widget with an address bar has buttons, a field and a panel to release.
            if (Showadressbar)
            {
                if (btnGO != null) { btnGO.Click -= BtnGO_Click; }
                if (btnKeyBoard != null) { btnKeyBoard.Click -= BtnGO_Click; }
                if (btnHome != null) { btnHome.Click -= BtnGO_Click; }
                if (btnBack != null) { btnBack.Click -= BtnGO_Click; }
                FermerSuggestions();
                if (tbAdress != null)
                {
                    tbAdress.IsDropDownOpen = false;
                    tbAdress.SelectionChanged -= OnTbAdress_SelectionChanged;
                    tbAdress.RemoveHandler(Avalonia.Input.InputElement.KeyDownEvent, OnTbAdress_KeyDown);
                    tbAdress.LostFocus -= OnTbAdress_LostFocus;
                    tbAdress.TextChanged -= OnTbAdress_TextChanged;
                    tbAdress.Tapped -= OnTbAdress_Tapped;
                    tbAdress.DropDownOpening -= OnTbAdress_DropDownOpening;
                    tbAdress.GotFocus -= OnTbAdress_GotFocus;
                    tbAdress.DropDownClosed -= OnTbAdress_DropDownClosed;
                    tbAdress.EntryClicked -= OnTbAdress_EntryClicked;
                    tbAdress = null;
                }
                // Retrait du panneau de la barre d'adresse, sur le thread UI.
                if (Avalonia.Threading.Dispatcher.UIThread.CheckAccess())
                {
                    if (_pnladressandbuttons != null && ScrollableElementCanvas.ContainsExt(_pnladressandbuttons))
                    {
                        TextLayoutReleaseHelper.ClearChildrenReleasingText(_pnladressandbuttons);
                        ScrollableElementCanvas.Children.RemoveUIElementMB(_pnladressandbuttons);
                    }
                }
                else 
                {
                    // Local copies are captured because the fields are nulled right after this
                    // post, before it runs.
                    StackPanel pnl   = _pnladressandbuttons;
                    Canvas     canvas = ScrollableElementCanvas;
                    Avalonia.Threading.Dispatcher.UIThread.Post(() => 
                    {
                        if (pnl != null && canvas.ContainsExt(pnl)) 
                        {
                            TextLayoutReleaseHelper.ClearChildrenReleasingText(pnl);
                            canvas.Children.RemoveUIElementMB(pnl);
                        }
                    });
                }
                btnGO = btnBack = btnHome = btnKeyBoard = null;
                _pnladressandbuttons              = null;
            }
            if (_keyboard is not null)
            {
                _keyboard.IsOpen=false;
                _keyboard = null;
                KeyboardManager.ClearTarget();
            }
            // The watchdog is stopped before the view is disposed so it cannot request a Reinit
            // against a dead adapter.
            _watchdog?.Dispose();
            _watchdog = null;
            // Volet C — arrêt de la re-tentative périodique.
            StopErrorRetryTimer();
            // Cleared together with the timer so that no stale waiting-page state survives.
            _showingErrorPage = false;
            // Handlers are detached while _webBro still refers to the adapter they were attached
            // to.
            DetachBrowserEvents();
            if (_webBro is not null)
            {
                if (ScrollableElementCanvas.ContainsExt(_webBro)) ScrollableElementCanvas.Children.Remove(_webBro);
                _webBro.Ready -= OnWebBroReady;
                _webBro.Dispose();
                _webBro = null;
            }
        }

        /// <summary>Initialisation : pas de défilement natif, barre d'adresse éventuelle, puis construction du navigateur.</summary>
        protected override async void Initialize()
        {
            // async void, so callers cannot await the browser build; its failures are handled
            // inside BuildBrowser.
            base.Initialize();
            // Outer scrolling is disabled because the web view scrolls its own content.
            HorizontalScrollBarVisibility = Avalonia.Controls.Primitives.ScrollBarVisibility.Disabled;
            VerticalScrollBarVisibility = Avalonia.Controls.Primitives.ScrollBarVisibility.Disabled;
            IsDeferredScrollingEnabled = false;
            if (Showadressbar)
            {
                Cursor = new Cursor(StandardCursorType.Hand);
                if (tbAdress?.IsDropDownOpen ?? false)
                {
                    tbAdress.IsDropDownOpen = false;
                }
                // A panel left from an earlier initialisation is removed first, so the canvas
                // never holds two.
                if (_pnladressandbuttons != null && ScrollableElementCanvas.ContainsExt(_pnladressandbuttons))
                {
                    ScrollableElementCanvas.Children.RemoveUIElementMB(_pnladressandbuttons);
                }
                // The getter builds the panel on first use.
                ScrollableElementCanvas.Children.Add(PnlAdressAndButtons);
            }
            // Runs after the panel is in place, so the browser height computed in
            // CreateNewBrowserControl matches the space left.
            await BuildBrowser();
        }

        /// <summary>Touches volume haut / volume bas : navigation vers les pages internes de plantage du navigateur.</summary>
        private void BelvarioWebBrowser_KeyDown(object sender, Avalonia.Input.KeyEventArgs e)
        {
            if (e.Key == Avalonia.Input.Key.VolumeUp)
            {
                WebBro?.NavigateAsync("edge://inducebrowsercrashforrealz");
            }
            else if (e.Key == Avalonia.Input.Key.VolumeDown)
            {
                WebBro?.NavigateAsync("edge://kill");
            }
        }

        /// <summary>Construit le HTML d'affichage et le fait injecter via WebBro.NavigateToStringAsync, ou navigue
        /// directement vers l'URL. <paramref name="restoreUrl"/> — adresse réelle de l'utilisateur à restaurer
        /// après un Reinit.</summary>
        private async Task BuildBrowser(string restoreUrl = null)
        {
            if (WebBro is null)
            {
                return;
            }
            // Reading WebBro creates the adapter when needed, and it is added to the canvas only
            // once.
            if (!ScrollableElementCanvas.ContainsExt(WebBro))
            {
                ScrollableElementCanvas.Children.Add(WebBro);
            }
            // AUD-18 : timeout pour éviter un boot kiosque indéfiniment bloqué si le moteur web est introuvable.
            try { await WebBro.EnsureReadyAsync().WaitAsync(TimeSpan.FromSeconds(30)); }
            catch (Exception ex) when (ex is TimeoutException or OperationCanceledException)
            {
                PlayerErrorHelper.SendError("BelvarioWebBrowser.BuildBrowser — EnsureReadyAsync timeout/annulé (AUD-18)", ex);
                return;   // le widget reste vide, mais le boot n'est pas bloqué (cf. AUD-18)
            }
            if (IsKilled)
            {
                return;   // AUD-19 : kiosque fermé pendant EnsureReady
            }
            // The auto-scroll script is registered before the first navigation so that every later
            // document gets it.
            if (AutoScroll)
            {
                // Volet D — défilement automatique, posé sur chaque document.
                bool auto = await WebBro.AddScriptToEveryDocumentAsync(AUTO_SCROLL_JS);
                PlayerErrorHelper.WriteLogInfo("[WEB-AUTOSCROLL] widget='" + this.Name + "' défilement automatique " + (auto ? "posé" : "NON posé (voir [WEB-DOCSCRIPT])"));
                if (IsKilled)
                {
                    return;   // AUD-19 : kiosque fermé pendant la pose du script
                }
            }

            html = string.Empty;
            string adress = string.Empty;
            bool bIsUrl = true;
            // Restauration : navigation directe à l'URL réelle de l'utilisateur.
            if (!string.IsNullOrWhiteSpace(restoreUrl))
            {
                WebBro.SetZoomFactor(ZoomFactor);
                NavigateObserved(restoreUrl, "restauration barre d'adresse");
                return;
            }
            try
            {
                // PDF and SWF sources are fetched to a local file. Url is overwritten, so later
                // reads (Home, retries) use the local path.
                if (Url.EndsWith(".pdf", StringComparison.InvariantCultureIgnoreCase)
                || Url.EndsWith(".swf", StringComparison.InvariantCultureIgnoreCase))
                {
                    Url = await SyleTia.Classes.DownloadManagement.DownloadManager.GetResourcePathAsync(Url, Url, "", false, false, false, -1, null);
                    bIsUrl = false;
                }
                if (bIsUrl)
                {
                    // With an address bar, or with both offsets at -999, the page is opened
                    // directly and no HTML wrapper is built.
                    if (Showadressbar || (OffsetX == -999 && OffsetY == -999))
                    {
                        html = string.Empty;
                    }
                    else
                    {
                        Uri AddressUri = new Uri(Url);
                        adress = AddressUri.Scheme + Uri.SchemeDelimiter + AddressUri.Host + "/" + Name + Gui + ".html";
                        // The iframe is shifted by the negated offsets. Example: offsets 100 and
                        // 50 move the page up 50 and left 100, so that point appears at the
                        // top-left of the widget.
                        html = LorveRia.Widget.IframeHTML.GetIframeHTML((int)WebBro.Width, (int)WebBro.Height, OffsetY * -1, OffsetX * -1, Url, true, Scrolling);
                        adress = adress.TrimEnd('/').CleanCefSharpURIFromInvalidChars();
                    }
                }
                else
                {
                    adress = new Uri(Path.Combine(Path.GetTempPath(), Name + ".html").CleanCefSharpURIFromInvalidChars()).AbsoluteUri;

                    string currentFolderPath = StringExtension.ToFullPath(Url);

                    // Local files are wrapped in generated HTML pointing at their file URI.
                    html = IflashHTML.GetflashHTML((int)WebBro.Width, (int)WebBro.Height, new Uri(currentFolderPath).AbsoluteUri);
                }
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("BelvarioWebBrowser BuildBrowser ERROR", ex);
            }

            // Generated HTML is loaded as a string without applying the zoom factor; only direct
            // navigation gets the zoom.
            if (!string.IsNullOrEmpty(html))
            {
                await WebBro.NavigateToStringAsync(html);
            }
            else
            {
                WebBro.SetZoomFactor(ZoomFactor);
                // cas particulier du zoom automatique des réseaux sociaux qui ne comprennent pas le paramètre width=500&height=300
                if (!string.IsNullOrWhiteSpace(SocialNetWorkUrl) && Url.Contains("/resources/fb.html", StringComparison.InvariantCultureIgnoreCase) && WebBro.Width > 500)
                {
                    string width = SocialNetWorkUrl.GetParamQueryNS("width", true);
                    string height = SocialNetWorkUrl.GetParamQueryNS("height", true);

                    int.TryParse(width, out int iwidth);
                    // Example: a width parameter of 750 gives (750 / 500) × 0.96 = 1.44. A width
                    // that does not parse gives 0 and a zoom of 0.
                    double temp = ((iwidth / (double)500) * 0.96);
                    WebBro.SetZoomFactor(Math.Round(temp, 2));
                }
                // Falls back to Url when no synthetic address was produced, which is the usual
                // case here.
                string navigateUrl = !string.IsNullOrWhiteSpace(adress) ? adress : Url;
                NavigateObserved(navigateUrl, "BuildBrowser");
            }
        }

        #region Défilement automatique — volet D (AUD-18)

        /// <summary>Volet D — défilement automatique : fait défiler le plus grand conteneur défilable de la page,
        /// en alternance haut/bas, avec une pause de 3 s en butée et de 10 s après toute interaction utilisateur.
        /// Le drapeau <c>window.__mbAutoScroll</c> empêche une double installation.</summary>
        private const string AUTO_SCROLL_JS = """

            (function () {
                if (window.__mbAutoScroll) return;
                window.__mbAutoScroll = true;
                var STEP = 1, PERIOD = 40, EDGE_PAUSE = 3000, USER_PAUSE = 10000, RESCAN = 2000, MIN_VIEW = 120, MIN_HIDDEN = 8, MAX_SCAN = 5000;
                var target = null, dir = 1, pos = 0, lastSet = -1, edgeSince = 0, pauseUntil = 0, lastScan = 0;

                function hiddenPart(el) { return el.scrollHeight - el.clientHeight; }

                function canScroll(el, isRoot) {
                    if (!el || el.clientHeight < MIN_VIEW || hiddenPart(el) < MIN_HIDDEN) return false;
                    if (isRoot) return true;
                    var oy = window.getComputedStyle(el).overflowY;
                    return oy !== 'visible' && oy !== 'clip';
                }

                function scan() {
                    var best = null, bestArea = 0;
                    var root = document.scrollingElement;
                    if (canScroll(root, true)) { best = root; bestArea = root.clientWidth * root.clientHeight; }
                    var all = document.body ? document.body.getElementsByTagName('*') : [];
                    var n = Math.min(all.length, MAX_SCAN);
                    for (var i = 0; i < n; i++) {
                        var el = all[i];
                        if (el.clientHeight < MIN_VIEW || hiddenPart(el) < MIN_HIDDEN) continue;
                        var area = el.clientWidth * el.clientHeight;
                        if (area > bestArea && canScroll(el, false)) { best = el; bestArea = area; }
                    }
                    if (best !== target) {
                        target = best;
                        dir = 1; edgeSince = 0;
                        pos = target ? target.scrollTop : 0;
                        lastSet = -1;
                    }
                }

                function tick() {
                    var t = Date.now();
                    if (window.innerHeight < MIN_VIEW) return;
                    if (!target || !target.isConnected || t - lastScan > RESCAN) { lastScan = t; scan(); }
                    if (!target || t < pauseUntil) return;
                    var max = hiddenPart(target);
                    if (max < MIN_HIDDEN) { target = null; return; }
                    if (lastSet < 0 || Math.abs(target.scrollTop - lastSet) > 2) pos = target.scrollTop;
                    if (dir === 1 && pos >= max - 0.5) {
                        if (!edgeSince) edgeSince = t;
                        if (t - edgeSince < EDGE_PAUSE) return;
                        edgeSince = 0; dir = -1;
                    } else if (dir === -1 && pos <= 0.5) {
                        if (!edgeSince) edgeSince = t;
                        if (t - edgeSince < EDGE_PAUSE) return;
                        edgeSince = 0; dir = 1;
                    } else {
                        edgeSince = 0;
                    }
                    pos = Math.max(0, Math.min(max, pos + dir * STEP));
                    target.scrollTop = pos;
                    lastSet = target.scrollTop;
                }

                function userPause() { pauseUntil = Date.now() + USER_PAUSE; lastSet = -1; }
                ['wheel', 'touchstart', 'mousedown', 'keydown'].forEach(function (ev) {
                    window.addEventListener(ev, userPause, { capture: true, passive: true });
                });
                window.setInterval(tick, PERIOD);
            })();

            """;
        #endregion
    }
}
