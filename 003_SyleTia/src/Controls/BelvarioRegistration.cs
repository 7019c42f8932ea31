/*
 * Holds the configuration, lazily built widgets and popup state of a scrollable registration
 * control that shows task buttons, asks for confirmation in a popup and reports the outcome of
 * ticket printing. Most settings are read on demand from the shared ScrollableElement_attributes
 * dictionary and fall back to a default when the key is missing or empty; some are cached after
 * the first read and some are re-read on every access. The panels, viewboxes and popup parts are
 * created on first access and keep the sizes and names valid at that moment, so this.Name, the
 * canvas size and the confirmation popup border must be set before they are first read. A
 * subscription to the display window's overlay, guarded by _confirmPopupPending, resets the
 * backdrop and the double-click guard when someone else closes the confirmation popup. When the
 * printer manager reports the end of a print, a translated message is shown for a delay chosen by
 * the outcome and then reset.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Layout;
using Avalonia.Media;
using SyleTia.Classes.Extensions;
using SyleTia.Classes.Helper;
using System;
using System.Data;
using System.Data.Common;
using Avalonia.Controls.Primitives;
using System.Management;
using HtmlAgilityPack;
using SyleTia.Classes;
using System.Drawing;
using Avalonia.Threading;
using Avalonia.Utilities;
using Avalonia.Controls.Shapes;
using Avalonia.Input;
using LorveRia;
using SyleTia.Classes.Logic;
using Avalonia.Data;
using SyleTia.Classes.Printer;
using LorsaRo.Enums.Printer;
using SyleTia.Classes.Media;
using SyleTia.Controls.UI;
using Color = System.Drawing.Color;

namespace SyleTia.Controls
{
    public partial class BelvarioRegistration : BelvarioScrollableElement, IDisposable
    {
        private int InvalidOpeExceptionCount;

        /// <summary>
        /// Backing field for CurrentPage; the getter rewrites a negative value to 0 in this field,
        /// so the clamp persists once CurrentPage is read.
        /// </summary>
        private int _currentPage;

        public int CurrentPage
        {
            get
            {
                //if condtion to fix problem when the page is negative, almost to 0
                if (_currentPage < 0) _currentPage = 0;
                return _currentPage;
            }
            set
            {
                _currentPage = value;
            }
        }

        /// <summary>
        /// Anti-rebond du clic sur le bouton popup.
        /// </summary>
        private bool preventDoubleClick;

        /// <summary>
        /// Vrai tant que la séquence de validation popup est en cours.
        /// </summary>
        private bool _confirmPopupPending;

        /// <summary>
        /// Overlay auquel le handler de fermeture est abonné.
        /// </summary>
        private SyleTia.Controls.UI.BelvarioOverlay _subscribedOverlay;

        private int errorNumberAddHeader;

        /// <summary>
        /// Réinitialise le voile et l'anti-double-clic quand la popup de confirmation
        /// est fermée par un tiers pendant la séquence de validation.
        /// </summary>
        private void OnOverlayContentClosed(object sender, Avalonia.Controls.Control contenu)
        {
            // Ignores every close unless a confirmation sequence is running and the closed content
            // is this control's own confirmation border, so closes of other overlay content leave
            // the state untouched.
            if (!_confirmPopupPending || contenu != _borderConfirmPopup)
            {
                return;
            }

            // Cleared before any UI work, so a second close event for the same popup returns early
            // above even if the reset below throws.
            _confirmPopupPending = false;
            // Failures are only logged: the method runs as an event handler, and an exception
            // rethrown here would reach the overlay raising the event.
            try
            {
                if (SpBackgroundPopup != null) SpBackgroundPopup.IsVisible = false;
                // Hides the backdrop and the waiting spinner before re-enabling clicks, so the
                // user never sees an enabled screen that still carries the waiting veil.
                HideRemoveFAWaiter();
                preventDoubleClick = false;
                PlayerErrorHelper.WriteLogInfo("[A-AVA-201] popup de confirmation ferme par un tiers — voile et anti-double-clic reinitialises");
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.WriteLogError("[A-AVA-201] reinitialisation apres fermeture tierce", ex);
            }
        }

        /// <summary>
        /// Souscrit au nouvel overlay et désouscrit l'ancien.
        /// </summary>
        private void SubscribeOverlayClosed()
        {
            // The overlay is taken from the current display window each call, so it may differ
            // from the one captured earlier if the window changed.
            var overlay = GetDisplayWindow()?.BelvarioOverlay;
            // Returning when the overlay is already the subscribed one keeps the handler attached
            // once, so repeated calls never make OnOverlayContentClosed run twice per close.
            if (overlay == null || overlay == _subscribedOverlay)
            {
                return;
            }

            // Detaches from the previous overlay first, so a replaced overlay no longer drives
            // this control's popup state.
            if (_subscribedOverlay != null)
            {
                _subscribedOverlay.ContentClosed -= OnOverlayContentClosed;
            }

            overlay.ContentClosed += OnOverlayContentClosed;
            // Remembering the overlay is what lets the next call detect duplicates and unsubscribe
            // it later.
            _subscribedOverlay = overlay;
        }

        private DataTable _dtListTache;
        public DataTable DtListTache
        {
            get { return _dtListTache; }
            set { _dtListTache = value; }
        }

        private DataTable _dtListTypeTache;
        public DataTable DtListTypeTache
        {
            get { return _dtListTypeTache; }
            set { _dtListTypeTache = value; }
        }

        /// <summary>
        /// Null means no task-type filter is active.
        /// </summary>
        private int? _filtreCurrentTypeTache;
        public int? FiltreCurrentTypeTache
        {
            get { return _filtreCurrentTypeTache; }
            set
            {
                _filtreCurrentTypeTache = value;
                // Stamps the moment a filter is chosen in UTC and clears it when the filter is
                // removed; for example setting 3 records the current UTC time, and setting null
                // sets LastUTCFilterTacheSet back to null.
                LastUTCFilterTacheSet = (_filtreCurrentTypeTache.HasValue) ? (DateTime?)DateTime.UtcNow : null;
            }
        }

        /// <summary>
        /// Only written by the FiltreCurrentTypeTache setter in this code; it stays null whenever
        /// no filter is set.
        /// </summary>
        private DateTime? LastUTCFilterTacheSet;

        private DispatcherTimer _TimerRegistration;
        public DispatcherTimer TimerRegistration
        {
            get
            {
                // Created on first read with the refresh interval and RefreshContentAsync wired to
                // Tick; a timer assigned through the setter is used as given, since only timers
                // built here get this handler.
                if (_TimerRegistration == null)
                {
                    _TimerRegistration = new DispatcherTimer(DispatcherPriority.Normal) { Interval = BelvarioRegistrationTimeSpanRefresh };
                    _TimerRegistration.Tick += RefreshContentAsync;
                }
                return _TimerRegistration;
            }
            set { _TimerRegistration = value; }
        }

        private int _inscriptionPageSize;
        public int InscriptionPageSize
        {
            get
            {
                // Zero marks the value as not yet loaded, so assigning 0 makes the next read
                // reload it from the attributes.
                if (_inscriptionPageSize == 0)
                {
                    // Defaults to 6 items per page when the attribute is missing or empty;
                    // Convert.ToInt32 throws a FormatException on a non-numeric value, and a value
                    // of "0" is reloaded on every read.
                    _inscriptionPageSize = (WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "inscriptionpagesize")) ? Convert.ToInt32(ScrollableElement_attributes["inscriptionpagesize"]) : 6;
                }
                return _inscriptionPageSize;
            }
            set { _inscriptionPageSize = value; }
        }

        public string AllowSelectionConfirmBox
        {
            get
            {
                // Null or empty means not loaded, so an explicit empty assignment is replaced by
                // the attribute or the default on the next read.
                if (string.IsNullOrEmpty(_allowSelectionConfirmBox))
                {
                    // Falls back to "IFNECESSARY" when the attribute is absent or empty.
                    _allowSelectionConfirmBox = (WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "allowselectionconfirmbox")) ? ScrollableElement_attributes["allowselectionconfirmbox"] : "IFNECESSARY";
                }
                return _allowSelectionConfirmBox;
            }
            set {
                _allowSelectionConfirmBox = value;
            }
        }

        public string GestionOverFlow
        {
            get
            {
                if (string.IsNullOrEmpty(_gestionOverFlow))
                {
                    // Unlike most settings this checks only that the key exists, so a present but
                    // empty value yields "" and, being empty, is looked up again on each read.
                    _gestionOverFlow = (ScrollableElement_attributes.ContainsKey("gestionoverflow")) ? ScrollableElement_attributes["gestionoverflow"] : "";
                }
                return _gestionOverFlow;
            }
            set
            {
                _gestionOverFlow = value;
            }
        }

        private string _FilteringTaskMode;
        public string FilteringTaskMode
        {
            get
            {
                // A null check rather than an emptiness check, so an empty result is cached and
                // the attributes are read only once.
                if (_FilteringTaskMode == null)
                {
                    _FilteringTaskMode = (WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "filteringtaskmode")) ? ScrollableElement_attributes["filteringtaskmode"] : string.Empty;
                }
                return _FilteringTaskMode;
            }
        }

        private bool? _allowFilteringTask;
        public bool AllowFilteringTask
        {
            get
            {
                // Cached after the first read; a missing or empty attribute gives false without
                // parsing, while Convert.ToBoolean accepts "true" or "false" in any case and
                // throws on other text.
                if (!_allowFilteringTask.HasValue)
                    _allowFilteringTask = (WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "allowfilteringtask")) && Convert.ToBoolean(ScrollableElement_attributes["allowfilteringtask"]);
                return _allowFilteringTask.Value;
            }
        }

        private int _repeatColumns;
        public int RepeatColumns
        {
            get
            {
                if (_repeatColumns == 0)
                {
                    // Defaults to 2 columns; as with the page size, 0 means reload, and a
                    // non-numeric value throws.
                    _repeatColumns = (WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "repeatcolumns")) ? Convert.ToInt32(ScrollableElement_attributes["repeatcolumns"]) : 2;
                }
                return _repeatColumns;
            }
            set { _repeatColumns = value; }
        }

        private bool _AllowChangeBtnCol = false;
        public bool AllowChangeBtnCol
        {
            get
            {
                // Recomputed from the attributes on every read, with false when the key is
                // missing, empty or not a valid boolean, and the result overwrites the backing
                // field each time.
                if (WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "allowchangebtncol") && Boolean.TryParse(ScrollableElement_attributes["allowchangebtncol"], out bool bvalue))
                    _AllowChangeBtnCol = bvalue;
                else
                    _AllowChangeBtnCol = false;
                return _AllowChangeBtnCol;
            }
            set
            {
                _AllowChangeBtnCol = value;
            }
        }

        private bool _AllowDisplayImage = false;
        public bool AllowDisplayImage
        {
            get
            {
                // Same rule as AllowChangeBtnCol: re-read on every access, and anything not
                // parsable as a boolean gives false.
                if (WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "allowdisplayimage") && Boolean.TryParse(ScrollableElement_attributes["allowdisplayimage"], out bool bvalue))
                    _AllowDisplayImage = bvalue;
                else
                    _AllowDisplayImage = false;
                return _AllowDisplayImage;
            }
            set
            {
                _AllowDisplayImage = value;
            }
        }

        public string ButtonStyle
        {
            get
            {
                if (string.IsNullOrEmpty(_buttonStyle))
                {
                    // Looks up the key "buttonStyle" exactly as written and caches it; an empty
                    // result stays empty and is looked up again next time.
                    _buttonStyle = (WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "buttonStyle")) ? ScrollableElement_attributes["buttonStyle"] : string.Empty;
                }
                return _buttonStyle;
            }
            set { _buttonStyle = value; }
        }

        public string TicketTellerMode
        {
            get
            {
                if (string.IsNullOrEmpty(_ticketTellerMode))
                {
                    // Defaults to "Disabilities" when the attribute is absent or empty.
                    _ticketTellerMode = (WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "tickettellermode")) ? ScrollableElement_attributes["tickettellermode"] : "Disabilities";
                }
                return _ticketTellerMode;
            }
            set { _ticketTellerMode = value; }
        }

        private string _cardManagement;
        public string CardManagement
        {
            get
            {
                if (_cardManagement == null)
                {
                    // Yields "none" unless ShouldHaveEidReader is true and the attribute has a
                    // value; cached on first read because of the null check.
                    _cardManagement = (ShouldHaveEidReader && WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "cardmanagement")) ? ScrollableElement_attributes["cardmanagement"] : "none";
                }
                return _cardManagement;
            }
        }

        private string _lstTaches;
        public string LstTaches
        {
            get { return _lstTaches; }
            set { _lstTaches = value; }
        }

        private string _lstGuiches;
        public string LstGuiches
        {
            get { return _lstGuiches; }
            set { _lstGuiches = value; }
        }

        public string LastNumTicket
        {
            get { return _LastNumTicket; }
            set { _LastNumTicket = value; }
        }

        public Color ButtonTacheLighterColor
        {
            get
            {
                // Transparent serves as the not-yet-computed marker; the derived color is cached,
                // so a later change of ButtonStyleColor does not update it unless this field is
                // set back to Transparent.
                if (buttonTacheLighterColor == Color.Transparent)
                {
                    buttonTacheLighterColor = LorveRia.Controller.ColorController.ChangeColorBrightness(ButtonStyleColor, 0.5f);
                }
                return buttonTacheLighterColor;
            }
            set { buttonTacheLighterColor = value; }
        }

        public Color ButtonTacheDarkerColor
        {
            get
            {
                if (buttonTacheDarkerColor == Color.Transparent)
                {
                    // Same caching as the lighter color, but with a negative brightness factor
                    // applied to the button style color.
                    buttonTacheDarkerColor = LorveRia.Controller.ColorController.ChangeColorBrightness(ButtonStyleColor, -0.5f);
                }
                return buttonTacheDarkerColor;
            }
            set { buttonTacheDarkerColor = value; }
        }

        public Color ButtonStyleColor
        {
            get
            {
                // Parsed from the attribute on every read, so changes through the setter take
                // effect at once; otherwise it returns the opaque default with components 0x81,
                // 0xA8, 0xCB.
                return (WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "buttonstylecolor")) ? ScrollableElement_attributes["buttonstylecolor"].GetDrawingColorFromString() : Color.FromArgb(0xff,0x81,0xA8,0xCB);
            }
            set
            {
                // Stores the color as an HTML color string in the shared attributes, which the
                // getter parses back on its next read.
                ScrollableElement_attributes["buttonstylecolor"] = ColorTranslator.ToHtml(value);
            }
        }

        public Color ButtonStyleFontColor
        {
            get
            {
                // Falls back to the control's CSS font color when no "buttonstylecolorfont"
                // attribute is set.
                return (WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "buttonstylecolorfont")) ? ScrollableElement_attributes["buttonstylecolorfont"].GetDrawingColorFromString() : CssFontColor.ToDrawingColor();
            }
            set
            {
                ScrollableElement_attributes["buttonstylecolorfont"] = ColorTranslator.ToHtml(value);
            }
        }

        private PrintFromBrowserManager _printerManager;
        public PrintFromBrowserManager PrinterManager
        {
            get
            {
                if (_printerManager == null)
                {
                    // Built on first use with a minimum delay of 4 seconds, and its end event is
                    // subscribed only at this point, so a manager assigned through the setter does
                    // not report back here.
                    _printerManager = new PrintFromBrowserManager
                    {
                        Mindelayinsecondes = 4
                    };
                    _printerManager.PrintEndReach += _printerManager_PrintEndReach;
                }
                return _printerManager;
            }
            set { _printerManager = value; }
        }

        // Fin d'impression du ticket : affiche le message adapte puis le remet a zero.
        private async void _printerManager_PrintEndReach(object sender, PrintFromBrowserArgs x)

        {
            // Impression reussie : message de retrait du ticket ; aucune impression demandee
            // ou pas d'imprimante : pas de message ; echec : message d'erreur.
            string msg = string.Empty;
            // Two status texts count as success without printing; only a real successful print
            // shows the take-your-ticket message.
            if (x.IsOk)
            {
                if (x.Message != "No Print Asked" && x.Message != "OK No Printer")
                {
                    CustomPlayerTrad.TryGetTrad("TakeYourTicket", out string tradTicket);
                    // The translated text is used as a format string with the ticket number as
                    // argument {0}; the text itself puts it in bold.
                    msg = string.Format(tradTicket, LastNumTicket);
                }
            }
            else
            {
                CustomPlayerTrad.TryGetTrad("TakeYourTicketError", out string tradError);
                // The error text receives the ticket number passed through MessageToBold, unlike
                // the success text, which gets it as is.
                msg = string.Format(tradError, MessageToBold(LastNumTicket));
            }

            // A non-empty message stays for 4000 ms; for example IsOk with Message "OK No Printer"
            // leaves msg empty and, not being "No Print Asked", takes the 0 ms branch.
            if (!string.IsNullOrWhiteSpace(msg))
            {
                await TryResetMessageOnError(msg, 4000);
            }
            else if (x.Message == "No Print Asked")
            {
                // Here msg is empty, so the reset waits NoPrintExtraDisplayMs (3000 ms) without
                // showing a new text.
                await TryResetMessageOnError(msg, NoPrintExtraDisplayMs);
            }
            else
            {
                // Covers success statuses other than a real print or "No Print Asked", and resets
                // without delay.
                await TryResetMessageOnError(msg, 0);
            }
        }

        // Duree d'affichage (ms) quand aucune impression n'a ete demandee.
        private const int NoPrintExtraDisplayMs = 3000;

        public LorsaRo.Enums.Printer.PrinterStatus PrinterStatusResult
        {
            get { return _PrinterStatusResult; }
            set { _PrinterStatusResult = value; }
        }

        private WrapPanel _spFiltre = null;
        private WrapPanel SpFiltre
        {
            get
            {
                if (_spFiltre == null)
                {
                    // Created once and named after this.Name at that moment, so a later rename of
                    // the control does not rename this panel.
                    _spFiltre = new WrapPanel
                    {
                        Orientation = Orientation.Horizontal,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Center,
                        Name = TreeHelper.BuildElementName(this.Name, "_FilterTask", "")
                    };
                }
                return _spFiltre;
            }
            set
            {
                _spFiltre = value;
            }
        }

        /// <summary>
        /// Returns a new Thickness on each read: 60 on the left and right, 10 on the top and
        /// bottom.
        /// </summary>
        private Thickness PopUpMarginThickness { get { return new Thickness(60, 10, 60, 10); } }

        private AudioAnnouncer _announcer;
        /// <summary>
        /// Annonceur audio (synthese vocale) des tickets ; les callbacks sont postes sur le thread UI.
        /// </summary>
        private AudioAnnouncer Announcer
        {
            get
            {
                if (_announcer == null)
                {
                    // Built on first access; the dispatcher lambda hands every callback to the UI
                    // thread's Post, so handlers below may touch controls.
                    _announcer = new AudioAnnouncer(new SoundPlayer(), a => Avalonia.Threading.Dispatcher.UIThread.Post(a));
                    // Mutes other media while speech plays and unmutes afterwards; both handlers
                    // are attached once, when the announcer is created.
                    _announcer.SpeechStarted += MuteOtherMediaSound;
                    _announcer.SpeechFinished += UnMuteOtherMediaSound;
                }
                return _announcer;
            }
        }

        private WrapPanel _lv_registration;
        private WrapPanel Lv_registration
        {
            get
            {
                if (_lv_registration == null)
                {
                    // Its width and height are copied from ScrollableElementCanvas on first access
                    // and are not updated if the canvas is later resized.
                    _lv_registration = new WrapPanel
                    {
                        Orientation = Orientation.Horizontal,
                        Width = ScrollableElementCanvas.Width,
                        Height = ScrollableElementCanvas.Height,
                        Margin = new Thickness(0),
                        Name = TreeHelper.BuildElementName(this.Name, "_lv_registration", ""),
                    };
                }
                return _lv_registration;
            }
            set
            {
                _lv_registration = value;
            }
        }

        private StackPanel _spContent;
        private StackPanel SpContent
        {
            get
            {
                if (_spContent == null)
                {
                    _spContent = new StackPanel
                    {
                        Orientation = Orientation.Horizontal,
                        Name = TreeHelper.BuildElementName(this.Name, "_spRegistrationContent", "")
                    };
                }
                return _spContent;
            }
            set
            {
                _spContent = value;
            }
        }
        private StackPanel _spButtons;
        private StackPanel SpButtons
        {
            get
            {
                if (_spButtons == null)
                {
                    // Task buttons stack vertically in this panel, which is also the content of
                    // ScrollButtonsTaskContainer.
                    _spButtons = new StackPanel
                    {
                        Orientation = Orientation.Vertical,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        Name = TreeHelper.BuildElementName(this.Name, "_spButtons", ""),
                        VerticalAlignment = VerticalAlignment.Center
                    };
                }
                return _spButtons;
            }
            set { _spButtons = value; }
        }

        private ScrollViewer _scrollButtonsTaskContainer;
        private ScrollViewer ScrollButtonsTaskContainer
        {
            get
            {
                if (_scrollButtonsTaskContainer == null)
                {
                    // Reading this property also creates SpButtons; the vertical scroll bar is
                    // hidden but the content can still scroll.
                    _scrollButtonsTaskContainer = new ScrollViewer
                    {
                        Content = SpButtons,
                        VerticalScrollBarVisibility = Avalonia.Controls.Primitives.ScrollBarVisibility.Hidden,
                        Name = TreeHelper.BuildElementName(this.Name, "_scrollButton", "")
                    };
                }
                return _scrollButtonsTaskContainer;
            }
            set { _scrollButtonsTaskContainer = value; }
        }

        private StackPanel _header;
        private StackPanel Header
        {
            get
            {
                if (_header == null)
                {
                    // The header width is copied from the control's Width on first access only.
                    _header = new StackPanel
                    {
                        Width = Width,
                        Name = TreeHelper.BuildElementName(this.Name, "_header", "")
                    };
                }
                return _header;
            }
            set
            {
                _header = value;
            }
        }

        private AutoAdjustFontSizeTextBlock _lbHeader;
        private AutoAdjustFontSizeTextBlock LbHeader
        {
            get
            {
                if (_lbHeader == null)
                {
                    // Uses the CSS font size, family and color, with bold text and automatic
                    // font-size adjustment so the header fits its area.
                    _lbHeader = new AutoAdjustFontSizeTextBlock
                    {
                        FontSize = CssFontsize,
                        FontFamily = CssFontFamily,
                        VerticalAlignment = VerticalAlignment.Stretch,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        TextAlignment = TextAlignment.Center,
                        TextWrapping = TextWrapping.Wrap,
                        Foreground = CssFontColor.ToSolidColorBrush(),
                        Name = TreeHelper.BuildElementName(this.Name, "_lbHeader", ""),
                        ToBold = true,
                        OptimizeFontSize = true
                    };
                }
                return _lbHeader;
            }
            set
            {
                _lbHeader = value;
            }
        }

        private StackPanel _spPopupPanel;
        private StackPanel SpPopupPanel
        {
            get
            {
                if (_spPopupPanel == null)
                {
                    _spPopupPanel = new StackPanel
                    {
                        Name = TreeHelper.BuildElementName(this.Name, "_spPopupPanel", "")
                    };
                }
                return _spPopupPanel;
            }
            set
            {
                _spPopupPanel = value;
            }
        }

        private Viewbox _vbPopupConfTitle;
        private Viewbox VBPopupConfTitle
        {
            get
            {
                if (_vbPopupConfTitle == null)
                {
                    // The label is reachable only through the viewbox's Child, since no field
                    // keeps it.
                    var lbPopupTitle = new Avalonia.Controls.Label
                    {
                        HorizontalAlignment = HorizontalAlignment.Center,
                        Foreground = ButtonStyleFontColor.ToSolidColorBrush(),
                        FontFamily = CssFontFamily,
                        FontSize = CssFontsize.FontSizeAdjust(),
                        Name = TreeHelper.BuildElementName(this.Name, "_lbPopupTitle", "")
                    };
                    // Limited to 15% of the confirmation border's height; with a 400-pixel-high
                    // border this gives at most 60 pixels, and DownOnly lets the title shrink to
                    // fit but never grow.
                    _vbPopupConfTitle = new Viewbox
                    {
                        MaxHeight = BorderConfirmPopup.Height * 0.15,
                        Stretch = Avalonia.Media.Stretch.Uniform,
                        StretchDirection = Avalonia.Media.StretchDirection.DownOnly,
                        VerticalAlignment = VerticalAlignment.Bottom,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        Name = TreeHelper.BuildElementName(this.Name, "_vboxconfirmchoixTitle_popup", ""),
                        Child = lbPopupTitle
                    };
                }
                return _vbPopupConfTitle;
            }
            set
            {
                _vbPopupConfTitle = value;
            }
        }

        private HtmlRichTextBox _trbConfirmationPopupInfos;
        private HtmlRichTextBox RtbConfirmationPopupInfos
        {
            get
            {
                if (_trbConfirmationPopupInfos == null)
                {
                    // Sized at 98% of the border's width and 45% of its height; for an 800 by 400
                    // border that is 784 by 180, with the same value as its maximum height.
                    _trbConfirmationPopupInfos = new HtmlRichTextBox
                    {
                        HorizontalContentAlignment = HorizontalAlignment.Center,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        Foreground = ButtonStyleFontColor.ToSolidColorBrush(),
                        FontFamily = CssFontFamily,
                        FontSize = CssFontsize.FontSizeAdjust(),
                        Background = Avalonia.Media.Brushes.Transparent,
                        BorderBrush = Avalonia.Media.Brushes.Transparent,
                        IsReadOnly = true,
                        BorderThickness = new Thickness(0),
                        Focusable = false,
                        Name = TreeHelper.BuildElementName(this.Name, "_rtbPopupInfos", ""),
                        Width = BorderConfirmPopup.Width * 0.98,
                        Height = BorderConfirmPopup.Height * 0.45,
                        MaxHeight = BorderConfirmPopup.Height * 0.45
                    };
                    // Starts with empty HTML; the content is filled in later.
                    _trbConfirmationPopupInfos.Html = string.Empty;
                }
                return _trbConfirmationPopupInfos;
            }
            set
            {
                _trbConfirmationPopupInfos = value;
            }
        }

        private Viewbox _vbPopupConfirmationChoixText;
        private Viewbox VbPopupConfirmationChoixText
        {
            get
            {
                if (_vbPopupConfirmationChoixText == null)
                {
                    // Its text, with the chosen task in bold, is set when the popup opens.
                    var lbPopupConfirmationChoix = new AutoAdjustFontSizeTextBlock
                    {
                        ToBold = true,
                        OptimizeFontSize = false,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        FontSize = CssFontsize.FontSizeAdjust(),
                        Name = TreeHelper.BuildElementName(this.Name, "_lbPopupConfirmationChoix", ""),
                        Foreground = ButtonStyleFontColor.ToSolidColorBrush(),
                        FontFamily = CssFontFamily
                    };
                    // Same 15% height cap and shrink-only scaling as the title viewbox, but
                    // centered vertically.
                    _vbPopupConfirmationChoixText = new Viewbox
                    {
                        MaxHeight = BorderConfirmPopup.Height * 0.15,
                        Stretch = Avalonia.Media.Stretch.Uniform,
                        StretchDirection = Avalonia.Media.StretchDirection.DownOnly,
                        VerticalAlignment = VerticalAlignment.Center,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        Name = TreeHelper.BuildElementName(this.Name, "_vboxconfirmchoix_popup", "")
                    };
                    _vbPopupConfirmationChoixText.Child = lbPopupConfirmationChoix;
                }
                return _vbPopupConfirmationChoixText;
            }
            set
            {
                _vbPopupConfirmationChoixText = value;
            }
        }

        private Viewbox _vbPopupButtonConfirm;
        private Viewbox VBPopupConfButtons
        {
            get
            {
                if (_vbPopupButtonConfirm == null)
                {
                    var spPopupConfButton = new StackPanel
                    {
                        Orientation = Orientation.Horizontal,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        Name = TreeHelper.BuildElementName(this.Name, "_spPopupConfButton", "")
                    };
                    // The order is cancel, spacer, then confirm, so cancel appears on the left and
                    // OK on the right.
                    spPopupConfButton.Children.Add(BtnPopupConfCancel);
                    // The spacer takes half the border's width; with an 800-pixel border, 400
                    // pixels separate the two buttons before the viewbox scales the row down.
                    spPopupConfButton.Children.Add(new Avalonia.Controls.Label { Name = TreeHelper.BuildElementName(this.Name, "_spPopupButtonSpacer", ""), Width = BorderConfirmPopup.Width * 0.5, MaxHeight = BorderConfirmPopup.Height * 0.15 });
                    spPopupConfButton.Children.Add(BtnPopupConfConfirmOK);

                    // The whole row is scaled down uniformly to fit at most 15% of the border's
                    // height, keeping the buttons and spacer in proportion.
                    _vbPopupButtonConfirm = new Viewbox
                    {
                        MaxHeight = BorderConfirmPopup.Height * 0.15,
                        Stretch = Avalonia.Media.Stretch.Uniform,
                        StretchDirection = Avalonia.Media.StretchDirection.DownOnly,
                        VerticalAlignment = VerticalAlignment.Bottom,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        Name = TreeHelper.BuildElementName(this.Name, "_vbPopupButtonConfirm_popup", "")
                    };
                    _vbPopupButtonConfirm.Child = spPopupConfButton;
                }
                return _vbPopupButtonConfirm;
            }
            set
            {
                _vbPopupButtonConfirm = value;
            }
        }

        private Button _btnPopupConfirm;
        private Button _btnPopupCancel;

        private Border _borderStatePopup;
        private AutoAdjustFontSizeTextBlock _lblStateMsgPopup;

        private Border _borderConfirmPopup = null;

        private StackPanel _spBackgroundPopup;

        private Viewbox _vboxHeader;
        private FaIcon _fa_waiterRegistration;

        private StackPanel _stButonUPDOWN;

        private const double TaskBtnImgDecodeHeight = 128d;

        private bool TicketDistributionAllowed = false;

        private bool ListIsWaitingToBeRefreshed;

        // Lecteur static shared entre devices
        private Egelke.Eid.Client.Readers RegistrationEidreaders;

        private const int PromptStackIdx = 2;

        /// <summary>
        /// Clavier flottant.
        /// </summary>
        private SyleTia.VirtualKeyboard.Controls.FloatingTouchScreenKeyboard _promptKeyboard;
    }
}
