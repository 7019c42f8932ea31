using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Threading;
using LorveRia;
using LorveRia.Controller;
using LorveRia.Web;
using LorsaRo;
using LorsaRo.DTO.APIQuery;
using LorsaRo.DTO.DevicesCommunication;
using LorsaRo.Extensions;
using LorsaRo.Models.QueryResults;
using SyleTia.Classes;
using SyleTia.Classes.Extensions;
using SyleTia.Classes.Helper;
using SyleTia.Converters;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Avalonia.Styling;
using Avalonia.Animation;
using Avalonia.Animation.Easings;
using Avalonia.Media.TextFormatting;
using Avalonia.Utilities;
using Avalonia.Collections;


namespace SyleTia.Controls
{
    /// <summary>
    /// Builds on BelvarioScrollableElement, whose ScrollableElement_attributes dictionary supplies
    /// nearly every setting read below and whose canvas, border, Css* values and Initialize/OnKill
    /// hooks this class uses.
    /// </summary>
    public class BelvarioGrid : BelvarioScrollableElement, IDisposable
    {
        /// <summary>
        /// Zero-based index of the first row of the next page to show; UpdateGrid adds Pagesize
        /// after each display and resets it to 0 once it reaches totalItems. DicQueryParams also
        /// reads it, but only when that dictionary is first built.
        /// </summary>
        private int start;
        /// <summary>
        /// Row count of the full source table last shown; UpdateGrid uses it to compute the page
        /// count and to wrap start back to 0.
        /// </summary>
        private int totalItems;
        private DataGrid? _gridDisplayData;
        private DispatcherTimer? _gridTimer;
        /// <summary>
        /// Timer interval used when the timerstats attribute is missing or does not parse: one page
        /// every 20 seconds.
        /// </summary>
        private const double DEFAULTTIMERVALUE = 20000; //ms
        /// <summary>
        /// Set by SetUpGridAndCommand and passed as the text "True" or "False" to the RSS.ashx
        /// query for user queries.
        /// </summary>
        protected bool IsStoredProc;

        private StackPanel? _stPanelGrid;
        private TextBlock? _lbTitle;
        private TextBlock? _lbAttribution;
        /// <summary>
        /// Set once the attribution height has been taken from VboxGrid, so later refreshes show or
        /// hide the credit without shrinking the grid again.
        /// </summary>
        private bool _creditApplique;
        /// <summary>
        /// Used both as the opacity transition length and as the wait in UpdateGrid between fading
        /// out and rebinding, so the old page is fully faded before the new rows appear.
        /// </summary>
        private const int PageFadeMs = 220;

        // Au-delà de ce nombre de pages, le compteur remplace les points quel que
        // soit l'écran (que la rangée entre ou non dans sa largeur).
        internal const int AutoMaxPageDots = 8;

        /// <summary>
        /// Holds either one Ellipse per page or a single TextBlock counter; UpdatePageDots switches
        /// between the two and rebuilds the children when the mode or page count changes.
        /// </summary>
        private StackPanel? _pageDots;
        /// <summary>
        /// Ensures the indicator row height is subtracted from VboxGrid only once, the first time
        /// more than one page is shown.
        /// </summary>
        private bool _pageDotsReserved;
        /// <summary>
        /// Created lazily by UpdateEmptyMessage and added straight to the canvas, on top of the
        /// grid area rather than inside the StackPanel.
        /// </summary>
        private Border? _emptyMessage;
        // Arrivées de tickets à animer : remplies par TrackNewTickets à chaque relecture du
        // tableau, consommées par MarkRowsToAnimate sur la page qui s'affiche. Les
        // tickets dont la ligne change de page restent en attente et sont consommés
        // au premier affichage où ils apparaissent.
        private readonly HashSet<long> _ticketsToAnimate = new();
        // Lignes de l'affichage courant à animer, remplies avant la réassignation
        // d'ItemsSource.
        private readonly HashSet<int> _rowsToAnimate = new();
        /// <summary>
        /// IDInscription values from the last table passed to TrackNewTickets. Null until the first
        /// read, so the first load of the list queues no arrivals and WaitingListMayChange rereads
        /// on any message.
        /// </summary>
        private HashSet<long>? _knownTickets;
        /// <summary>
        /// Table whose column indents were last measured; compared by reference so the same table
        /// object is never measured twice.
        /// </summary>
        private DataTable? _indentsSource;
        /// <summary>
        /// Length of the slide-and-fade entrance played on a newly arrived ticket's row.
        /// </summary>
        private const int RowEntranceMs = 650;

        // Colonnes centrées dont le contenu mesuré est plus étroit que la cellule :
        // un indent les remet au centre optique, la largeur fixe du tableau les garde.
        private readonly List<ColumnIndent> _columnIndents = new();

        /// <summary>
        /// Cached source table. Null means the next GetGridData call fetches again; it is cleared
        /// at the end of a page cycle (except for the waiting list), after every page of typed
        /// non-waiting grids, on fetch failure, and by RefreshListWaitingPeople.
        /// </summary>
        private DataTable? _GetGridData;
        private Viewbox? _vboxGrid;
        /// <summary>
        /// The query settings below are filled from attributes by SetUpGridAndCommand and sent to
        /// the server through DicQueryParams or the RSS.ashx call.
        /// </summary>
        protected string SqlQuery = string.Empty;
        protected string ConnectionString = string.Empty;
        protected string ProviderName = string.Empty;
        /// <summary>
        /// Built as canvas name + "_" + device identity, so each widget on each device gets its own
        /// cache key.
        /// </summary>
        protected string CacheKey = string.Empty;

        /// <summary>
        /// Credit text that comes with a catalog feed; AppliquerCredit shows it under the grid when
        /// it is not blank.
        /// </summary>
        private string SourceAttribution = string.Empty;

        /// <summary>
        /// The default 10 also serves as the "not read yet" marker in the Pagesize getter.
        /// </summary>
        private int _pagesize = 10;
        private double _maxheightTitlePart;
        /// <summary>
        /// The getter recomputes the value on every read: 1.2 × HeaderTextFontsize when GridTitle
        /// is not empty, otherwise 0. For example a 30-point header gives a 36-unit title band, and
        /// that amount is taken from the grid's Viewbox height.
        /// </summary>
        public double MaxHeightTitlePart
        {
            get
            {
                _maxheightTitlePart = !string.IsNullOrEmpty(GridTitle) ?
                    HeaderTextFontsize * 1.2 : 0;
                return _maxheightTitlePart;
            }
            set
            {
                _maxheightTitlePart = value;
            }
        }

        private string _gridTitle = string.Empty;
        private string? _gridOptions;
        /// <summary>
        /// Never returns null: a null backing field becomes an empty string, which is passed as
        /// options to the queue REST calls.
        /// </summary>
        public string GridOptions
        {
            get
            {
                if (_gridOptions == null)
                {
                    _gridOptions = string.Empty;
                }
                return _gridOptions;
            }
            set
            {
                _gridOptions = value;
            }
        }
        private double? _TimerVal;
        /// <summary>
        /// Read once from the timerstats attribute in milliseconds; a missing or unparsable value
        /// falls back to 20000. Initialize reads it to set the timer interval.
        /// </summary>
        public double TimerVal
        {
            get
            {
                if (_TimerVal == null && WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "timerstats"))
                {
                    if (ExtensionString.TryStrToDouble(ScrollableElement_attributes["timerstats"], out var value))
                    {
                        _TimerVal = value;
                    }
                }

                if (_TimerVal == null)
                {
                    _TimerVal = DEFAULTTIMERVALUE;
                }
                return (double)_TimerVal;
            }
            set
            {
                _TimerVal = value;
            }
        }

        private int? _maxRecord;
        /// <summary>
        /// Parsed with Convert.ToInt32 when the maxrecord attribute is set, which throws on
        /// non-numeric text; otherwise 9999. Only the waitingpeoplepublic source truncates its list
        /// to this count.
        /// </summary>
        public int MaxRecord
        {
            get
            {
                if (_maxRecord == null && 
                    WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "maxrecord"))
                {
                    _maxRecord = Convert.ToInt32(ScrollableElement_attributes["maxrecord"]);
                } else if(_maxRecord == null && !WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "maxrecord")) { 
                    _maxRecord = 9999;
                }
                return (int)_maxRecord;
            }
            set
            {
                _maxRecord = value;
            }
        }

        private string? _cacheduration;
        /// <summary>
        /// An empty cached value makes the getter look at the attribute again on each read. The
        /// string is sent as-is in DicQueryParams, and typed queries parse it as whole seconds with
        /// a minimum of 2.
        /// </summary>
        public string? CacheDuration
        {
            get
            {
                if (string.IsNullOrEmpty(_cacheduration) &&
                    WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "cacheduration"))
                {
                    _cacheduration = ScrollableElement_attributes["cacheduration"];
                }
                return _cacheduration;
            }
            set
            {
                _cacheduration = value;
            }
        }

        private string? _gridstrongtype;
        /// <summary>
        /// Selects the typed data source; an empty string marks a user SQL query (see IsUserQuery).
        /// The values handled in this class are statpartachepublic, temppartacheprevupublic,
        /// waitingpeoplepublic, caller and caller_file_unique.
        /// </summary>
        public string? GridStrongType
        {
            get
            {
                if (_gridstrongtype == null &&
                    WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "gridstrongtype"))
                {
                    _gridstrongtype = ScrollableElement_attributes["gridstrongtype"];
                }
                else if (_gridstrongtype == null && !WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "gridstrongtype"))
                {
                    _gridstrongtype = string.Empty;
                }
                return _gridstrongtype;
            }
            set
            {
                _gridstrongtype = value;
            }
        }

        private bool? _gridshowongoing;
        /// <summary>
        /// Cached after the first read; a missing attribute means false. Passed to the queue calls
        /// as displayBusyCounter. The setter writes the attribute rather than the cached field.
        /// </summary>
        public bool GridShowOnGoing
        {
            get
            {
                if (_gridshowongoing == null)
                {
                    if (WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "gridshowongoing"))
                    {
                        _gridshowongoing = Convert.ToBoolean(ScrollableElement_attributes["gridshowongoing"]);
                    }
                    else
                    {
                        _gridshowongoing = false;
                    }
                }

                return (bool)_gridshowongoing;
            }
            set
            {
                ScrollableElement_attributes["gridshowongoing"] = value.ToString();
            }
        }

        private bool? _showAvailableCounterOnly = null;
        /// <summary>
        /// When true, the caller_file_unique source keeps only rows whose Statut_Inscription equals
        /// 56. Cached after the first read like GridShowOnGoing.
        /// </summary>
        public bool ShowAvailableCounterOnly
        {
            get
            {
                if (_showAvailableCounterOnly == null)
                {
                    if (WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "showavailablecounteronly"))
                    {
                        _showAvailableCounterOnly = Convert.ToBoolean(ScrollableElement_attributes["showavailablecounteronly"]);
                    }
                    else
                    {
                        _showAvailableCounterOnly = false;
                    }
                }

                return (bool)_showAvailableCounterOnly;
            }
            set
            {
                ScrollableElement_attributes["showavailablecounteronly"] = value.ToString();
            }
        }

        private string? _uridata = null;
        /// <summary>
        /// Read lazily from the uridata attribute; an empty cached value is re-read on each access.
        /// </summary>
        public string? Uridata
        {
            get
            {
                if (string.IsNullOrEmpty(_uridata) && 
                    WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "uridata"))
                {
                    _uridata = ScrollableElement_attributes["uridata"];
                }
                return _uridata;
            }
            set
            {
                _uridata = value;
            }
        }

        /// <summary>
        /// Whenever the field still holds 10 the getter reads the pagesize attribute again. For
        /// example pagesize="5" is cached as 5, while a missing attribute keeps 10. Page math in
        /// UpdateGrid clamps it to at least 1.
        /// </summary>
        public int Pagesize
        {
            get
            {
                if (_pagesize == 10)
                {
                    _pagesize = WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "pagesize") ?
                        Convert.ToInt32(ScrollableElement_attributes["pagesize"]) : 10;
                }
                return _pagesize;
            }
            set
            {
                _pagesize = value;
            }
        }

        /// <summary>
        /// An empty title means no title Viewbox in Initialize and a MaxHeightTitlePart of 0.
        /// </summary>
        public string GridTitle
        {
            get
            {
                if (string.IsNullOrEmpty(_gridTitle))
                {
                    _gridTitle = WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "gridtitle") ?
                        ScrollableElement_attributes["gridtitle"] : string.Empty;
                }
                return _gridTitle;
            }
            set
            {
                _gridTitle = value;
            }
        }

        private double _HeadertextFontsize;
        /// <summary>
        /// A value of 0 marks "not read"; the headertextfontsize attribute wins, otherwise the
        /// inherited CssFontsize is used. It sets the header cell font, the title font and the
        /// title band height.
        /// </summary>
        public double HeaderTextFontsize
        {
            get
            {
                if (_HeadertextFontsize == 0)
                {
                    _HeadertextFontsize = WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "headertextfontsize") ?
                        ScrollableElement_attributes["headertextfontsize"].StrToDouble() : CssFontsize;
                }
                return _HeadertextFontsize;
            }
            set
            {
                _HeadertextFontsize = value;
            }
        }

        /// <summary>
        /// Not cached: each read parses the attribute again, or falls back to the CSS font color.
        /// The setter stores an HTML color string.
        /// </summary>
        public System.Drawing.Color HeaderTextFontColor
        {
            get
            {
                if (!WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "headertextfontcolor"))
                {
                    return CssFontColor.ToDrawingColor();
                }
                return ScrollableElement_attributes["headertextfontcolor"].GetDrawingColorFromString();
            }
            set
            {
                ScrollableElement_attributes["headertextfontcolor"] =
                    System.Drawing.ColorTranslator.ToHtml(value);
            }
        }

        /// <summary>
        /// Falls back to the header text color both when the attribute is missing and when it
        /// cannot be parsed.
        /// </summary>
        public System.Drawing.Color GridTitleColor
        {
            get
            {
                if (!WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "gridtitlecolor"))
                    return HeaderTextFontColor;
                try
                {
                    return ScrollableElement_attributes["gridtitlecolor"].GetDrawingColorFromString();
                }
                catch (Exception)
                {
                    return HeaderTextFontColor;
                }
            }
            set => ScrollableElement_attributes["gridtitlecolor"] = System.Drawing.ColorTranslator.ToHtml(value);
        }

        /// <summary>
        /// Transparent by default. The header style and the header hover/pressed resources all use
        /// it so the header never changes color.
        /// </summary>
        public System.Drawing.Color HeaderBackColor
        {
            get
            {
                if (!WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "headerbackcolor"))
                {
                    return System.Drawing.Color.Transparent;
                }
                return ScrollableElement_attributes["headerbackcolor"].GetDrawingColorFromString();
            }
            set
            {
                ScrollableElement_attributes["headerbackcolor"] =
                    System.Drawing.ColorTranslator.ToHtml(value);
            }
        }

        private string _HeadertextFontName = string.Empty;
        /// <summary>
        /// Falls back to the text of the CSS font family's FamilyNames; FontFamilyResolver turns
        /// the name into a FontFamily wherever it is used.
        /// </summary>
        public string HeaderTextFontName
        {
            get
            {
                if (string.IsNullOrEmpty(_HeadertextFontName))
                {
                    _HeadertextFontName = WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "headertextfontname") ?
                        ScrollableElement_attributes["headertextfontname"] : CssFontFamily.FamilyNames.ToString();
                }
                return _HeadertextFontName;
            }
            set
            {
                _HeadertextFontName = value;
            }
        }

        private double _listTextFontsize;
        /// <summary>
        /// Base size that several visuals scale from: cell text, page dot size, indicator font,
        /// credit height, empty message and row entrance offset.
        /// </summary>
        public double ListTextFontsize
        {
            get
            {
                if (_listTextFontsize == 0)
                {
                    _listTextFontsize = WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "listtextfontsize") ?
                        ScrollableElement_attributes["listtextfontsize"].StrToDouble() : CssFontsize;
                }
                return _listTextFontsize;
            }
            set
            {
                _listTextFontsize = value;
            }
        }

        public System.Drawing.Color ListTextFontColor
        {
            get
            {
                if (!WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "listtextfontcolor"))
                {
                    return CssFontColor.ToDrawingColor();
                }
                return ScrollableElement_attributes["listtextfontcolor"].GetDrawingColorFromString();
            }
            set
            {
                ScrollableElement_attributes["listtextfontcolor"] =
                    System.Drawing.ColorTranslator.ToHtml(value);
            }
        }

        /// <summary>
        /// Background of even-indexed rows (0, 2, 4, …), applied in GridDisplayData_LoadingRow and
        /// as the grid's RowBackground.
        /// </summary>
        public System.Drawing.Color ListBackColor
        {
            get
            {
                if (!WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "listbackcolor"))
                {
                    return System.Drawing.Color.Transparent;
                }
                return ScrollableElement_attributes["listbackcolor"].GetDrawingColorFromString();
            }
            set
            {
                ScrollableElement_attributes["listbackcolor"] =
                    System.Drawing.ColorTranslator.ToHtml(value);
            }
        }

        /// <summary>
        /// Background of odd-indexed rows (1, 3, 5, …), applied in GridDisplayData_LoadingRow.
        /// </summary>
        public System.Drawing.Color ListBackColor_alt
        {
            get
            {
                if (!WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "listbackcolor_alt"))
                {
                    return System.Drawing.Color.Transparent;
                }
                return ScrollableElement_attributes["listbackcolor_alt"].GetDrawingColorFromString();
            }
            set
            {
                ScrollableElement_attributes["listbackcolor_alt"] =
                    System.Drawing.ColorTranslator.ToHtml(value);
            }
        }

        private string _listTextFontName = string.Empty;
        public string ListTextFontName
        {
            get
            {
                if (string.IsNullOrEmpty(_listTextFontName))
                {
                    _listTextFontName = WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "listtextfontname") ?
                        ScrollableElement_attributes["listtextfontname"] : CssFontFamily.FamilyNames.ToString();
                }
                return _listTextFontName;
            }
            set
            {
                _listTextFontName = value;
            }
        }

        /// <summary>
        /// Black by default; used for the border brush of both header and body cells.
        /// </summary>
        public System.Drawing.Color BorderColor
        {
            get
            {
                if (!WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "bordercolor"))
                {
                    return System.Drawing.Color.Black;
                }
                return ScrollableElement_attributes["bordercolor"].GetDrawingColorFromString();
            }
            set
            {
                ScrollableElement_attributes["bordercolor"] =
                    System.Drawing.ColorTranslator.ToHtml(value);
            }
        }

        private double _borderSize;
        /// <summary>
        /// A 0 value marks "not read", so a configured 0 is re-read each time. Subtracted from
        /// column width in ColContentWidth and halved, rounded up, for each cell's border
        /// thickness.
        /// </summary>
        public double BorderSize
        {
            get
            {
                if (_borderSize == 0)
                {
                    _borderSize = WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "bordersize") ?
                        ScrollableElement_attributes["bordersize"].StrToDouble() : 0;
                }
                return _borderSize;
            }
            set
            {
                _borderSize = value;
            }
        }

        private string _borderStyle = string.Empty;
        /// <summary>
        /// Defaults to "none" when the attribute is missing.
        /// </summary>
        public string BorderStyle
        {
            get
            {
                if (string.IsNullOrEmpty(_borderStyle))
                {
                    _borderStyle = WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "borderstyle") ?
                        ScrollableElement_attributes["borderstyle"] : "none";
                }
                return _borderStyle;
            }
            set
            {
                _borderStyle = value;
            }
        }

        private Dictionary<string,string>? _dicQueryParams;
        /// <summary>
        /// Built on first read and then reused until the setter replaces it. It carries connection
        /// and provider only when set, plus cache duration (possibly null), cache key, language and
        /// account id. ForceRefreshCache is "true" only for a user query when start is 0 at the
        /// moment the dictionary is first built.
        /// </summary>
        public Dictionary<string,string>? DicQueryParams
        {
            get
            {
                if (_dicQueryParams == null)
                {
                    _dicQueryParams = new();

                    if (!string.IsNullOrEmpty(ConnectionString))
                        _dicQueryParams.Add("AKConnectionstring", ConnectionString);

                    if (!string.IsNullOrEmpty(ProviderName))
                        _dicQueryParams.Add("AKProvider", ProviderName);

                    _dicQueryParams.Add("cacheduration", CacheDuration);
                    _dicQueryParams.Add("cachekey", CacheKey);
                    _dicQueryParams.Add("LNG", AppContextParams.Lng);
                    _dicQueryParams.Add("IDCompte", AppContextParams.IDCompte.ToString());
                    
                    if(IsUserQuery)
                    {
                        if (start == 0)
                        {
                            _dicQueryParams.Add("ForceRefreshCache", "true");
                        } else
                        {
                            _dicQueryParams.Add("ForceRefreshCache", "false");
                        }
                    } else
                    {
                        _dicQueryParams.Add("ForceRefreshCache", "false");
                    }
                   
                }
                return _dicQueryParams;
            }
            set
            {
                _dicQueryParams = value;
            }
        }

        private bool? _IsUserQuery = null;
        /// <summary>
        /// Derived once from GridStrongType: no typed source means the grid shows a user SQL query,
        /// whose columns are built from the returned table.
        /// </summary>
        public bool IsUserQuery
        {
            get
            {
                if (_IsUserQuery == null)
                {
                    if (string.IsNullOrEmpty(GridStrongType))
                    {
                        _IsUserQuery = true;
                    } else
                    {
                        _IsUserQuery = false;
                    }
                }
                return (bool)_IsUserQuery;
            }
            set
            {
                _IsUserQuery = value;
            }
        }

        /// <summary>
        /// True when a datasource attribute exists and the catalog URL can be built from server
        /// root, screen path and widget id; in that case GetGridData reads the feed instead of any
        /// other source.
        /// </summary>
        private bool UsesCatalogSource =>
            WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "datasource")
            && ReadWriteDataRSSController.CatalogUrls.CanBuild(
                   AppContextParams.ServerRoot, AppContextParams.ScreenPath, CatalogWidgetId);

        // Tâches embarquées : en mode serveur activé, la requête part vers le
        // serveur - aucun accès SQL direct du player.
        private bool UsesServerSideEmbeddedQuery =>
            (SettingsHelper.AppSettings?.ServerSideEmbeddedQuery ?? false)
            && WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "selectcommand")
            && ReadWriteDataRSSController.CatalogUrls.CanBuild(
                   AppContextParams.ServerRoot, AppContextParams.ScreenPath, CatalogWidgetId);

        /// <summary>
        /// The widget's id attribute, or empty; one of the inputs for building catalog URLs.
        /// </summary>
        private string CatalogWidgetId =>
            WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "id")
                ? ScrollableElement_attributes["id"] : string.Empty;

        /// <summary>
        /// Catalog data URL for this widget, used by both the datasource and server-side embedded
        /// query paths.
        /// </summary>
        private string CatalogSourceUrl =>
            ReadWriteDataRSSController.CatalogUrls.Data(
                AppContextParams.ServerRoot, AppContextParams.ScreenPath, CatalogWidgetId);

        /// <summary>
        /// Returns the cached table when there is one; otherwise fetches by priority: catalog feed,
        /// then user SQL query, then the typed REST call chosen by GridStrongType. A cancellation
        /// leaves the cache null without reporting; any other exception is logged, clears the cache
        /// and sends a failed event to HttpConnectionWatcher, so callers get null.
        /// </summary>
        private async Task<DataTable?> GetGridData()
        {

            if (_GetGridData == null)
            {
                try
                {
                    // The catalog or server-side path takes precedence even for widgets that also
                    // set gridstrongtype or selectcommand.
                    if (UsesCatalogSource || UsesServerSideEmbeddedQuery)
                    {
                        // With ConfigureAwait(false) the rest of this method may run off the UI
                        // thread; it only assigns fields, and callers resume on their own context
                        // because they await without ConfigureAwait.
                        var feed = await ReadWriteDataRSSController.GetGridFeedFromUrlAsync(CatalogSourceUrl).ConfigureAwait(false);
                        _GetGridData = feed.Rows;
                        SourceAttribution = feed.Attribution;
                    }
                    else if (IsUserQuery)
                    {
                        // The SQL text, the stored-procedure flag and DicQueryParams go to
                        // ServerRoot + "RSS.ashx?".
                        DataTable? _grid = await ReadWriteDataRSSController.GetDataTableAsync(
                            AppContextParams.ServerRoot + "RSS.ashx?", IsStoredProc.ToString(),
                            SqlQuery, DicQueryParams).ConfigureAwait(false);
                        _GetGridData = _grid;
                    }
                    else
                    {
                        // An unparsable or null CacheDuration leaves 0, raised to the minimum of 2
                        // seconds; "1" also becomes 2, while "30" stays 30.
                        int.TryParse(CacheDuration, out int cache);
                        if (cache < 2) cache = 2;

                        // A GridStrongType value not listed below leaves _GetGridData null, so
                        // UpdateGrid falls back to the last table it showed.
                        if (GridStrongType == "statpartachepublic")
                        {
                            var paramStat = new StatPublicParam
                            {
                                IDSite = AppContextParams.IDSite,
                                ListTaches = AppContextParams.LstTaches,
                                Lstguichet = AppContextParams.LstGuichet,
                                Lng = AppContextParams.Lng,
                                IDCompte = AppContextParams.IDCompte
                            };

                            List<StatTempParTachePublicResult>? lstResultTempo = await LorveRia.RestCaller.Inscription.StatParTachePublic(
                                AppContextParams.ServerRoot, paramStat);
                            _GetGridData = lstResultTempo != null ? lstResultTempo.ToDataTable() : null;
                        }
                        else if (GridStrongType == "temppartacheprevupublic")
                        {
                            var paramStat = new StatPublicParam
                            {
                                IDSite = AppContextParams.IDSite,
                                ListTaches = AppContextParams.LstTaches,
                                Lstguichet = AppContextParams.LstGuichet,
                                Lng = AppContextParams.Lng,
                                IDCompte = AppContextParams.IDCompte
                            };

                            List<SelectTempPrevisionnelSoldezoType4Result>? lstResultTempo = await LorveRia.RestCaller.Inscription.TempParTachePrevuPublic(
                                AppContextParams.ServerRoot, paramStat);
                            _GetGridData = lstResultTempo != null ? lstResultTempo.ToDataTable() : null;
                        }
                        else if (GridStrongType == "waitingpeoplepublic")
                        {
                            var param = new SelectQueueCalledParam
                            {
                                IDSite = AppContextParams.IDSite,
                                ListTaches = AppContextParams.LstTaches,
                                Lstguichet = AppContextParams.LstGuichet,
                                Lng = AppContextParams.Lng,
                                displayBusyCounter = GridShowOnGoing,
                                CacheDurationSeconds = cache,
                                ModeFileUnique = false,
                                options = GridOptions
                            };

                            List<usp_SelectQueueCalledResult>? lstResult = await LorveRia.RestCaller.Inscription.SelectWaitingPeopleFileVirtuelle(
                                AppContextParams.ServerRoot, param);

                            // Truncation happens before numbering, so with maxrecord 50 the Index
                            // column runs 1 to 50.
                            if (lstResult?.Count > MaxRecord) { lstResult = lstResult.Take(MaxRecord).ToList(); }

                            DataTable? table = lstResult != null ? lstResult.ToDataTable() : null;
                            if (table != null)
                            {
                                // Index is the 1-based rank over the whole list, not the page:
                                // with a page size of 10, the second page shows 11 to 20.
                                table.Columns.Add("Index", typeof(int));
                                for (int i = 0; i < table.Rows.Count; i++)
                                {
                                    table.Rows[i]["Index"] = i + 1;
                                }
                            }
                            _GetGridData = table;
                        }
                        else if (GridStrongType == "caller")
                        {
                            var param = new SelectQueueCalledParam
                            {
                                IDSite = AppContextParams.IDSite,
                                ListTaches = AppContextParams.LstTaches,
                                Lstguichet = AppContextParams.LstGuichet,
                                Lng = AppContextParams.Lng,
                                displayBusyCounter = GridShowOnGoing,
                                CacheDurationSeconds = cache,
                                ModeFileUnique = false,
                                options = GridOptions
                            };

                            List<usp_SelectQueueCalledResult>? lstResult = await LorveRia.RestCaller.Inscription.SelectQueueCalledFileVirtuelle(
                                AppContextParams.ServerRoot, param);
                            _GetGridData = lstResult != null ? lstResult.ToDataTable() : null;
                        }
                        else if (GridStrongType == "caller_file_unique")
                        {
                            var param = new SelectQueueCalledParam
                            {
                                IDSite = AppContextParams.IDSite,
                                ListTaches = AppContextParams.LstTaches,
                                Lstguichet = AppContextParams.LstGuichet,
                                Lng = AppContextParams.Lng,
                                displayBusyCounter = GridShowOnGoing,
                                CacheDurationSeconds = cache,
                                ModeFileUnique = true,
                                options = GridOptions
                            };

                            List<SelectPublicStateGuichetResult>? lstResultatAffichage = await LorveRia.RestCaller.Inscription.SelectQueueCalledFileUnique(
                                AppContextParams.ServerRoot, param);

                            // The filter runs on the list returned by SelectQueueCalledFileUnique
                            // before conversion to a DataTable.
                            if (ShowAvailableCounterOnly)
                            {
                                lstResultatAffichage = lstResultatAffichage.Where(s => s.Statut_Inscription == 56).ToList();
                            }

                            _GetGridData = lstResultatAffichage != null ? lstResultatAffichage.ToDataTable() : null;
                        }
                        // A table with no columns is treated as no data, so UpdateGrid falls back
                        // to the last table read.
                        if (_GetGridData != null && _GetGridData.Columns.Count <= 0) { _GetGridData = null; }
                    }

                    // Reported as a success whenever no exception was thrown, including when a
                    // typed source returned null.
                    HttpConnectionWatcher.Instance.TriggerHttpEvent(new HttpConnectionWatcherProcessEventArgs
                    {
                        IsSuccessful = true,
                        Url = "GetGridData",
                        CompletionTime = DateTime.UtcNow
                    });
                }
                catch (OperationCanceledException) { /* arrêt ou rafraîchissement concurrent : pas une erreur */ }
                catch (Exception e)
                {
                    // After logging, the cache is cleared so the next call fetches again, and a
                    // failed event is sent with the same URL label as the success event.
                    PlayerErrorHelper.SendError($"Error occured BelvarioGrid GetGridData ", e);
                    _GetGridData = null;
                    HttpConnectionWatcher.Instance.TriggerHttpEvent(new HttpConnectionWatcherProcessEventArgs
                    {
                        IsSuccessful = false,
                        Url = "GetGridData",
                        CompletionTime = DateTime.UtcNow
                    });
                }
            }
            // May be null: no data, an unknown type, a table with no columns, or a failed fetch.
            return _GetGridData;
        }

        public DataGrid? GridDisplayData
        {
            get { return _gridDisplayData; }
            set { _gridDisplayData = value; }
        }

        /// <summary>
        /// Number of rows on the page currently bound, or 0 when nothing is bound.
        /// </summary>
        public int DisplayedRowCount => (GridDisplayData?.ItemsSource as DataView)?.Count ?? 0;

        public StackPanel? StPanelGrid
        {
            get { return _stPanelGrid; }
            set { _stPanelGrid = value; }
        }

        public DispatcherTimer? GridTimer
        {
            get { return _gridTimer; }
            set { _gridTimer = value; }
        }

        public TextBlock? LbTitle
        {
            get { return _lbTitle; }
            set { _lbTitle = value; }
        }

        /// <summary>
        /// Created on first access, as wide as the canvas and as tall as the canvas minus the title
        /// band. AppliquerCredit and UpdatePageDots later shrink its height. Fill with DownOnly
        /// scales the grid down to fit but never enlarges it.
        /// </summary>
        public Viewbox VboxGrid
        {
            get
            {
                if (_vboxGrid == null)
                {
                    _vboxGrid = new Viewbox
                    {
                        Stretch = Avalonia.Media.Stretch.Fill,
                        StretchDirection = StretchDirection.DownOnly,
                        VerticalAlignment = VerticalAlignment.Top,
                        Width = ScrollableElementCanvas.Width,
                        Height = ScrollableElementCanvas.Height - MaxHeightTitlePart,
                        Name = TreeHelper.BuildElementName(Name, "vboxGrid")
                    };
                }
                return _vboxGrid;
            }
            set
            {
                _vboxGrid = value;
            }
        }

        public event GridChangedEventHandler? GridChanged;
        public event DataInSourceChangedEventHandler? DataInSourceChanged;

        /// <summary>
        /// Both events carry a GridChangeEventArgs; DataInSourceChanged receives the full source
        /// table and GridChanged receives the bound page view or null.
        /// </summary>
        public delegate void DataInSourceChangedEventHandler(object Sender, GridChangeEventArgs args);
        public delegate void GridChangedEventHandler(object Sender, GridChangeEventArgs args);

        /// <summary>
        /// Raised by UpdateGrid with the full source table, including a fallback table reused after
        /// a failed fetch.
        /// </summary>
        private void OnDataInSourceChange(object sender, GridChangeEventArgs args)
        {
            DataInSourceChanged?.Invoke(this, args);
        }
        /// <summary>
        /// Raised with the page's DataView after binding, or with null when the page is empty.
        /// </summary>
        private void OnGridChange(object sender, GridChangeEventArgs args)
        {
            GridChanged?.Invoke(this, args);
        }

        /// <summary>
        /// Source holds the table or view that changed; it can be null for an empty page.
        /// </summary>
        public class GridChangeEventArgs(object source) : EventArgs
        {
            public object Source { get; internal set; } = source;
        }

        // Type d'indicateur de page configurable par widget : auto (défaut), points, compteur.
        internal enum PagingType { Auto, Dots, Counter }
        /// <summary>
        /// Trimmed and compared in lower case: " Dots " gives Dots; null, empty or any unknown word
        /// gives Auto.
        /// </summary>
        internal static PagingType ParsePagingType(string? value) => (value ?? string.Empty).Trim().ToLowerInvariant() switch
        {
            "dots" => PagingType.Dots,
            "counter" => PagingType.Counter,
            _ => PagingType.Auto
        };

        // Défaut : visible (masquable avec pagingvisible="false").
        private bool PagingVisible =>
            !WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "pagingvisible")
            || !ScrollableElement_attributes["pagingvisible"].Trim().Equals("false", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Reads the pagingtype attribute on every access; a missing attribute parses as Auto.
        /// </summary>
        private PagingType PagingIndicatorType =>
            ParsePagingType(WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "pagingtype")
                ? ScrollableElement_attributes["pagingtype"] : null);

        // Bascule sur le compteur "x / y" : type compteur demandé, au-delà de la limite
        // de points en mode auto, ou si la rangée de points déborde de la largeur disponible.
        internal static bool UsePageCounter(int pageCount, PagingType type, double availableWidth, double dotStep) =>
            type == PagingType.Counter || (type == PagingType.Auto && pageCount > AutoMaxPageDots)
            || pageCount * dotStep > availableWidth;

        /// <summary>
        /// Turns the zero-based index into a 1-based label with invariant digits: index 2 of 5
        /// pages gives "3 / 5".
        /// </summary>
        internal static string PageCounterText(int pageIndex, int pageCount) =>
            (pageIndex + 1).ToString(CultureInfo.InvariantCulture) + " / " + pageCount.ToString(CultureInfo.InvariantCulture);

        /// <summary>
        /// Only passes the styles, attributes and id to the base class; the visual tree is built
        /// later in Initialize.
        /// </summary>
        public BelvarioGrid(Dictionary<string, string> canvas_style, Dictionary<string, string> attributes, string id) : base(canvas_style, attributes, id) { }

        /// <summary>
        /// Gives this control, the grid's Viewbox, the canvas and the border the same height;
        /// unlike VboxGrid's first height, the title band is not subtracted here.
        /// </summary>
        public void SetContainerGridHeight(double height)
        {
            var b = ScrollableElement_MBBorder;
            var canvas = ScrollableElementCanvas;
            Height = VboxGrid.Height = height;
            canvas.Height = b.Height = height;
        }

        /// <summary>
        /// The header font size is chosen by FontSizeOptimizerHelper so the title fits the cell's
        /// content width; the Uniform, DownOnly Viewbox then shrinks it further if the text still
        /// does not fit.
        /// </summary>
        private Viewbox GetHeaderBorder(string col_Key, double colWidth)
        {
            // Content width leaves room for the border and a 5% margin: a 200-wide column with a
            // border of 2 gives (200 − 2) × 0.95 = 188.1.
            double cellWidth = ColContentWidth(colWidth, BorderSize);
            var t = new TextBlock()
            {
                Text = col_Key,
                TextAlignment = TextAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Margin = new Avalonia.Thickness(0),
                Padding = new Avalonia.Thickness(0),
                TextWrapping = TextWrapping.NoWrap,
                FontSize = FontSizeOptimizerHelper.CalcFontSizeForWidth(
                    col_Key,
                    FontFamilyResolver.Resolve(this.HeaderTextFontName),
                    FontWeight.Normal,
                    HeaderTextFontsize,
                    cellWidth)
            };

            var viewbox = new Viewbox()
            {
                Stretch = Avalonia.Media.Stretch.Uniform,
                StretchDirection = StretchDirection.DownOnly,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Margin = new Avalonia.Thickness(0),
                Child = t
            };

            return viewbox;
        }

        /// <summary>
        /// Overload chain: no converter and left alignment by default; the full overload builds the
        /// column and appends it to the grid.
        /// </summary>
        public DataGridTemplateColumn AddCol(KeyValuePair<string, string> col, double colWidth)
        {
            return AddCol(col, colWidth, null);
        }

        public DataGridTemplateColumn AddCol(KeyValuePair<string, string> col, double colWidth,
            IValueConverter? cellTextConverter)
        {
            return AddCol(col, colWidth, cellTextConverter, TextAlignment.Left);
        }

        public DataGridTemplateColumn AddCol(KeyValuePair<string, string> col, double colWidth,
            IValueConverter? cellTextConverter, TextAlignment cellTextAlignment)
        {
            var temp = GetGridTemplate_Column(col, colWidth, cellTextConverter, cellTextAlignment);
            // GridDisplayData is created in Initialize, so these public helpers need to be called
            // after it.
            GridDisplayData!.Columns.Add(temp);
            return temp;
        }

        private DataGridTemplateColumn GetGridTemplate_Column(KeyValuePair<string, string> col, double colWidth)
        {
            return GetGridTemplate_Column(col, colWidth, null, TextAlignment.Left);
        }

        /// <summary>
        /// Builds a template column whose cells are single-line TextBlocks sized to the column's
        /// content width, with the header built the same way. The header text is the pair's key and
        /// the bound column name is its value.
        /// </summary>
        private DataGridTemplateColumn GetGridTemplate_Column(KeyValuePair<string, string> col,
            double colWidth, IValueConverter? textConverter, TextAlignment cellTextAlignment)
        {
            var bindingPath = col.Value;
            double cellWidth = ColContentWidth(colWidth, BorderSize);
            // With no converter supplied, a DataRowViewColumnNameConverter is used and receives
            // the column name as its ConverterParameter.
            IValueConverter cellTextConverter = textConverter ?? new DataRowViewColumnNameConverter();
            // One font size converter per column, shared by all its cells; it receives the
            // caller's converter as given, which may be null, rather than the default chosen
            // above.
            var cellFontSizeConverter = new GridAutoFitFontSizeConverter(
                bindingPath,
                cellWidth,
                FontFamilyResolver.Resolve(this.ListTextFontName),
                FontWeight.Normal,
                ListTextFontsize,
                textConverter);

            ColumnIndent? columnIndent = null;
            ColumnIndentConverter? indentConverter = null;
            // Only the waiting list registers indents: each column built here adds a ColumnIndent
            // to _columnIndents, which UpdateColumnIndents measures and the converter reads later.
            if (IsWaitingList)
            {
                columnIndent = new ColumnIndent(bindingPath, cellWidth,
                    cellTextAlignment == TextAlignment.Right);
                _columnIndents.Add(columnIndent);
                indentConverter = new ColumnIndentConverter(columnIndent);
            }

            // Cellule = un TextBlock borné par la largeur de la colonne.
            var cellTemplate = new FuncDataTemplate<DataRowView>((row, _) =>
            {
                // The template runs for every materialized cell, so each cell gets its own
                // TextBlock and bindings.
                var text = new TextBlock();

                // Alignement
                text.HorizontalAlignment = HorizontalAlignment.Stretch;

                // Texte bindé depuis Row
                text.Bind(
                    TextBlock.TextProperty,
                    new Binding("Row")
                    {
                        Mode = BindingMode.OneTime,
                        Converter = cellTextConverter,
                        ConverterParameter = bindingPath
                    }
                );

                // Pas de wrap multi-lignes : texte sur une seule ligne.
                text.TextWrapping = TextWrapping.NoWrap;

                // Align dans la cellule
                text.TextAlignment = cellTextAlignment;

                // Largeur = celle allouée à la colonne (constante : la mesure
                // repose sur le texte et la police, pas sur la largeur de la vue)
                text.Width = cellWidth;

                // The Padding binding's converter ignores the row and returns the column's current
                // Indent, so a cell takes whatever was measured when its binding is evaluated.
                if (indentConverter != null)
                {
                    text.Bind(
                        TextBlock.PaddingProperty,
                        new Binding("Row")
                        {
                            Mode = BindingMode.OneWay,
                            Converter = indentConverter
                        });
                }

                // FontSize dynamique
                text.Bind(
                    TextBlock.FontSizeProperty,
                    new Binding("Row")
                    {
                        Mode = BindingMode.OneWay,
                        Converter = cellFontSizeConverter
                    }
                );

                // ====== Viewbox externe requis pour le scaling ======
                var vb = new Viewbox
                {
                    Stretch = Avalonia.Media.Stretch.Uniform,
                    StretchDirection = StretchDirection.DownOnly,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    Margin = new Avalonia.Thickness(0)
                };
                // Sets the Padding property on the Viewbox to zero through
                // TemplatedControl.PaddingProperty.
                vb.SetValue(TemplatedControl.PaddingProperty, new Avalonia.Thickness(0));

                vb.Child = text;

                return vb;
            }, true);

            // The column's width is fixed to colWidth; cell content uses the smaller
            // ColContentWidth.
            var res = new DataGridTemplateColumn();
            // Header : même Viewbox/TextBlock bornés que les cellules.
            res.Header = GetHeaderBorder(col.Key, colWidth);
            res.CellTemplate = cellTemplate;
            res.Width = new DataGridLength(colWidth);
            return res;
        }

        /// <summary>
        /// Splits the control's Width evenly among the given columns. Each key becomes a header and
        /// each value a bound column name, added in the order the dictionary enumerates them.
        /// </summary>
        private void CreateCol(Dictionary<string,string> lstCol)
        {
            if(lstCol.Count > 0)
            {
                double colWidth = Width / lstCol.Count;

                // Colonnes texte par défaut alignées à gauche, sauf colonnes techniques
                var alignment = TextAlignment.Left;

                foreach (KeyValuePair<string, string> var in lstCol)
                {

                    // For the waiting list with an Index column and at least one other, Index is
                    // narrowed and its spare width spread over the others. With 3 columns on a 600
                    // Width: colWidth 200, reste 6 − 3 = 3, Index 200 / 3 ≈ 66.7, each other 200 +
                    // 66.7 / 2 ≈ 233.3. With 6 or more columns reste is clamped to 1.
                    if (GridStrongType == "waitingpeoplepublic" && lstCol.ContainsValue("Index") && lstCol.Count > 1)
                    {
                        int gridCol = lstCol.Count;
                        int total = 6;
                        int reste = total - gridCol;
                        if (reste < 1) reste = 1;

                        double base_index = colWidth;
                        double base_newCol = base_index / reste;

                        // Compared against the bound column name, so the header "#" does not
                        // matter here.
                        if (var.Value.Equals("Index"))
                        {
                            // Colonne technique 'Index' : largeur réduite, alignée à droite
                            GridDisplayData!.Columns.Add(
                                GetGridTemplate_Column(var, base_newCol, null, TextAlignment.Right));
                        }
                        else
                        {
                            // Autres colonnes : largeur élargie, texte à gauche
                            double newCol = base_index + (base_newCol / (gridCol - 1));
                            GridDisplayData!.Columns.Add(GetGridTemplate_Column(var, newCol, null, alignment));
                        }
                    }
                    else
                    {
                        // Every grid other than a waiting list with an Index column gets equal
                        // widths and left-aligned text.
                        GridDisplayData!.Columns.Add(GetGridTemplate_Column(var, colWidth, null, alignment));
                    }
                }
            }
        }

        /// <summary>
        /// Builds fixed columns for statpartachepublic, temppartacheprevupublic and
        /// waitingpeoplepublic; caller, caller_file_unique and user queries get none here. It then
        /// copies query settings from attributes into fields. Initialize calls it before the first
        /// refresh so those fields are ready.
        /// </summary>
        private void SetUpGridAndCommand()
        {
            if(!string.IsNullOrEmpty(GridStrongType))
            {
                if (GridStrongType == "statpartachepublic")
                {
                    GridDisplayData!.AutoGenerateColumns = false;
                    var d = new Dictionary<string, string>();
                    // Header texts come from grid resources in the current culture; the values are
                    // the bound column names in the returned table.
                    d.Add(UsefullCommon.GetResourcesGrid("lblTaches", AppContextParams.Ci), "lblTache");
                    d.Add(UsefullCommon.GetResourcesGrid("lblTemps", AppContextParams.Ci), "DureeAttenteL");
                    CreateCol(d);
                } else if (GridStrongType == "temppartacheprevupublic")
                {
                    GridDisplayData!.AutoGenerateColumns = false;
                    var d = new Dictionary<string, string>();
                    d.Add(UsefullCommon.GetResourcesGrid("lblTaches", AppContextParams.Ci), "lblTache");
                    d.Add(UsefullCommon.GetResourcesGrid("lblTemps", AppContextParams.Ci), "DureeAttenteL");
                    CreateCol(d);
                } else if (GridStrongType == "waitingpeoplepublic")
                {
                    GridDisplayData!.AutoGenerateColumns = false;
                    // Without a fieldlist attribute only the ticket number column is shown.
                    string fieldlist = "NumTicket";
                    if (WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "fieldlist"))
                    {
                        fieldlist = ScrollableElement_attributes["fieldlist"];
                    }

                    var d = new Dictionary<string, string>();
                    // The checks are substring matches run in a fixed order, so columns appear as
                    // Index, NumTicket, FullName, TaskCode whatever order the attribute lists them
                    // in; "NumTicket,Index" still gives Index first.
                    if (fieldlist.IndexOf("Index") >= 0)
                    {
                        d.Add("#", "Index");
                    }

                    if (fieldlist.IndexOf("NumTicket") >= 0)
                    {
                        d.Add(UsefullCommon.GetResourcesPublicCaller("NumTicket", AppContextParams.Ci), "NumTicket");
                    }

                    if (fieldlist.IndexOf("FullName") >= 0)
                    {
                        d.Add(UsefullCommon.GetResourcesPublicCaller("Nom", AppContextParams.Ci), "FullName");
                    }

                    if (fieldlist.IndexOf("TaskCode") >= 0)
                    {
                        // TaskCode in fieldlist binds to the Code_Guichet column, under the tasks
                        // header.
                        d.Add(UsefullCommon.GetResourcesGrid("lblTaches", AppContextParams.Ci), "Code_Guichet");
                    }
                    CreateCol(d);
                }
            }

            // Read even for typed grids; UsesServerSideEmbeddedQuery also checks this attribute
            // when choosing the catalog path.
            if(WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "selectcommand"))
            {
                SqlQuery = ScrollableElement_attributes["selectcommand"];
            }

            // True whenever selectcommandtype is present and not equal to "text" in any case; a
            // missing attribute gives false.
            IsStoredProc = ScrollableElement_attributes.ContainsKey("selectcommandtype") &&
                !ScrollableElement_attributes["selectcommandtype"].Equals("text", StringComparison.InvariantCultureIgnoreCase);

            if (WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "connectionstring"))
            {
                ConnectionString = ScrollableElement_attributes["connectionstring"];                
            }

            if (WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "providername"))
            {
                ProviderName = ScrollableElement_attributes["providername"];
            }

            if (WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "cacheduration"))
            {
                CacheDuration = ScrollableElement_attributes["cacheduration"];
            }

            // Depends on the canvas name, so the canvas must already be named when this runs.
            CacheKey = ScrollableElementCanvas.Name + "_" + AppContextParams.DeviceIdentity;
        }

        /// <summary>
        /// Styles the grid: header and body get their own fonts and colors, and hover and selection
        /// visuals are neutralized both through styles and by overriding theme resource keys.
        /// Initialize calls it after the first refresh has started.
        /// </summary>
        private void SetGridStyle()
        {
            GridDisplayData!.HeadersVisibility = DataGridHeadersVisibility.Column;
            GridDisplayData.GridLinesVisibility = DataGridGridLinesVisibility.None;
            var noThickness = new Thickness(0);
            GridDisplayData.Padding = noThickness;
            GridDisplayData.Margin = noThickness;
            GridDisplayData.BorderThickness = new Thickness(0);
            GridDisplayData.FontFamily = CssFontFamily;
            GridDisplayData.FontSize = CssFontsize;

            // Border setters are shared by the header and cell styles; each cell draws half the
            // border, so neighbours together draw about the configured size.
            var borderThickness = new Setter(TemplatedControl.BorderThicknessProperty, GetBorderThickness(BorderSize));
            var borderBrush = new Setter(TemplatedControl.BorderBrushProperty, new SolidColorBrush(BorderColor.ToMediaColor()));
            var padding = new Setter(TemplatedControl.PaddingProperty, new Thickness(0));
            var margin = new Setter(Layoutable.MarginProperty, new Thickness(0));
            var horizontalAlignment = new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch);
            var horizontalContentAlignment = new Setter(ContentControl.HorizontalContentAlignmentProperty, HorizontalAlignment.Center);
            var fontSize = new Setter(TemplatedControl.FontSizeProperty, HeaderTextFontsize);
            var fontFamily = new Setter(TemplatedControl.FontFamilyProperty, FontFamilyResolver.Resolve(HeaderTextFontName));

            if (CssBackColor.HasValue)
            {
                // Falls back to a transparent grid background when no CSS background is set.
                GridDisplayData.Background = CssBackColor.Value.ToSolidColorBrush();
            }
            else
            {
                GridDisplayData.Background = Brushes.Transparent;
            }

            var background = new Setter(TemplatedControl.BackgroundProperty, new SolidColorBrush(HeaderBackColor.ToMediaColor()));
            GridDisplayData.Foreground = CssFontColor.ToSolidColorBrush();
            var foreground = new Setter(TemplatedControl.ForegroundProperty, new SolidColorBrush(HeaderTextFontColor.ToMediaColor()));

            // En-têtes de colonnes
            var headerStyle = new Style(x => x.OfType<DataGridColumnHeader>());
            headerStyle.Setters.Add(horizontalAlignment);
            headerStyle.Setters.Add(horizontalContentAlignment);
            headerStyle.Setters.Add(fontSize);
            headerStyle.Setters.Add(fontFamily);
            headerStyle.Setters.Add(background);
            headerStyle.Setters.Add(foreground);
            headerStyle.Setters.Add(borderThickness);
            headerStyle.Setters.Add(borderBrush);
            headerStyle.Setters.Add(padding);
            headerStyle.Setters.Add(margin);
            GridDisplayData.Styles.Add(headerStyle);

            // Cellules
            foreground = new Setter(TemplatedControl.ForegroundProperty, new SolidColorBrush(ListTextFontColor.ToMediaColor()));
            fontFamily = new Setter(TemplatedControl.FontFamilyProperty, FontFamilyResolver.Resolve(ListTextFontName));
            fontSize = new Setter(TemplatedControl.FontSizeProperty, ListTextFontsize);
            var cellStyle = new Style(x => x.OfType<DataGridCell>());
            cellStyle.Setters.Add(horizontalAlignment);
            cellStyle.Setters.Add(horizontalContentAlignment);
            cellStyle.Setters.Add(fontSize);
            cellStyle.Setters.Add(fontFamily);
            cellStyle.Setters.Add(foreground);
            // Cells and rows are not hit-testable, so pointer input cannot select or highlight
            // them on a display screen.
            cellStyle.Setters.Add(new Setter(InputElement.IsHitTestVisibleProperty, false));
            cellStyle.Setters.Add(borderThickness);
            cellStyle.Setters.Add(borderBrush);
            cellStyle.Setters.Add(padding);
            cellStyle.Setters.Add(margin);
            GridDisplayData.Styles.Add(cellStyle);

            // Default row background; GridDisplayData_LoadingRow replaces it per row to alternate
            // colors.
            GridDisplayData.RowBackground = new SolidColorBrush(ListBackColor.ToMediaColor());

            // Aucun effet de survol ni de sélection
            var rowHoverStyle = new Style(x => x.OfType<DataGridRow>().Class(":pointerover"));
            rowHoverStyle.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, Brushes.Transparent));
            GridDisplayData.Styles.Add(rowHoverStyle);

            var rowSelectedStyle = new Style(x => x.OfType<DataGridRow>().Class(":selected"));
            rowSelectedStyle.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, Brushes.Transparent));
            GridDisplayData.Styles.Add(rowSelectedStyle);

            var cellHoverStyle = new Style(x => x.OfType<DataGridCell>().Class(":pointerover"));
            cellHoverStyle.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, Brushes.Transparent));
            GridDisplayData.Styles.Add(cellHoverStyle);

            var cellSelectedStyle = new Style(x => x.OfType<DataGridCell>().Class(":selected"));
            cellSelectedStyle.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, Brushes.Transparent));
            GridDisplayData.Styles.Add(cellSelectedStyle);

            // Header hover and pressed keep the header's own background instead of a theme
            // highlight.
            var headerHoverStyle = new Style(x => x.OfType<DataGridColumnHeader>().Class(":pointerover"));
            headerHoverStyle.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new SolidColorBrush(HeaderBackColor.ToMediaColor())));
            GridDisplayData.Styles.Add(headerHoverStyle);

            var headerPressedStyle = new Style(x => x.OfType<DataGridColumnHeader>().Class(":pressed"));
            headerPressedStyle.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new SolidColorBrush(HeaderBackColor.ToMediaColor())));
            GridDisplayData.Styles.Add(headerPressedStyle);

            var headerSeparatorStyle = new Style(x => x.OfType<DataGridColumnHeader>());
            headerSeparatorStyle.Setters.Add(new Setter(DataGridColumnHeader.AreSeparatorsVisibleProperty, false));
            headerSeparatorStyle.Setters.Add(new Setter(DataGridColumnHeader.SeparatorBrushProperty, Brushes.Transparent));
            GridDisplayData.Styles.Add(headerSeparatorStyle);

            var rowHitTestStyle = new Style(x => x.OfType<DataGridRow>());
            rowHitTestStyle.Setters.Add(new Setter(InputElement.IsHitTestVisibleProperty, false));
            GridDisplayData.Styles.Add(rowHitTestStyle);

            var cellsPresenterHoverStyle = new Style(x => x.OfType<DataGridCellsPresenter>().Class(":pointerover"));
            cellsPresenterHoverStyle.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, Brushes.Transparent));
            GridDisplayData.Styles.Add(cellsPresenterHoverStyle);

            // Overriding these resource keys on the grid hides theme brushes that the styles above
            // do not reach.
            object transparent = Brushes.Transparent;
            object headerBack = new SolidColorBrush(HeaderBackColor.ToMediaColor());
            foreach (string key in new[]
            {
                "DataGridRowHoveredBackgroundBrush",
                "DataGridRowHoveredBackground",
                "DataGridRowSelectedBackgroundBrush",
                "DataGridRowSelectedBackground",
                "DataGridRowSelectedUnfocusedBackgroundBrush",
                "DataGridRowSelectedUnfocusedBackground",
                "DataGridRowSelectedHoveredBackgroundBrush",
                "DataGridRowSelectedHoveredBackground",
                "DataGridRowSelectedHoveredUnfocusedBackgroundBrush",
                "DataGridRowSelectedHoveredUnfocusedBackground",
                "DataGridCellPointerOverBackgroundBrush",
                "DataGridCellPointerOverBackground",
                "DataGridCellSelectedBackgroundBrush",
                "DataGridCellSelectedBackground",
                "DataGridCellFocusVisualPrimaryBrush",
                "DataGridCellFocusVisualSecondaryBrush",
                "DataGridGridLinesBrush"
            })
            {
                GridDisplayData.Resources[key] = transparent;
            }
            // A zero sort-icon width keeps header text from losing room to the sort glyph.
            GridDisplayData.Resources["DataGridSortIconMinWidth"] = 0d;
            foreach (string key in new[]
            {
                "DataGridColumnHeaderHoveredBackgroundBrush",
                "DataGridColumnHeaderHoveredBackground",
                "DataGridColumnHeaderPressedBackgroundBrush",
                "DataGridColumnHeaderPressedBackground"
            })
            {
                GridDisplayData.Resources[key] = headerBack;
            }

            // The grid is display-only: no column resizing and no scroll bars; paging replaces
            // scrolling.
            GridDisplayData.CanUserResizeColumns = false;
            GridDisplayData.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
            GridDisplayData.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
        }

        /// <summary>
        /// Builds the StackPanel (title, grid Viewbox, page indicator, attribution) inside the
        /// canvas, starts the timer, prepares columns and query settings, runs the first refresh
        /// and applies styles. MajGrid is async void, so it returns at its first await and
        /// SetGridStyle runs while the first fetch is still pending.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            this.StPanelGrid = new StackPanel
            {
                Orientation = Orientation.Vertical,
                Name = TreeHelper.BuildElementName(Name, "StPanelGrid_")
            };

            // The title sits in its own Uniform, DownOnly Viewbox whose height is exactly the
            // MaxHeightTitlePart band.
            if (!string.IsNullOrEmpty(GridTitle))
            {
                var vbTitle = new Viewbox
                {
                    Stretch = Avalonia.Media.Stretch.Uniform,
                    StretchDirection = StretchDirection.DownOnly,
                    Width = ScrollableElementCanvas.Width,
                    Height = MaxHeightTitlePart,
                    Name = TreeHelper.BuildElementName(Name, "vboxGridTitle_")
                };

                this.LbTitle = new TextBlock
                {
                    TextAlignment = TextAlignment.Center,
                    Text = GridTitle,
                    TextWrapping = TextWrapping.NoWrap,
                    Foreground = new SolidColorBrush(GridTitleColor.ToMediaColor()),
                    FontFamily = FontFamilyResolver.Resolve(this.HeaderTextFontName),
                    FontSize = HeaderTextFontsize,
                    Name = TreeHelper.BuildElementName(Name, "lbGridTitle_")
                };
                vbTitle.Child = this.LbTitle;
                this.StPanelGrid.Children.Add(vbTitle);
            }

            // Columns are never generated automatically; they come from SetUpGridAndCommand or,
            // for user queries, from the first page read.
            GridDisplayData = new DataGrid
            {
                Width = ScrollableElementCanvas.Width,
                AutoGenerateColumns = false,
                Name = TreeHelper.BuildElementName(Name, "DataGrid_")
            };

            // Only grids with paging effects get an opacity transition; UpdateGrid sets Opacity to
            // 0 and back to 1, and this transition animates both changes.
            if (HasPagingEffects)
            {
                GridDisplayData.Transitions = new Avalonia.Animation.Transitions
                {
                    new Avalonia.Animation.DoubleTransition
                    {
                        Property = Avalonia.Visual.OpacityProperty,
                        Duration = TimeSpan.FromMilliseconds(PageFadeMs),
                        Easing = new Avalonia.Animation.Easings.SineEaseInOut()
                    }
                };
            }
            VboxGrid.Child = GridDisplayData;
            this.StPanelGrid.Children.Add(VboxGrid);

            // Hidden until UpdatePageDots finds more than one page.
            this._pageDots = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                IsVisible = false,
                Name = TreeHelper.BuildElementName(Name, "pageDots_")
            };
            this.StPanelGrid.Children.Add(_pageDots);

            // Hidden until a source supplies a credit; its font size follows HauteurCredit.
            this._lbAttribution = new TextBlock
            {
                TextAlignment = TextAlignment.Center,
                TextWrapping = TextWrapping.Wrap,
                Text = string.Empty,
                IsVisible = false,
                Width = ScrollableElementCanvas.Width,
                Foreground = new SolidColorBrush(ListTextFontColor.ToMediaColor()),
                FontFamily = FontFamilyResolver.Resolve(HeaderTextFontName),
                FontSize = HauteurCredit(),
                Opacity = 0.75,
                Name = TreeHelper.BuildElementName(Name, "lbGridAttribution_")
            };
            this.StPanelGrid.Children.Add(_lbAttribution);

            ScrollableElementCanvas.Children.Add(StPanelGrid);

            // DispatcherTimer ticks on the UI thread, so MajGrid and UpdateGrid start there.
            GridTimer = new DispatcherTimer(DispatcherPriority.Normal)
            { 
                Interval = TimeSpan.FromMilliseconds(TimerVal) 
            };
            GridTimer.Tick += MajGrid;
            GridTimer.Start();

            // Runs after the timer starts but before the first refresh; the first tick only comes
            // after the interval, so query fields and fixed columns are set before any read.
            SetUpGridAndCommand();
            
            // Subscribed before the first binding so the first rows get alternating colors and
            // entrance checks.
            GridDisplayData.LoadingRow += GridDisplayData_LoadingRow;

            MajGrid(null, null);
            SetGridStyle();
        }

        // Un DataGrid virtualise ses rangées : chaque rangée matérialisée reçoit ici
        // sa couleur de fond, alternée selon sa position.
        private void GridDisplayData_LoadingRow(object? sender, Avalonia.Controls.DataGridRowEventArgs e)
        {
            int index = e.Row.Index;
            e.Row.Background = (index % 2 == 0)
                ? new SolidColorBrush(ListBackColor.ToMediaColor())
                : new SolidColorBrush(ListBackColor_alt.ToMediaColor());

            if (_rowsToAnimate.Remove(index))
            {
                PlayerErrorHelper.WriteLogInfo($"BelvarioGrid {Name} : entrée animée, ligne {index}");
                PlayRowEntrance(e.Row);
            }
        }

        // Colonnes générées depuis le DataTable reçu, sans colonnes prédéclarées.
        private void BuildColumnsFromDataTable(DataTable table)
        {
            if (table == null || table.Columns.Count == 0)
            {
                return;
            }
            var columns = table.Columns.Cast<DataColumn>()
                .Where(c => !IsUserQuery || !string.Equals(
                    c.ColumnName, "DynamicQuery_Id",
                    StringComparison.OrdinalIgnoreCase))
                .ToList();
            if (columns.Count == 0)
            {
                return;
            }
            double colWidth = Width / columns.Count;
            foreach (var col in columns)
            {
                var binding = new KeyValuePair<string, string>(col.ColumnName, col.ColumnName);
                GridDisplayData!.Columns.Add(GetGridTemplate_Column(binding, colWidth));
            }
        }

        // Relecture déclenchée par un message de file d'attente : n'importe quel
        // tirage peut changer le rang, mais un appel (RECALL) ou un arrêt (statut 14/15/16)
        // ne touche qu'un ticket déjà listé.
        internal static bool WaitingListMayChange(string? title, long ticketId, int knownStatus,
            ISet<long>? listedTickets)
        {
            if (listedTickets == null || ticketId <= 0 || listedTickets.Contains(ticketId))
            {
                return true;
            }
            if (title == "RECALL")
            {
                return false;
            }
            if (title == "STATUSCHANGE"
                && knownStatus is 14 or 15 or 16)
            {
                return false;
            }
            return true;
        }

        // Contenu identique ligne à ligne sur les colonnes données.
        internal static bool SameRows(DataTable? a, DataTable? b, IEnumerable<string> columns)
        {
            if (a == null || b == null || columns == null || a.Rows.Count != b.Rows.Count)
            {
                return false;
            }

            // Une colonne absente des deux côtés ne compte pas comme un changement.
            foreach (string column in columns.Distinct())
            {
                bool presentA = a.Columns.Contains(column);
                bool presentB = b.Columns.Contains(column);
                if (presentA != presentB)
                {
                    return false;
                }
                if (!presentA)
                {
                    continue;
                }

                for (int row = 0; row < a.Rows.Count; row++)
                {
                    if (!Equals(a.Rows[row][column], b.Rows[row][column]))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        // Colonnes que la file d'attente affiche : une identité (IDInscription) plus
        // les colonnes indentées.
        private IEnumerable<string> WaitingListVisibleColumns() =>
            new[] { "IDInscription" }.Concat(_columnIndents.Select(c => c.Column));

        // Relecture de la file d'attente sur message. Une relecture sans changement
        // visible conserve la page courante ; sinon l'affichage repart en page 1.
        public async Task RefreshListWaitingPeople(DevicesMessage message)
        {
            // Toute modification de l'arbre visuel se fait sur le thread UI.
            if (!Dispatcher.UIThread.CheckAccess())
            {
                await Dispatcher.UIThread.InvokeAsync(() => RefreshListWaitingPeople(message));
                return;
            }
            if (GridDisplayData == null || GridTimer == null)
            {
                return;
            }

            // A null message or sender gives ticket 0 and status −1, which always leads to a
            // reread.
            long ticketId = message?.MessageExpediteur?.TicketID ?? 0;
            int knownStatus = message?.MessageExpediteur?.KnownStatus ?? -1;
            if (!WaitingListMayChange(message?.MessageTitle, ticketId, knownStatus, _knownTickets))
            {
                PlayerErrorHelper.WriteLogInfo(
                    $"[SR-MSG] liste d'attente {Name} non relue : {message?.MessageTitle} ticket {ticketId} statut {knownStatus}, ticket hors de la liste");
                return;
            }

            // Stopping the timer keeps a tick from turning the page while the fresh table is
            // fetched and compared.
            GridTimer.Stop();
            var previous = _GetGridData;
            // Clearing the cache makes GetGridData fetch instead of returning the table it holds.
            _GetGridData = null;
            var data = await GetGridData();
            if (GridDisplayData == null || GridTimer == null)
            {
                return;
            }

            // When the fetch returned null, this falls through to a reset: _GetGridData is still
            // null, so UpdateGrid fetches once more, and if that also fails it shows the last
            // table read.
            if (previous != null && data != null && SameRows(previous, data, WaitingListVisibleColumns()))
            {
                // Aucun changement visible : la page courante est conservée.
                _GetGridData = previous;
                GridTimer.Start();
                PlayerErrorHelper.WriteLogInfo($"[SR-MSG] liste d'attente {Name} relue, identique : page courante conservée");
                return;
            }

            // A visible change restarts at the first page; the new table is already cached, so
            // UpdateGrid does not fetch again.
            start = 0;
            GridTimer.Start();
            await UpdateGrid();
        }

        // Taille de police du crédit de source.
        private double HauteurCredit() => Math.Max(10, ListTextFontsize * 0.6);

        /// <summary>
        /// Called on every UpdateGrid: updates the credit text and visibility, and the first time a
        /// credit appears takes 1.4 × its font size from the grid height (18 gives 25.2). Hiding
        /// the credit later does not give that height back, and nothing is taken if VboxGrid is not
        /// taller.
        /// </summary>
        private void AppliquerCredit()
        {
            if (_lbAttribution == null)
            {
                return;
            }

            bool credits = !string.IsNullOrWhiteSpace(SourceAttribution);
            _lbAttribution.Text = credits ? SourceAttribution : string.Empty;
            _lbAttribution.IsVisible = credits;

            if (!credits || _creditApplique)
            {
                return;
            }

            // Crédit affiché : retirer sa hauteur du corps.
            _creditApplique = true;
            double height = HauteurCredit() * 1.4;
            if (VboxGrid != null && VboxGrid.Height > height)
            {
                VboxGrid.Height -= height;
            }
        }

        /// <summary>
        /// Caller grids have no fade, no page indicator and no tracking of _shownPageIndex.
        /// </summary>
        private bool HasPagingEffects => GridStrongType != "caller" && GridStrongType != "caller_file_unique";
        /// <summary>
        /// The waiting list keeps its table across pages, tracks arrivals, measures indents and
        /// shows an empty message.
        /// </summary>
        private bool IsWaitingList => GridStrongType == "waitingpeoplepublic";

        /// <summary>
        /// Collects the non-null IDInscription values of the table. On the first call it only
        /// records them; later, ids not seen before are queued for animation, and the intersection
        /// drops queued ids whose tickets left. With known {1, 2, 3} and current {2, 3, 4}, ticket
        /// 4 is queued and a pending 1 is discarded.
        /// </summary>
        private void TrackNewTickets(DataTable table)
        {
            if (table == null || !table.Columns.Contains("IDInscription"))
            {
                return;
            }
            var current = new HashSet<long>();
            foreach (DataRow row in table.Rows)
            {
                if (row["IDInscription"] != DBNull.Value)
                {
                    current.Add(Convert.ToInt64(row["IDInscription"]));
                }
            }
            if (_knownTickets != null)
            {
                foreach (long id in current)
                {
                    if (!_knownTickets.Contains(id))
                    {
                        _ticketsToAnimate.Add(id);
                    }
                }
            }
            // Tickets sortis de la liste : purge à chaque relecture.
            _ticketsToAnimate.IntersectWith(current);
            _knownTickets = current;
        }

        // Indent des colonnes centrées : mesure du contenu, recalculé seulement quand
        // une nouvelle table est montée.
        private void UpdateColumnIndents(DataTable table)
        {
            // Skipped when there are no indented columns or when this exact table object was
            // already measured.
            if (_columnIndents.Count == 0 || table == null || ReferenceEquals(table, _indentsSource))
            {
                return;
            }
            _indentsSource = table;

            // Measured with the list font's typeface and the configured font size, at normal
            // weight.
            var typeface = new Typeface(FontFamilyResolver.Resolve(ListTextFontName));
            foreach (var column in _columnIndents)
            {
                double contentWidth = 0;
                if (table.Columns.Contains(column.Column))
                {
                    // Each distinct text is measured only once per column; many repeated ticket
                    // codes cost a single layout.
                    var measured = new HashSet<string>();
                    foreach (DataRow row in table.Rows)
                    {
                        object value = row[column.Column];
                        if (value != null && value != DBNull.Value)
                        {
                            string text = Convert.ToString(value, CultureInfo.CurrentCulture);
                            if (!string.IsNullOrEmpty(text) && measured.Add(text))
                            {
                                // The TextLayout is disposed right after reading its width.
                                using var layout = new TextLayout(text, typeface,
                                    ListTextFontsize,
                                    Brushes.Black);
                                contentWidth = Math.Max(contentWidth, layout.Width);
                            }
                        }
                    }
                }
                // Half the free space, rounded down: cell 188 with widest text 100 gives Floor(44)
                // = 44. A wider content, an empty column or a missing column gives 0.
                column.Indent = contentWidth > 0 && contentWidth < column.CellWidth
                    ? Math.Floor((column.CellWidth - contentWidth) / 2)
                    : 0;
            }
        }

        // Avant la réassignation d'ItemsSource : consomme, sur la page qui va s'afficher,
        // les tickets d'arrivée dont la ligne y est visible.
        private void MarkRowsToAnimate(DataTable page)
        {
            _rowsToAnimate.Clear();
            if (_ticketsToAnimate.Count == 0 || page == null || !page.Columns.Contains("IDInscription"))
            {
                return;
            }
            for (int i = 0; i < page.Rows.Count; i++)
            {
                object value = page.Rows[i]["IDInscription"];
                if (value != DBNull.Value && _ticketsToAnimate.Remove(Convert.ToInt64(value)))
                {
                    _rowsToAnimate.Add(i);
                }
            }
        }

        // Glissement horizontal 0.8 × taille de police + fondu d'entrée. Les échecs sont
        // journalisés, jamais silencieux.
        private void PlayRowEntrance(DataGridRow row)
        {
            double offset = Math.Max(12, ListTextFontsize * 0.8);
            if (!(row.RenderTransform is TranslateTransform))
            {
                row.RenderTransform = new TranslateTransform();
            }

            var animation = new Animation
            {
                Duration = TimeSpan.FromMilliseconds(RowEntranceMs),
                Easing = new CubicEaseOut()
            };

            // This local named start hides the field start within this method only.
            var start = new KeyFrame { Cue = new Cue(0.0) };
            start.Setters.Add(new Setter(Visual.OpacityProperty, 0.0));
            start.Setters.Add(new Setter(TranslateTransform.XProperty, offset));
            animation.Children.Add(start);

            var end = new KeyFrame { Cue = new Cue(1.0) };
            end.Setters.Add(new Setter(Visual.OpacityProperty, 1.0));
            end.Setters.Add(new Setter(TranslateTransform.XProperty, 0.0));
            animation.Children.Add(end);

            // The continuation runs only when the animation task faults and logs its base
            // exception.
            animation.RunAsync(row).ContinueWith(
                t => PlayerErrorHelper.SendError("BelvarioGrid.PlayRowEntrance failed", t.Exception?.GetBaseException()),
                TaskContinuationOptions.OnlyOnFaulted);
        }

        // Message "file vide" : masqué dès qu'une ligne existe.
        private void UpdateEmptyMessage(bool empty)
        {
            if (!empty)
            {
                if (_emptyMessage != null)
                {
                    _emptyMessage.IsVisible = false;
                }
                return;
            }

            // Created once and reused; its colors and font come from the list settings at creation
            // time.
            if (_emptyMessage == null)
            {
                _emptyMessage = new Border
                {
                    IsHitTestVisible = false,
                    Background = Brushes.Transparent,
                    Child = new TextBlock
                    {
                        TextAlignment = TextAlignment.Center,
                        TextWrapping = TextWrapping.Wrap,
                        VerticalAlignment = VerticalAlignment.Center,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        Foreground = new SolidColorBrush(ListTextFontColor.ToMediaColor()),
                        FontFamily = FontFamilyResolver.Resolve(ListTextFontName),
                        FontSize = ListTextFontsize * 0.8,
                        Opacity = 0.6,
                        Margin = new Thickness(ListTextFontsize * 0.5, 0)
                    },
                    Name = TreeHelper.BuildElementName(Name, "emptyMessage_",
                        "")
                };
                ScrollableElementCanvas.Children.Add(_emptyMessage);
            }
            var text = (TextBlock)_emptyMessage.Child!;
            text.Text = UsefullCommon.GetResourcesPublicCaller("NoWaitingTicket", AppContextParams.Ci);
            Canvas.SetLeft(_emptyMessage, 0);
            Canvas.SetTop(_emptyMessage, MaxHeightTitlePart);
            _emptyMessage.Width = ScrollableElementCanvas.Width;
            _emptyMessage.Height = VboxGrid.Height;
            _emptyMessage.IsVisible = true;
        }

        /// <summary>
        /// Sizes scale with the list font: 30 gives dot 6.6, step 12.54 and indicator font 12.6.
        /// One page or paging="false" hides the row. The first time it is needed, its height (here
        /// max(15.84, 17.01) = 17.01) is taken from VboxGrid once, and is not given back when the
        /// row is later hidden.
        /// </summary>
        private void UpdatePageDots(int pageCount, int pageIndex)
        {
            if (_pageDots == null)
            {
                return;
            }
            double dotSize = Math.Max(6, ListTextFontsize * 0.22);
            double dotStep = dotSize * 1.9;
            double indicatorFontSize = Math.Max(10, ListTextFontsize * 0.42);

            if (pageCount <= 1 || !PagingVisible)
            {
                _pageDots.IsVisible = false;
                return;
            }

            if (!_pageDotsReserved)
            {
                _pageDotsReserved = true;
                double rowHeight = Math.Max(dotSize * 2.4, indicatorFontSize * 1.35);
                _pageDots.Height = rowHeight;
                if (VboxGrid != null && VboxGrid.Height > rowHeight)
                {
                    VboxGrid.Height -= rowHeight;
                }
            }

            // The counter is chosen when configured, when Auto has more than AutoMaxPageDots
            // pages, or when pageCount × dotStep exceeds the canvas width.
            if (UsePageCounter(pageCount, PagingIndicatorType, ScrollableElementCanvas.Width, dotStep))
            {
                TextBlock counter;
                // An existing single TextBlock is reused, so switching pages only changes its
                // text.
                if (_pageDots.Children.Count == 1 && _pageDots.Children[0] is TextBlock existing)
                {
                    counter = existing;
                }
                else
                {
                    _pageDots.Children.Clear();
                    counter = new TextBlock
                    {
                        Foreground = new SolidColorBrush(ListTextFontColor.ToMediaColor()),
                        FontFamily = FontFamilyResolver.Resolve(ListTextFontName),
                        FontSize = indicatorFontSize,
                        Opacity = 0.7,
                        VerticalAlignment = VerticalAlignment.Center
                    };
                    _pageDots.Children.Add(counter);
                }
                counter.Text = PageCounterText(pageIndex, pageCount);
                _pageDots.IsVisible = true;
                return;
            }

            // Dots are rebuilt only when the page count changed or the row currently holds the
            // counter; otherwise only their opacity changes.
            if (_pageDots.Children.Count != pageCount || _pageDots.Children[0] is not Avalonia.Controls.Shapes.Ellipse)
            {
                _pageDots.Children.Clear();
                var colorBrush = new SolidColorBrush(ListTextFontColor.ToMediaColor());
                for (int i = 0; i < pageCount; i++)
                {
                    _pageDots.Children.Add(new Avalonia.Controls.Shapes.Ellipse
                    {
                        Width = dotSize,
                        Height = dotSize,
                        Fill = colorBrush,
                        Margin = new Thickness((dotStep - dotSize) / 2, 0),
                        VerticalAlignment = VerticalAlignment.Center
                    });
                }
            }
            for (int i = 0; i < _pageDots.Children.Count; i++)
            {
                // The current page's dot stands out at 0.9 opacity against 0.28 for the others.
                _pageDots.Children[i].Opacity = (i == pageIndex) ? 0.9 : 0.28;
            }
            _pageDots.IsVisible = true;
        }

        /// <summary>
        /// Shows one page per call: gets the source table (cached or fresh, with fallback to the
        /// last one), raises DataInSourceChanged, fades out on a page change, binds a copy of the
        /// rows from start, raises GridChanged, updates the indicator and advances start. MajGrid
        /// and RefreshListWaitingPeople call it.
        /// </summary>
        public async Task UpdateGrid()
        {
            DataTable? DataFromSource = await GetGridData();
            // Runs before the cancellation check so the credit follows the latest source even when
            // nothing is rebound.
            AppliquerCredit();
            if (GridDisplayData == null || WPFCommon.ApplicationCancelTokenSource.IsCancellationRequested)
                return;

            // True whenever GetGridData returned a table, including the cached waiting-list table
            // reused across pages; re-tracking that same table queues no new ids and its indents
            // are skipped by reference.
            var fromServer = DataFromSource != null;
            if (fromServer) _lastSourceData = DataFromSource;
            // When the fetch returned null, the last table read from the source is reused, so a
            // failed read keeps the last data on screen instead of blanking it.
            DataFromSource ??= _lastSourceData ?? (GridDisplayData.ItemsSource is DataView view ? view.Table : null);
            // Nothing ever loaded: the call returns without moving start.
            if (DataFromSource is null) return;

            // Raised with the full table, not just the page.
            OnDataInSourceChange(this, new GridChangeEventArgs(DataFromSource));
            totalItems = DataFromSource.Rows.Count;

            // Arrivées : tickets inconnus du tableau précédent, relus depuis le serveur.
            if (IsWaitingList && fromServer)
            {
                TrackNewTickets(DataFromSource);
                UpdateEmptyMessage(totalItems == 0);
                UpdateColumnIndents(DataFromSource);
            }

            DateTime nowLocal = DateTime.Now;
            // The tooltip holds the local time of this refresh, formatted in the current UI
            // culture.
            GridDisplayData.SetValue(Avalonia.Controls.ToolTip.TipProperty, $"{UsefullCommon.GetResourcesGrid("LastMAJ", Thread.CurrentThread.CurrentUICulture) + nowLocal.ToShortDateString()} {nowLocal.ToLongTimeString()}");

            // Ceiling division with a page size of at least 1: 23 rows at 10 per page gives (23 +
            // 9) / 10 = 3 pages; start 20 gives page index 2.
            int pageCount = (totalItems + Math.Max(1, Pagesize) - 1) / Math.Max(1, Pagesize);
            int pageIndex = start / Math.Max(1, Pagesize);

            // A fade needs paging effects, more than one page, a page already shown, and a
            // different index; the first display and a one-page cycle never fade.
            bool pageTurn = HasPagingEffects && pageCount > 1
                            && _shownPageIndex >= 0 && pageIndex != _shownPageIndex;

            if (pageTurn)
            {
                // Opacity 0 starts the transition set in Initialize; the delay lets it finish
                // before the rows are swapped.
                GridDisplayData.Opacity = 0;
                await Task.Delay(PageFadeMs);
                if (GridDisplayData == null || WPFCommon.ApplicationCancelTokenSource.IsCancellationRequested)
                    return;
            }

            try
            {
                // Lazy query: Count() walks it once and CopyToDataTable walks it again. The check
                // matters because CopyToDataTable throws on an empty sequence. The copy is a
                // separate table, so removing columns from it does not touch the source.
                var enumerableRows = DataFromSource.AsEnumerable().Skip(start).Take(Pagesize);

                if (enumerableRows.Count() > 0)
                {
                    var dataTable = enumerableRows.CopyToDataTable();

                    // The DynamicQuery_Id column is removed from the page copy for user queries,
                    // matching its absence from the generated columns.
                    if (dataTable.Columns["DynamicQuery_Id"] != null && IsUserQuery)
                    {
                        dataTable.Columns.Remove(dataTable.Columns["DynamicQuery_Id"]);
                    }

                    // User query columns are built once, from the first non-empty page; later
                    // schema changes do not rebuild them.
                    if (IsUserQuery && GridDisplayData.Columns.Count == 0)
                    {
                        BuildColumnsFromDataTable(dataTable);
                    }

                    // Must run before ItemsSource is set, because binding the new view raises
                    // LoadingRow, which looks up _rowsToAnimate.
                    MarkRowsToAnimate(dataTable);
                    GridDisplayData.ItemsSource = dataTable.DefaultView;
                    OnGridChange(this, new GridChangeEventArgs(dataTable.DefaultView));
                }
                else
                {
                    // A page with no rows unbinds the grid; with start reset to 0 this happens
                    // only when the source itself is empty.
                    GridDisplayData.ItemsSource = null;
                    OnGridChange(this, new GridChangeEventArgs(null));
                }
            }
            finally
            {
                // Restores opacity even when binding throws, so the grid does not stay invisible.
                if (pageTurn && GridDisplayData != null)
                    GridDisplayData.Opacity = 1;
            }

            // The shown page index is recorded only for grids with paging effects, which keeps
            // caller grids from ever fading.
            if (HasPagingEffects)
            {
                UpdatePageDots(pageCount, pageIndex);
                _shownPageIndex = pageIndex;
            }

            // 23 rows at 10 per page: start goes 0, 10, 20, then 30 ≥ 23 wraps to 0.
            start += Pagesize;
            if (start >= totalItems)
            {
                start = 0;
                // Fin du cycle : la page 1 suivante relit la source, sauf pour la file
                // d'attente, relue sur message.
                if (GridStrongType != "waitingpeoplepublic")
                {
                    // Other grids fetch again when the cycle restarts; the waiting list keeps its
                    // cache and is re-read on messages.
                    _GetGridData = null;
                }
            }

            // Typed non-waiting grids drop the cache after every page, so each tick queries the
            // server again. The cache is null only on failure, when the fallback above keeps the
            // last table read.
            if (!IsUserQuery && _GetGridData != null
                && GridStrongType != "waitingpeoplepublic")
            {
                _GetGridData = null;
            }
        }

        /// <summary>
        /// −1 means no page shown yet, so the first display does not fade.
        /// </summary>
        private int _shownPageIndex = -1;
        /// <summary>
        /// Last non-null table from GetGridData, shown again when a later fetch fails or returns
        /// nothing.
        /// </summary>
        private DataTable? _lastSourceData;

        // >0 : un cycle de rafraîchissement est en cours (un MajGrid peut durer plusieurs
        // ticks du DispatcherTimer) ; un seul cycle à la fois.
        private int _refreshInFlight;

        /// <summary>
        /// Timer tick handler and first-load entry. CompareExchange sets the flag to 1 only if it
        /// was 0, so a tick arriving during a long fetch is dropped, not queued. The flag is reset
        /// in finally even when UpdateGrid throws.
        /// </summary>
        public async void MajGrid(object sender, EventArgs args)
        {
            if (Interlocked.CompareExchange(ref _refreshInFlight, 1, 0) != 0)
            {
                return;
            }
            try
            {
                await UpdateGrid();
            }
            finally
            {
                Interlocked.Exchange(ref _refreshInFlight, 0);
            }
        }

        /// <summary>
        /// GridTimer exists only between Initialize and OnKill.
        /// </summary>
        public void StopTimerGrid()
        {
            GridTimer!.Stop();
        }

        // Libère le timer et les éléments visuels à la fermeture.
        protected override void OnKill()
        {
            if (_gridTimer != null)
            {
                _gridTimer.Stop();
                _gridTimer.Tick -= MajGrid;
                _gridTimer = null;
            }
            _lbTitle = null;
            if (_gridDisplayData != null)
            {
                _gridDisplayData.LoadingRow -= GridDisplayData_LoadingRow;
            }
            _gridDisplayData = null;
            if (_stPanelGrid != null)
            {
                TextLayoutReleaseHelper.ClearChildrenReleasingText(_stPanelGrid);
            }
            _stPanelGrid = null;
            _pageDots = null;
            _emptyMessage = null;
            _ticketsToAnimate.Clear();
            _rowsToAnimate.Clear();
            _columnIndents.Clear();
            _indentsSource = null;
            _knownTickets = null;
            _lastSourceData = null;
        }

        /// <summary>
        /// Cell content width: (w − bs) × 0.95, for example (200 − 2) × 0.95 = 188.1.
        /// </summary>
        public static double ColContentWidth(double w, double bs)
        {
            return (w - bs) * 0.95;
        }

        /// <summary>
        /// Half the border size, rounded up, on every side: 3 gives 2, 1 gives 1, 0 gives 0.
        /// </summary>
        public static Thickness GetBorderThickness(double bs)
        {
            return new Thickness(Math.Ceiling(bs / 2));
        }

        // Indent des colonnes centrées dont le contenu mesuré est plus étroit que
        // la cellule allouée : il remet le texte au centre de la cellule optique.
        private sealed class ColumnIndent(string column, double cellWidth, bool alignRight)
        {
            public string Column { get; } = column;
            public double CellWidth { get; } = cellWidth;
            public bool AlignRight { get; } = alignRight;
            /// <summary>
            /// Written by UpdateColumnIndents for each new table and read by ColumnIndentConverter
            /// when a cell's padding binding is evaluated.
            /// </summary>
            public double Indent { get; set; }
        }

        /// <summary>
        /// Ignores the bound row and returns the column's current indent as left padding, or as
        /// right padding for right-aligned columns. The padding binding is OneWay, so ConvertBack
        /// is never used.
        /// </summary>
        private sealed class ColumnIndentConverter(ColumnIndent indent) : IValueConverter
        {
            private readonly ColumnIndent _indent = indent;

            public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture) =>
                _indent.AlignRight
                    ? new Thickness(0, 0, _indent.Indent, 0)
                    : new Thickness(_indent.Indent, 0, 0, 0);

            public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) =>
                throw new NotSupportedException();
        }
    }
}
