using Avalonia;
using Avalonia.Animation;
using Avalonia.Animation.Easings;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Styling;
using Avalonia.Threading;
using LorsaRo.DTO.APIQuery;
using LorsaRo.DTO.DevicesCommunication;
using LorsaRo.Models.QueryResults;
using LorsaRo.Structs;
using LorveRia;
using SyleTia.Classes;
using SyleTia.Classes.DownloadManagement;
using SyleTia.Classes.Helper;
using SyleTia.Classes.Logic;
using SyleTia.Classes.Media;
using SyleTia.Classes.Platform.Overlay;
using SyleTia.Controls.UI;
using SyleTia.Converters;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace SyleTia.Controls
{
    /// <summary>
    /// Widget « publiccaller » : tableau public des tickets appelés. Il porte un
    /// <see cref="BelvarioGrid"/> de type appel (<c>caller</c> : file virtuelle, ou
    /// <c>caller_file_unique</c> : un guichet par ligne), et sous le tableau, si le modèle le
    /// demande, les compteurs de la file (personnes en attente, attente estimée).
    /// <para>Chaque relecture du tableau (minuteur du tableau ou message temps réel, voir
    /// <see cref="RefreshCaller"/>) est comparée à la précédente : un ticket nouvellement appelé
    /// — ou rappelé — est annoncé, en pastille par-dessus l'écran (<see cref="CallPopupCard"/>,
    /// mode <see cref="CallerCallingMode.PopUp"/>, défaut) ou par un clignotement du tableau
    /// (<see cref="CallerCallingMode.Blink"/>), et à voix haute si <c>tickettellermode</c> vaut
    /// <c>Always</c> (les autres médias sont alors coupés le temps de l'annonce).</para>
    /// </summary>
    public class BelvarioCaller : BelvarioScrollableElement
    {
        /// <summary>Part de la hauteur du widget laissée aux compteurs de file.</summary>
        private const double CountersHeightRatio = 0.12;
        /// <summary>
        /// Used when popupduration is missing, not a number in invariant culture, zero or negative.
        /// </summary>
        private const double DefaultPopupSeconds = 8;
        /// <summary>
        /// The card takes 60 % × 50 % of the original screen size, e.g. 1920 × 1080 → 1152 × 540.
        /// </summary>
        private const double PopupWidthRatio = 0.6;
        private const double PopupHeightRatio = 0.5;
        private static readonly TimeSpan BlinkHalfPeriod = TimeSpan.FromMilliseconds(400);
        /// <summary>
        /// Alternating playback with an even count: 6 × 400 ms = 2.4 s, three dim/restore cycles,
        /// the last iteration running back to opacity 1.
        /// </summary>
        private const ulong BlinkIterations = 6;

        private BelvarioGrid _grid;
        private TextBlock _counters;
        private TextBlock _emptyMessage;
        private Grid _popupLayer;
        private CallPopupCard _popupCard;
        private AutoAdjustFontSizeTextBlock _popupSentence;
        private IDisposable _popupClose;
        private IReadOnlyList<CalledTicketDisplay> _shownCalls = Array.Empty<CalledTicketDisplay>();
        private CancellationTokenSource _blinkCts;
        private AudioAnnouncer _announcer;
        /// <summary>Ticket → date de son dernier appel, d'après la relecture précédente ; null avant la première.</summary>
        private Dictionary<long, DateTime?> _knownCalls;
        /// <summary>Tickets annoncés par la dernière relecture (un RECALL déjà vu n'est pas annoncé deux fois).</summary>
        private readonly HashSet<long> _lastAnnounced = new HashSet<long>();
        private DataTable _lastTable;

        public BelvarioCaller(Dictionary<string, string> canvas_style, Dictionary<string, string> attributes, string id)
            : base(canvas_style, attributes, id)
        {
            Loaded += BelvarioCaller_Loaded;
        }

        /// <summary>Tableau des tickets appelés.</summary>
        public BelvarioGrid BelvarioGrid => _grid;

        #region Attributes

        /// <summary>
        /// Any value other than caller_file_unique (trimmed, any case), or no value, gives the
        /// virtual queue.
        /// </summary>
        private string Mode =>
            WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "gridstrongtype")
            && ScrollableElement_attributes["gridstrongtype"].Trim().Equals(GridStrongType.CallerFileUnique, StringComparison.OrdinalIgnoreCase)
                ? GridStrongType.CallerFileUnique
                : GridStrongType.CallerFileVirtuelle;

        /// <summary>
        /// Lower-cased here; only the Blink value changes behaviour in Announce, so anything else
        /// shows the popup.
        /// </summary>
        private string CallingMode =>
            WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "callingmode")
                ? ScrollableElement_attributes["callingmode"].Trim().ToLowerInvariant()
                : CallerCallingMode.PopUp;

        /// <summary>
        /// Counters are shown unless the attribute is exactly "false" in any case; "no" or "0"
        /// still show them.
        /// </summary>
        private bool ShowCounters =>
            !WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "showcounters")
            || !ScrollableElement_attributes["showcounters"].Trim().Equals("false", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Calls are spoken only for "Always"; any other value, or none, keeps them silent.
        /// </summary>
        private bool SpeaksCalls =>
            WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "tickettellermode")
            && ScrollableElement_attributes["tickettellermode"].Trim().Equals("Always", StringComparison.OrdinalIgnoreCase);

        private TimeSpan PopupDuration =>
            WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "popupduration")
            && double.TryParse(ScrollableElement_attributes["popupduration"], NumberStyles.Float, CultureInfo.InvariantCulture, out double seconds)
            && seconds > 0
                ? TimeSpan.FromSeconds(seconds)
                : TimeSpan.FromSeconds(DefaultPopupSeconds);

        private string FieldList
        {
            get
            {
                if (WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "fieldlist"))
                    return ScrollableElement_attributes["fieldlist"];
                // The default field list depends on the mode; an explicit fieldlist replaces it
                // entirely.
                return Mode == GridStrongType.CallerFileUnique ? "NumTicket,Guichet,Etat" : "NumTicket,Guichet";
            }
        }

        private string FontName =>
            WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_canvas_style, "font-family") ? ScrollableElement_canvas_style["font-family"]
            : WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "textfontname") ? ScrollableElement_attributes["textfontname"]
            : string.Empty;

        private static string Trad(string key)
        {
            CustomPlayerTrad.TryGetTrad(key, out string text);
            // Without a translation, the key itself is displayed.
            return string.IsNullOrWhiteSpace(text) ? key : text;
        }

        #endregion

        #region Build

        protected override void Initialize()
        {
            base.Initialize();

            double width = ScrollableElementCanvas.Width;
            double height = ScrollableElementCanvas.Height;
            // 12 % of the widget height, rounded, e.g. 500 → 60 px of counters and 440 px of grid;
            // 0 when counters are hidden or the height is not positive.
            double countersHeight = ShowCounters && height > 0 ? Math.Round(height * CountersHeightRatio) : 0;
            double gridHeight = height - countersHeight;

            // The grid id is built the same way in GridAttributes so both agree.
            _grid = new BelvarioGrid(GridStyle(width, gridHeight), GridAttributes(), Id + WPFCommon.gridCallerName);
            AddColumns(width);
            _grid.DataInSourceChanged += Grid_DataInSourceChanged;
            ScrollableElementCanvas.Children.Add(_grid.ScrollableElement_MBBorder);

            _emptyMessage = new TextBlock
            {
                Width = width,
                TextAlignment = TextAlignment.Center,
                TextWrapping = TextWrapping.Wrap,
                Foreground = new SolidColorBrush(CssFontColor),
                FontFamily = CssFontFamily,
                FontSize = CssFontsize,
                IsVisible = false,
                IsHitTestVisible = false,
                Name = TreeHelper.BuildElementName(Name, "_callerEmpty"),
            };
            // Placed about one font size above the middle of the grid, e.g. 440 / 2 − 20 = 200;
            // clamped at 0 for short grids.
            Canvas.SetTop(_emptyMessage, Math.Max(0, gridHeight / 2 - CssFontsize));
            ScrollableElementCanvas.Children.Add(_emptyMessage);

            if (countersHeight > 0)
            {
                _counters = new TextBlock
                {
                    Width = width,
                    Height = countersHeight,
                    TextAlignment = TextAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center,
                    TextTrimming = TextTrimming.CharacterEllipsis,
                    Foreground = new SolidColorBrush(CssFontColor),
                    FontFamily = CssFontFamily,
                    FontSize = Math.Max(8, countersHeight * 0.55),
                    Name = TreeHelper.BuildElementName(Name, "_callerCounters"),
                };
                // Sits directly below the grid, in the band removed from its height.
                Canvas.SetTop(_counters, gridHeight);
                ScrollableElementCanvas.Children.Add(_counters);
            }
        }

        /// <summary>Style du tableau : celui du widget (polices, couleurs), placé en haut à gauche du widget.</summary>
        private Dictionary<string, string> GridStyle(double width, double height)
        {
            var style = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var entry in ScrollableElement_canvas_style)
            {
                // Lower-cased only for the filter; the kept entry keeps its original key, and the
                // dictionary ignores case anyway.
                string key = entry.Key.ToLowerInvariant();
                // Position, frame and effects belong to the caller's own border, not to the inner grid.
                if (key is "left" or "right" or "top" or "bottom" or "width" or "height" or "z-index" or "opacity" or "box-shadow"
                    || key.StartsWith("border", StringComparison.Ordinal))
                    continue;
                style[entry.Key] = entry.Value;
            }
            // The grid is placed at the top-left of the caller's own canvas, whatever the caller's
            // position on screen.
            style["left"] = "0";
            style["top"] = "0";
            style["width"] = width.ToString(CultureInfo.InvariantCulture);
            style["height"] = height.ToString(CultureInfo.InvariantCulture);
            return style;
        }

        private Dictionary<string, string> GridAttributes()
        {
            // A copy, so overriding gridstrongtype and id never changes the caller's own
            // attributes.
            var attributes = new Dictionary<string, string>(ScrollableElement_attributes);
            attributes["gridstrongtype"] = Mode;
            attributes["id"] = Id + WPFCommon.gridCallerName;
            return attributes;
        }

        private void AddColumns(double width)
        {
            var columns = new List<(string Label, string Field, Avalonia.Data.Converters.IValueConverter Converter)>();
            // Comma or semicolon separated, in any case; unknown names are skipped and a repeated
            // name gives a repeated column.
            foreach (string token in FieldList.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                switch (token.ToLowerInvariant())
                {
                    case "numticket": columns.Add((Trad("NumTicket"), "NumTicket", null)); break;
                    case "fullname":
                    // "nom" and "fullname" both bind the FullName field.
                    case "nom": columns.Add((Trad("Nom"), "FullName", null)); break;
                    case "guichet": columns.Add((Trad("Guichet"), "Libelle_Guichet", null)); break;
                    case "etat": columns.Add((Trad("Etat"), "Statut_Inscription", new StateGuichetConverter())); break;
                }
            }
            // With no recognised field the grid is left without columns.
            if (columns.Count == 0) return;
            // Columns share the width equally, e.g. 900 / 3 = 300.
            double colWidth = width / columns.Count;
            foreach (var column in columns)
                _grid.AddCol(new KeyValuePair<string, string>(column.Label, column.Field), colWidth, column.Converter);
        }

        private async void BelvarioCaller_Loaded(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            if (IsKilled) return;
            // An exception leaving an async void handler would reach the UI context unhandled, so
            // it is reported here.
            try
            {
                await UpdateCountersOnly();
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError($"BelvarioCaller {Name} : compteurs au chargement", ex);
            }
        }

        #endregion

        #region Refresh

        /// <summary>
        /// Message temps réel de la file (appel, rappel, changement d'état) : relit le tableau ;
        /// les appels nouveaux sont annoncés par la comparaison avec la relecture précédente. Un
        /// RECALL annonce de nouveau le ticket rappelé s'il figure au tableau.
        /// </summary>
        public async Task RefreshCaller(KeyValuePair<DateTime, DevicesMessage> message)
        {
            if (IsKilled || _grid == null) return;
            await Dispatcher.UIThread.InvokeAsync(async () =>
            {
                // Checked again: the widget can be killed between the post and the run on the UI
                // thread.
                if (IsKilled || _grid == null) return;
                await _grid.UpdateGrid();

                DevicesMessage m = message.Value;
                long ticketId = m?.MessageExpediteur?.TicketID ?? 0;
                // Uses _lastAnnounced and _lastTable as left by the latest reading handled in
                // Grid_DataInSourceChanged; a ticket that reading already announced is not
                // announced twice. A message without a ticket id gives 0 and announces nothing.
                if (m != null && m.MessageTitle == "RECALL" && ticketId > 0 && !_lastAnnounced.Contains(ticketId) && _lastTable != null)
                {
                    List<CalledTicketDisplay> recalled = CallsOf(_lastTable, id => id == ticketId);
                    if (recalled.Count > 0)
                        Announce(recalled);
                }
            });
            // Counters are read after the grid, outside the UI-thread dispatch.
            await UpdateCountersOnly();
        }

        /// <summary>
        /// Relit seulement les compteurs de la file (nombre de personnes en attente, attente
        /// estimée) ; sans effet si le modèle les masque (<c>showcounters="false"</c>).
        /// </summary>
        public async Task UpdateCountersOnly()
        {
            // _counters is null when counters are hidden or have no height, and after kill.
            if (IsKilled || _counters == null) return;

            string serverRoot = AppContextParams.ServerRoot;
            var waitingParam = new SelectQueueCalledParam
            {
                IDSite = AppContextParams.IDSite,
                ListTaches = AppContextParams.LstTaches,
                Lstguichet = AppContextParams.LstGuichet,
                Lng = AppContextParams.Lng,
                displayBusyCounter = false,
                CacheDurationSeconds = 2,
                ModeFileUnique = Mode == GridStrongType.CallerFileUnique,
                options = string.Empty,
            };
            var statParam = new StatPublicParam
            {
                IDSite = AppContextParams.IDSite,
                IDCompte = AppContextParams.IDCompte,
                ListTaches = AppContextParams.LstTaches,
                Lstguichet = AppContextParams.LstGuichet,
                Lng = AppContextParams.Lng,
            };

            List<usp_SelectQueueCalledResult> waiting = null;
            List<SelectTempPrevisionnelSoldezoType4Result> forecast = null;
            try
            {
                // Both reads share one try: if the waiting list fails, the forecast is not asked;
                // if only the forecast fails, the count is still shown without an estimate.
                waiting = await LorveRia.RestCaller.Inscription.SelectWaitingPeopleFileVirtuelle(serverRoot, waitingParam).ConfigureAwait(false);
                forecast = await LorveRia.RestCaller.Inscription.TempParTachePrevuPublic(serverRoot, statParam).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.WriteLogError($"BelvarioCaller {Name} : lecture des compteurs", ex);
            }

            // A failed read keeps the counters already shown.
            if (waiting == null) return;
            string text = $"{Trad("NbpersonnesQueue")} : {waiting.Count}";
            // The longest estimated wait over all tasks is shown; rows without a duration are
            // ignored and an empty label drops that part, e.g. "<waiting label> : 5" alone.
            SelectTempPrevisionnelSoldezoType4Result longest = forecast?
                .Where(f => f.DureeAttente.HasValue)
                .OrderByDescending(f => f.DureeAttente.Value)
                .FirstOrDefault();
            if (longest != null && !string.IsNullOrWhiteSpace(longest.DureeAttenteL))
                text += $"   ·   {Trad("TempsAttenteEstime")} : {longest.DureeAttenteL}";

            // The reads above continue off the UI thread, so the text is set through the
            // dispatcher.
            await Dispatcher.UIThread.InvokeAsync(() =>
            {
                if (_counters != null) _counters.Text = text;
            });
        }

        /// <summary>Chaque relecture du tableau (minuteur ou message) : message de liste vide, détection des appels.</summary>
        private void Grid_DataInSourceChanged(object sender, BelvarioGrid.GridChangeEventArgs args)
        {
            if (IsKilled || args?.Source is not DataTable table) return;
            // After a failed read the grid re-shows the page it already binds: that is not a new
            // reading of the called list, so nothing is compared.
            if (ReferenceEquals(table, (_grid?.GridDisplayData?.ItemsSource as DataView)?.Table)) return;
            try
            {
                UpdateEmptyMessage(table);
                DetectCalls(table);
                // _lastTable changes only once detection has run without an exception.
                _lastTable = table;
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError($"BelvarioCaller {Name} : détection des appels", ex);
            }
        }

        private void UpdateEmptyMessage(DataTable table)
        {
            if (_emptyMessage == null) return;
            // In file-unique mode every row is a counter, so the message shows only when the table
            // has no row at all.
            bool hasCalls = table.Rows.Cast<DataRow>().Any(r => !string.IsNullOrWhiteSpace(Cell(r, "NumTicket")) || Mode == GridStrongType.CallerFileUnique);
            _emptyMessage.Text = Mode == GridStrongType.CallerFileUnique ? Trad("NoCounterAvailable") : Trad("NoTicketCalled");
            _emptyMessage.IsVisible = !hasCalls;
        }

        /// <summary>
        /// Appels nouveaux = tickets absents de la relecture précédente, ou dont la date du
        /// dernier appel a changé (rappel). La première relecture ne fait que mémoriser l'état.
        /// </summary>
        private void DetectCalls(DataTable table)
        {
            // Rows without a positive IDInscription or with an empty NumTicket are not tracked;
            // for a repeated id the last row wins.
            var current = new Dictionary<long, DateTime?>();
            foreach (DataRow row in table.Rows)
            {
                long id = TicketId(row);
                if (id <= 0 || string.IsNullOrWhiteSpace(Cell(row, "NumTicket"))) continue;
                current[id] = RecallStamp(row);
            }

            Dictionary<long, DateTime?> previous = _knownCalls;
            // The new state replaces the old before comparing, and _lastAnnounced is emptied on
            // every reading, even the first.
            _knownCalls = current;
            _lastAnnounced.Clear();
            if (previous == null) return;

            foreach (var entry in current)
            {
                // Called = ticket absent from the previous reading, or LastCallDate set and
                // different, e.g. 10:00 → 10:05. A date going back to null is not a call.
                bool called = !previous.TryGetValue(entry.Key, out DateTime? before)
                              || (entry.Value.HasValue && entry.Value != before);
                if (called) _lastAnnounced.Add(entry.Key);
            }
            if (_lastAnnounced.Count == 0) return;
            List<CalledTicketDisplay> calls = CallsOf(table, id => _lastAnnounced.Contains(id));
            if (calls.Count == 0) return;
            Announce(calls);
        }

        /// <summary>Tickets du tableau retenus par <paramref name="filter"/>, le plus ancien appel en premier.</summary>
        private static List<CalledTicketDisplay> CallsOf(DataTable table, Func<long, bool> filter)
        {
            return table.Rows.Cast<DataRow>()
                .Where(r => TicketId(r) > 0 && filter(TicketId(r)) && !string.IsNullOrWhiteSpace(Cell(r, "NumTicket")))
                .OrderBy(r => OrderStamp(r) ?? DateTime.MinValue)
                .Select(r => new CalledTicketDisplay(Cell(r, "NumTicket"), CounterOf(r)))
                .ToList();
        }

        private static long TicketId(DataRow row) =>
            row.Table.Columns.Contains("IDInscription") && row["IDInscription"] != DBNull.Value
                ? Convert.ToInt64(row["IDInscription"], CultureInfo.InvariantCulture)
                : 0;

        /// <summary>Date du dernier rappel (LastCallDate) ; null tant que le ticket n'a été appelé qu'une fois.</summary>
        private static DateTime? RecallStamp(DataRow row) => DateOf(row, "LastCallDate");

        /// <summary>Ordre des annonces : dernier rappel, sinon prise en charge au guichet, sinon dernière modification.</summary>
        private static DateTime? OrderStamp(DataRow row) =>
            DateOf(row, "LastCallDate") ?? DateOf(row, "Date_Reception_Agent") ?? DateOf(row, "Date_Modification");

        private static DateTime? DateOf(DataRow row, string column) =>
            row.Table.Columns.Contains(column) && row[column] is DateTime stamp ? stamp : null;

        private static string CounterOf(DataRow row)
        {
            string label = Cell(row, "Libelle_Guichet");
            // Falls back to Code_Guichet when the counter has no label.
            return string.IsNullOrWhiteSpace(label) ? Cell(row, "Code_Guichet") : label;
        }

        private static string Cell(DataRow row, string column) =>
            row.Table.Columns.Contains(column) && row[column] != DBNull.Value ? Convert.ToString(row[column], CultureInfo.InvariantCulture) ?? string.Empty : string.Empty;

        #endregion

        #region Announce

        private void Announce(List<CalledTicketDisplay> calls)
        {
            PlayerErrorHelper.WriteLogInfo($"BelvarioCaller {Name} : appel(s) {string.Join(", ", calls.Select(c => c.NumTicket + "→" + c.Guichet))} mode={CallingMode}");
            if (CallingMode == CallerCallingMode.Blink)
                Blink();
            else
                ShowPopup(calls);
            // Speech comes on top of the popup or blink, unawaited; SpeakAsync catches its own
            // exceptions.
            if (SpeaksCalls)
                _ = SpeakAsync(calls);
        }

        private void ShowPopup(IReadOnlyList<CalledTicketDisplay> calls)
        {
            Canvas screen = GetDisplayWindow()?.BelvaLorCurrentScreen?.MainCanvas;
            // Without a screen canvas nothing is shown, but the tickets still count as announced.
            if (screen == null) return;

            // While the popup is open, new calls are merged into it with the recall animation
            // instead of a second popup.
            bool alreadyShown = _popupLayer != null && screen.Children.Contains(_popupLayer);
            if (!alreadyShown)
            {
                double screenWidth = AppContextParams.OriginalScreenWidth;
                double screenHeight = AppContextParams.OriginalScreenHeight;
                _popupSentence = new AutoAdjustFontSizeTextBlock
                {
                    ToBold = true,
                    TextAlignment = TextAlignment.Center,
                    TextWrapping = TextWrapping.Wrap,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center,
                    Foreground = new SolidColorBrush(CssFontColor),
                    FontFamily = CssFontFamily,
                };
                _popupCard = new CallPopupCard(screenWidth * PopupWidthRatio, screenHeight * PopupHeightRatio,
                    CssBackColor ?? Colors.White, CssFontColor, FontName, _popupSentence);
                _popupLayer = new Grid
                {
                    Width = screenWidth,
                    Height = screenHeight,
                    Background = new SolidColorBrush(Colors.Black, WPFCommon.CallerOpacityPopup),
                    ZIndex = int.MaxValue - 1,
                    Name = TreeHelper.BuildElementName(Name, "_callerPopup"),
                };
                // A new popup starts its list empty.
                _shownCalls = Array.Empty<CalledTicketDisplay>();
                screen.Children.Add(_popupLayer);
                // The card goes in the overlay window, drawn above a native view (web page) of the screen.
                GetDisplayWindow()?.BelvarioOverlay?.Show(_popupCard, new BelvarioOverlayOptions
                {
                    CloseByOwnerOnly = true,
                    PrendLeFocus = false,
                    Taille = BelvarioOverlay.TailleDeclaree(_popupCard),
                });
            }

            _shownCalls = CallPopupCard.MergeCalls(_shownCalls, calls);
            _popupCard.SetCalls(_shownCalls, Trad("NumTicket"), Trad("Guichet"));
            // The sentence always names the last entry of the merged list.
            CalledTicketDisplay last = _shownCalls[_shownCalls.Count - 1];
            _popupSentence.Text = $"{Trad("NumTicket")} <b>{last.NumTicket}</b> › {Trad("Guichet")} {last.Guichet}";
            if (alreadyShown)
                _popupCard.PlayRecall();
            else
                _popupCard.PlayEntrance();

            // The close timer restarts on every call, so the popup closes PopupDuration after the
            // latest one, e.g. calls at 0 s and 5 s with 8 s → closed at 13 s.
            _popupClose?.Dispose();
            _popupClose = DispatcherTimer.RunOnce(HidePopup, PopupDuration);
        }

        /// <summary>
        /// Also called from OnKill when nothing is open; every step tolerates null fields.
        /// </summary>
        private void HidePopup()
        {
            _popupClose?.Dispose();
            _popupClose = null;
            _popupCard?.StopAnimations();
            GetDisplayWindow()?.BelvarioOverlay?.Hide(_popupCard);
            if (_popupLayer?.Parent is Panel parent)
                parent.Children.Remove(_popupLayer);
            _popupLayer = null;
            _popupCard = null;
            _popupSentence = null;
            _shownCalls = Array.Empty<CalledTicketDisplay>();
        }

        /// <summary>Mode clignotement : le tableau clignote quelques fois et revient à pleine opacité.</summary>
        private void Blink()
        {
            Border target = _grid?.ScrollableElement_MBBorder;
            if (target == null) return;
            // A new blink stops the running one; the new animation starts again at full opacity.
            _blinkCts?.Cancel();
            _blinkCts?.Dispose();
            var cts = new CancellationTokenSource();
            _blinkCts = cts;
            var animation = new Animation
            {
                Duration = BlinkHalfPeriod,
                Easing = new SineEaseInOut(),
                IterationCount = new IterationCount(BlinkIterations),
                PlaybackDirection = PlaybackDirection.Alternate,
                Children =
                {
                    new KeyFrame { Cue = new Cue(0d), Setters = { new Setter(Visual.OpacityProperty, 1d) } },
                    new KeyFrame { Cue = new Cue(1d), Setters = { new Setter(Visual.OpacityProperty, 0.2d) } },
                },
            };
            // Not awaited; the token is the only way to stop it.
            _ = animation.RunAsync(target, cts.Token);
        }

        private AudioAnnouncer Announcer
        {
            get
            {
                if (_announcer == null)
                {
                    // Other media are muted while a call is spoken, and unmuted when the speech ends.
                    _announcer = new AudioAnnouncer(new SoundPlayer(), a => Dispatcher.UIThread.Post(a));
                    // Subscribed once, when the announcer is created; OnKill unsubscribes.
                    _announcer.SpeechStarted += MuteOtherMediaSound;
                    _announcer.SpeechFinished += UnMuteOtherMediaSound;
                }
                return _announcer;
            }
        }

        private async Task SpeakAsync(IReadOnlyList<CalledTicketDisplay> calls)
        {
            try
            {
                var files = new List<string>();
                foreach (CalledTicketDisplay call in calls)
                {
                    string sentence = $"{Trad("NumTicket")} {call.NumTicket}, {Trad("Guichet")} {call.Guichet}.";
                    string file = await DownloadManager.GetTalkerFileAsync(sentence);
                    // A sentence without an audio file is skipped; if none has one, nothing is
                    // spoken and nothing is muted.
                    if (!string.IsNullOrEmpty(file))
                        files.Add(file);
                }
                // Checked again after the downloads, which can outlast the widget.
                if (files.Count == 0 || IsKilled) return;
                await Dispatcher.UIThread.InvokeAsync(() =>
                {
                    if (IsKilled) return;
                    Announcer.Enqueue(files);
                    Announcer.Start();
                });
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError($"BelvarioCaller {Name} : annonce vocale", ex);
            }
        }

        #endregion

        protected override void OnKill()
        {
            Loaded -= BelvarioCaller_Loaded;
            HidePopup();
            _blinkCts?.Cancel();
            _blinkCts?.Dispose();
            _blinkCts = null;
            if (_announcer != null)
            {
                _announcer.SpeechStarted -= MuteOtherMediaSound;
                _announcer.SpeechFinished -= UnMuteOtherMediaSound;
                _announcer.Dispose();
                _announcer = null;
            }
            if (_grid != null)
            {
                // Detached before disposal so no further reading reaches a killed caller.
                _grid.DataInSourceChanged -= Grid_DataInSourceChanged;
                _grid.Dispose();
                _grid = null;
            }
            _knownCalls = null;
            _lastTable = null;
            _lastAnnounced.Clear();
            _counters = null;
            _emptyMessage = null;
        }
    }
}
