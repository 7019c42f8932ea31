/*
 * Lets a user type an appointment code on an on-screen numeric keypad, send it to the server for
 * confirmation, and see the result in a timed popup. Initialize builds the visible row: an
 * instruction text, then a text box and a confirm button. Tapping or focusing the text box shows a
 * 4x3 keypad in the window's overlay, anchored to the box. The confirm button, or Enter with more
 * than three characters, disables itself, calls DoConfirmRDV and clears the box. DoConfirmRDV can
 * start a ticket print and shows the message card over a semi-transparent background, which closes
 * when it is tapped or its delay ends.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Styling;
using Avalonia.Threading;
using LorveRia.Controller;
using LorveRia.RestCaller;
using LorveRia.Tools;
using LorveRia.Web;
using LorsaRo.DTO.Inscription;
using LorsaRo.Extensions;
using SyleTia.Classes;
using SyleTia.Classes.Extensions;
using SyleTia.Classes.Helper;
using SyleTia.Classes.Platform.Overlay;
using SyleTia.Classes.Printer;
using SyleTia.Controls.UI;

namespace SyleTia.Controls
{
    /// <summary>
    /// Most child controls are lazy properties built on first access from the canvas size. OnKill
    /// releases them, so the next access would build new ones.
    /// </summary>
    public class BelvarioConfirmRDV : BelvarioScrollableElement, IDisposable
    {
        /// <summary>
        /// Font size of every keypad key, whatever the key size.
        /// </summary>
        private const double buttonNUMKbFontSize = 52d;
        /// <summary>
        /// Divisor used throughout for the input row: the text box, the button and the instruction
        /// each get half the canvas height.
        /// </summary>
        private const double WidthHeightFontSizeMultiplicator = 2d;
        /// <summary>
        /// Margin around the text box and the confirm button; it is subtracted twice from the
        /// button's size.
        /// </summary>
        const double MarginTBAndBtn = 5d;
        private PrintFromBrowserManager _printerManager;
        /// <summary>
        /// Built on first use with a four-second minimum delay. OnKill destroys its web view only
        /// if this getter has already run.
        /// </summary>
        public PrintFromBrowserManager PrinterManager
        {
            get
            {
                if (_printerManager == null)
                    _printerManager = new PrintFromBrowserManager()
                    {
                        Mindelayinsecondes = 4,
                    };
                return _printerManager;
            }
            set
            {
                _printerManager = value;
            }
        }
        private int? _PrintTicketIfOK;
        /// <summary>
        /// Read once from the "printticketonok" attribute and cached. A missing, empty or
        /// non-numeric value caches 0. DoConfirmRDV prints only when the value is 1.
        /// </summary>
        public int PrintTicketIfOK
        {
            get
            {
                if (!_PrintTicketIfOK.HasValue)
                {
                    // TryParse guards the Parse that follows, so a value such as "abc" or "99999"
                    // gives 0 instead of throwing.
                    _PrintTicketIfOK = WPFStaticTools.DicEntryExistsAndNotEmpty(base.ScrollableElement_attributes, "printticketonok") && short.TryParse(base.ScrollableElement_attributes["printticketonok"], out _) ? short.Parse(base.ScrollableElement_attributes["printticketonok"]) : 0;
                }
                return _PrintTicketIfOK.Value;
            }
            set
            {
                _PrintTicketIfOK = value;
            }
        }
        private string _minConfirmRDV = string.Empty;
        private string _maxConfirmRDV = string.Empty;
        /// <summary>
        /// The fetched string is cached only when it is not empty, so an empty result is fetched
        /// again on the next call.
        /// </summary>
        public async Task<string> GetMinConfirmRDVAsync()
        {
            if (string.IsNullOrEmpty(_minConfirmRDV))
            {
                _minConfirmRDV = await PlayerApiHelper.GetAppParamValueAsync("MinConfirmRDV", "-1", "");
            }
            return _minConfirmRDV;
        }
        public async Task<string> GetMaxConfirmRDVAsync()
        {
            if (string.IsNullOrEmpty(_maxConfirmRDV))
            {
                _maxConfirmRDV = await PlayerApiHelper.GetAppParamValueAsync("MaxConfirmRDV", "1", "");
            }
            return _maxConfirmRDV;
        }

        public BelvarioConfirmRDV(Dictionary<string, string> canvas_style, Dictionary<string, string> attributes, string id)
            : base(canvas_style, attributes, id)
        {
            // Started without awaiting, so building the control never waits on printer detection.
            _ = PrinterPaperDetector.DetectAndUpdateIfNeededAsync();
        }

        private StackPanel _spBackgroundPopup;

        /// <summary>
        /// A full-screen layer added to the main canvas behind the message card. Its very high
        /// ZIndex puts it above the screen's other content, and tapping it closes the message.
        /// </summary>
        private StackPanel SpBackgroundPopup
        {
            get
            {
                if (_spBackgroundPopup == null)
                {
                    _ = GetDisplayWindow();
                    //Fond semi-transparent pour rendre la popup modale
                    _spBackgroundPopup = new StackPanel
                    {
                        Background = new SolidColorBrush(Colors.White, 0.3),
                        Height = AppContextParams.OriginalScreenHeight,
                        Width = AppContextParams.OriginalScreenWidth,
                        IsVisible = false,
                        Name = TreeHelper.BuildElementName(Name, "_spBackgroundPopup"),
                    };
                    _spBackgroundPopup.ZIndex = 99999999;
                    _spBackgroundPopup.PointerPressed += _spBackgroundPopup_PointerPressed;
                }
                return _spBackgroundPopup;
            }
            set
            {
                _spBackgroundPopup = value;
            }
        }

        private void _spBackgroundPopup_PointerPressed(object sender, PointerPressedEventArgs e)
        {
            ClosePopupMessage();
        }

        /// <summary>
        /// The background is always hidden. The overlay is hidden only when the message card is the
        /// content it shows, because Hide takes no argument and would otherwise also close an open
        /// keypad.
        /// </summary>
        private void ClosePopupMessage()
        {
            SpBackgroundPopup.IsVisible = false;
            if (MessageOuvert)
            {
                GetDisplayWindow()?.BelvarioOverlay?.Hide();
            }
        }

        /// <summary>
        /// Reaction a la fermeture de la carte message par l'overlay: retire aussi le fond de la popup.
        /// </summary>
        private void OnOverlayContentClosed(object? sender, Control content)
        {
            // The overlay raises this for any content it closes, the keypad included. Only the
            // message card should clear the background.
            if (!ReferenceEquals(content, _borderStatePopup))
            {
                return;
            }

            if (_spBackgroundPopup != null && _spBackgroundPopup.IsVisible)
            {
                _spBackgroundPopup.IsVisible = false;
                PlayerErrorHelper.WriteLogInfo("[A-AVA-201] message RDV ferme hors ClosePopupMessage — scrim retire");
            }
        }

        // Abonnement a ContentClosed sur l'overlay de la fenetre actuelle (un par
        // BelvarioConfirmRDV) pour retirer le fond aussi quand l'overlay ferme la carte.
        private BelvarioOverlay? _subscribedOverlay;

        private void SubscribeOverlayClosed()
        {
            BelvarioOverlay? overlay = GetDisplayWindow()?.BelvarioOverlay;
            // At most one subscription at a time. Calling again for the same overlay does nothing,
            // and a new overlay (for example after a window change) takes the subscription over
            // from the old one.
            if (overlay == null || ReferenceEquals(overlay, _subscribedOverlay))
            {
                return;
            }
            if (_subscribedOverlay != null)
            {
                _subscribedOverlay.ContentClosed -= OnOverlayContentClosed;
            }
            overlay.ContentClosed += OnOverlayContentClosed;
            _subscribedOverlay = overlay;
        }

        private AutoAdjustFontSizeTextBlock _txtblockConfMessage;
        /// <summary>
        /// Built together with BorderStatePopup, and each getter reads the other. If this getter
        /// runs first, it calls BorderStatePopup, which calls this getter again. That inner call
        /// finds the border already stored, creates the text block and attaches it. The outer call
        /// then finds the field set, which is why the second null check is needed and why only one
        /// text block is ever created.
        /// </summary>
        private AutoAdjustFontSizeTextBlock TxtBlockConfMessage
        {
            get
            {
                if (_txtblockConfMessage == null)
                {
                    Border borderpopup = this.BorderStatePopup;
                    if (_txtblockConfMessage == null)
                    {
                        _txtblockConfMessage = new AutoAdjustFontSizeTextBlock()
                        {
                            FontFamily = CssFontFamily,
                            FontSize = CssFontsize.FontSizeAdjust(),
                            Foreground = CssFontColor.ToSolidColorBrush(),
                            TextWrapping = TextWrapping.WrapWithOverflow,
                            Width = borderpopup.Width * 0.95,
                            MaxHeight = borderpopup.Height * 0.95,
                            TextTrimming = TextTrimming.None,
                            Margin = new Thickness(2),
                            VerticalAlignment = VerticalAlignment.Center,
                            HorizontalAlignment = HorizontalAlignment.Center,
                            OptimizeFontSize = true,
                            ToBold = true,
                        };
                        borderpopup.Child = _txtblockConfMessage;
                    }
                }
                return _txtblockConfMessage;
            }
            set
            {
                _txtblockConfMessage = value;
            }
        }

        private Border _borderStatePopup;
        /// <summary>
        /// The message card. Its colours come from the CSS background colour, or black when none is
        /// set. The border is half as bright and the gradient runs from the base colour at the top
        /// to 30% brighter at the bottom.
        /// </summary>
        private Border BorderStatePopup
        {
            get
            {
                if (_borderStatePopup == null)
                {
                    System.Drawing.Color backcolor = System.Drawing.Color.Black;
                    if (CssBackColor != null)
                    {
                        backcolor = CssBackColor.Value.ToDrawingColor();
                    }
                    var w = GetDisplayWindow();
                    _borderStatePopup = new Border
                    {
                        CornerRadius = new CornerRadius(5),
                        BorderThickness = new Thickness(1),
                        Width = w.PopUpWith,
                        Height = w.PopUpHeight,
                        VerticalAlignment = VerticalAlignment.Center,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        BorderBrush = new SolidColorBrush(backcolor.ChangeColorBrightness(-0.5f).ToMediaColor(), 1),
                        Background = new LinearGradientBrush
                        {
                            StartPoint = new RelativePoint(0, 0, RelativeUnit.Relative),
                            EndPoint = new RelativePoint(0, 1, RelativeUnit.Relative),
                            GradientStops =
                            [
                                 new(backcolor.ToMediaColor(), 0),
                                 new(backcolor.ChangeColorBrightness(0.3f).ToMediaColor(), 1),
                            ]
                        }
                    };
                    // Stores the border in the field before this call, so the nested
                    // TxtBlockConfMessage getter sees it and does not recurse again.
                    _borderStatePopup.Child = this.TxtBlockConfMessage;
                }
                return _borderStatePopup;
            }
            set
            {
                _borderStatePopup = value;
            }
        }

        /// <summary>
        /// Makes sure the card's tap handler is added only once, however often the message is
        /// shown. OnKill resets it when it removes the handler.
        /// </summary>
        private bool _tapFermetureAbonne;

        // La carte message et le pave numerique sont affiches dans l'overlay de
        // la fenetre ; leur visibilite est entierement pilotee par l'overlay.

        /// <summary>
        /// Probe non destructive: la carte message est-elle sur l'overlay?
        /// </summary>
        private bool MessageOuvert
        {
            // Reads the field, not the property, so probing never builds the card. The null chain
            // gives null when there is no window or overlay, and "== true" turns that into false.
            get { return GetDisplayWindow()?.BelvarioOverlay?.EstAffiche(_borderStatePopup) == true; }
        }

        /// <summary>
        /// Probe: le pave de saisie est-il sur l'overlay?
        /// </summary>
        private bool ClavierOuvert
        {
            // Reads the field, not the property, so probing never builds the keypad.
            get { return GetDisplayWindow()?.BelvarioOverlay?.EstAffiche(_kbNum) == true; }
        }

        /// <summary>
        /// Returns quietly when no window is available. The background is added to the main canvas
        /// only once, the tap handler is added once, and the overlay subscription is refreshed
        /// before the card is shown at its declared size.
        /// </summary>
        private void AfficherMessage()
        {
            MainView? window = GetDisplayWindow();
            if (window == null)
            {
                return;
            }
            //Fond derriere la carte : un tap dessus ferme le message.
            if (!window.BelvaLorCurrentScreen.MainCanvas.ContainsExt(SpBackgroundPopup))
            {
                window.BelvaLorCurrentScreen.MainCanvas.Children.Add(SpBackgroundPopup);
            }
            //Fermeture au tap sur la carte elle-meme.
            if (!_tapFermetureAbonne)
            {
                BorderStatePopup.PointerPressed += MessagePopup_TapFermeture;
                _tapFermetureAbonne = true;
            }
            // Retire aussi le fond quand l'overlay ferme la carte de lui-meme.
            SubscribeOverlayClosed();
            window.BelvarioOverlay?.Show(BorderStatePopup, new BelvarioOverlayOptions { Taille = BelvarioOverlay.TailleDeclaree(BorderStatePopup) });
        }

        /// <summary>
        /// The keypad is resized before each showing, because the text box position and the screen
        /// height can change between openings.
        /// </summary>
        private void AfficherClavier()
        {
            AjusterTailleClavier();
            GetDisplayWindow()?.BelvarioOverlay?.Show(KBNum, new BelvarioOverlayOptions
            {
                Placement = BelvarioOverlayPlacement.SurAncrage,
                AncrageSur = TxtBoxNumTicket,
                Taille = BelvarioOverlay.TailleDeclaree(KBNum),
                // La saisie passe par les touches du pave, pas par la zone:
                // le focus du champ ne doit pas etre pris.
                PrendLeFocus = false,
                // Taper (ou cliquer) hors de la zone de saisie ferme le pave.
                FermerAuClicExterieur = true,
            });
        }

        /// <summary>
        /// Guarded by the probe because Hide takes no argument and would otherwise also close an
        /// open message card.
        /// </summary>
        private void FermerClavier()
        {
            if (ClavierOuvert)
            {
                GetDisplayWindow()?.BelvarioOverlay?.Hide();
            }
        }

        private void MessagePopup_TapFermeture(object? sender, PointerPressedEventArgs e)
        {
            // Marking the event handled keeps the tap from reaching controls under the card.
            ClosePopupMessage();
            e.Handled = true;
        }

        // ==Taille des touches du clavier===============================
        private const int KeypadRows = 4;
        /// <summary>
        /// The keypad has 4 rows of 3 keys: digits 7-9, 4-6 and 1-3, then backspace, 0 and clear.
        /// </summary>
        private const int KeypadColumns = 3;
        /// <summary>
        /// Lower bound passed to the screen-fit computation.
        /// </summary>
        private const double KeypadMinCellSide = 80;
        /// <summary>
        /// Upper bound on a key side. For example, a 971-wide text box gives 323.7 per key, which
        /// is capped to 100.
        /// </summary>
        private const double KeypadMaxCellSide = 100;

        // Derniere taille journalisee: seuls les changements sont ecrits dans le journal.
        private double _lastLoggedKeypadCell = double.NaN;

        /// <summary>
        /// One third of the text box width. Before Initialize gives the box a width, half the
        /// canvas width is used instead. For example, a 1200-wide canvas gives 600 / 3 = 200.
        /// </summary>
        private double PreferredKeypadCellSide()
        {
            return (TxtBoxNumTicket.Width > 0 ? TxtBoxNumTicket.Width : ScrollableElementCanvas.Width / WidthHeightFontSizeMultiplicator) / KeypadColumns;
        }

        /// <summary>
        /// Computes the key side in three steps: the preferred side, capped at the maximum, then
        /// adjusted by OverlayAnchorPlacement.FitCellSide. That call gets the text box's top and
        /// bottom Y in top-level coordinates and the top-level height. The result sets the keypad's
        /// width and height.
        /// </summary>
        private void AjusterTailleClavier()
        {
            double cell = PreferredKeypadCellSide();
            double capped = Math.Min(cell, KeypadMaxCellSide);
            // Reduction pour tenir a l'ecran (A-AVA-311).
            double fitted = capped;
            TopLevel? topLevel = TopLevel.GetTopLevel(TxtBoxNumTicket);
            // When the text box is not yet in a visual tree, there is no top level and the capped
            // size is used as is.
            if (topLevel != null)
            {
                fitted = OverlayAnchorPlacement.FitCellSide(cell, KeypadRows, KeypadMinCellSide, KeypadMaxCellSide,
                    TxtBoxNumTicket.TranslatePoint(new Point(0, 0), topLevel)?.Y ?? 0,
                    TxtBoxNumTicket.TranslatePoint(new Point(0, TxtBoxNumTicket.Bounds.Height), topLevel)?.Y ?? 0,
                    topLevel.Bounds.Height);
            }

            // Logged only when the fit reduces the size, and only when the value differs from the
            // last one logged, so repeated openings at the same size write one line.
            if (fitted < capped && fitted != _lastLoggedKeypadCell)
            {
                _lastLoggedKeypadCell = fitted;
                PlayerErrorHelper.WriteLogInfo($"[BelvarioConfirmRDV] pave numerique reduit pour tenir a l'ecran (A-AVA-311) : touche {Math.Round(capped)} -> {Math.Round(fitted)} (ecran {Math.Round(topLevel?.Bounds.Height ?? 0)})");
            }
            KBNum.Width = fitted * KeypadColumns;
            KBNum.Height = fitted * KeypadRows;
        }

        // ==Clavier de saisie du code RDV==================================
        private UniformGrid _kbNum;
        /// <summary>
        /// Built at the capped preferred size. AjusterTailleClavier corrects it each time the
        /// keypad is shown.
        /// </summary>
        private UniformGrid KBNum
        {
            get
            {
                if (_kbNum == null)
                {
                    // initialisation du KB a la taille configuree pour tenir
                    // dans l'overlay
                    double cell = Math.Min(PreferredKeypadCellSide(), KeypadMaxCellSide);
                    _kbNum = new UniformGrid
                    {
                        Rows = KeypadRows,
                        Columns = KeypadColumns,
                        Width = cell * KeypadColumns,
                        Height = cell * KeypadRows,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Center
                    };
                    //populate grid with buttons
                    for (int i = 2; i >= 0; i--)
                    {
                        int o = (i * 3) + 1;
                        for (int j = 0; j < 3; j++)
                        {
                            _kbNum.Children.Add(PopulateGridPos(i, j, Convert.ToString(o + j)));
                        }
                    }
                    // The last row holds the two action keys around 0. Their symbols are matched
                    // in PopulateGridPos, which gives these keys a tag and an icon.
                    _kbNum.Children.Add(PopulateGridPos(3, 0, "⬅"));
                    _kbNum.Children.Add(PopulateGridPos(3, 1, "0"));
                    _kbNum.Children.Add(PopulateGridPos(3, 2, "❌"));
                }
                return _kbNum;
            }
            set
            {
                _kbNum = value;
            }
        }

        private WrapPanel _lv_Confirmation;
        /// <summary>
        /// Holds the instruction text and the input row. It is sized to the whole canvas and wraps
        /// them horizontally.
        /// </summary>
        private WrapPanel Lv_Confirmation
        {
            get
            {
                if (_lv_Confirmation == null)
                {
                    _lv_Confirmation = new WrapPanel
                    {
                        Orientation = Orientation.Horizontal,
                        VerticalAlignment = VerticalAlignment.Center,
                        Width = ScrollableElementCanvas.Width,
                        Height = ScrollableElementCanvas.Height,
                    };
                }
                return _lv_Confirmation;
            }
            set
            {
                _lv_Confirmation = value;
            }
        }

        private StackPanel _spTextBoxTicket;
        /// <summary>
        /// Horizontal row that holds the text box and the confirm button, half the canvas height
        /// tall.
        /// </summary>
        private StackPanel SpTextBoxTicket
        {
            get
            {
                if (_spTextBoxTicket == null)
                {
                    _spTextBoxTicket = new StackPanel
                    {
                        Orientation = Orientation.Horizontal,
                        Height = ScrollableElementCanvas.Height / WidthHeightFontSizeMultiplicator
                    };
                }
                return _spTextBoxTicket;
            }
            set
            {
                _spTextBoxTicket = value;
            }
        }

        private TextBox _txtBoxNumTicket;
        /// <summary>
        /// Entry field for the code. The system input method is disabled so that typing goes
        /// through the on-screen keypad or a physical keyboard. The hover and focus background
        /// resources are forced to white to match the Background setting. The text is limited to 15
        /// characters.
        /// </summary>
        private TextBox TxtBoxNumTicket
        {
            get
            {
                if (_txtBoxNumTicket == null)
                {
                    _txtBoxNumTicket = new TextBox
                    {
                        Cursor= new Cursor(StandardCursorType.Hand),
                        Height = ScrollableElementCanvas.Height / WidthHeightFontSizeMultiplicator,
                        MaxHeight = ScrollableElementCanvas.Height / WidthHeightFontSizeMultiplicator,
                        VerticalContentAlignment = VerticalAlignment.Center,
                        Margin = new Thickness(MarginTBAndBtn),
                        FontSize = (int)(ScrollableElementCanvas.Height / WidthHeightFontSizeMultiplicator * 0.7f), //Force la police du champ de saisie
                        MaxLength = 15,
                        Background = Brushes.White,
                    };
                    _txtBoxNumTicket.Resources["TextControlBackgroundPointerOver"] = Brushes.White;
                    _txtBoxNumTicket.Resources["TextControlBackgroundFocused"] = Brushes.White;
                    InputMethod.SetIsInputMethodEnabled(_txtBoxNumTicket, false);
                    ScrollViewer.SetVerticalScrollBarVisibility(_txtBoxNumTicket, ScrollBarVisibility.Hidden);
                    _txtBoxNumTicket.GotFocus += TxtBoxNumTicket_GotFocus;
                    _txtBoxNumTicket.LostFocus += TxtBoxNumTicket_LostFocus;
                    _txtBoxNumTicket.PointerReleased += TxtBoxNumTicket_PointerReleased;
                    // Handles TextInput to reject non-digits and to treat Enter as a confirm.
                    _txtBoxNumTicket.TextInput += TxtBoxNumTicket_PreviewTextInput;
                }
                return _txtBoxNumTicket;
            }
            set
            {
                _txtBoxNumTicket = value;
            }
        }

        private AutoAdjustFontSizeTextBlock _textblockInstruction;
        /// <summary>
        /// The text comes from the "RDVSaisir" translation. The TryGetTrad result is not checked,
        /// so whatever the out value holds is shown.
        /// </summary>
        private AutoAdjustFontSizeTextBlock TextBlockInstruction
        {
            get
            {
                if (_textblockInstruction == null)
                {
                    CustomPlayerTrad.TryGetTrad("RDVSaisir", out string entertickeninfos);
                    _textblockInstruction = new AutoAdjustFontSizeTextBlock()
                    {
                        Text = entertickeninfos,
                        FontFamily = base.FontFamily,
                        FontSize = CssFontsize,
                        Foreground = CssFontColor.ToSolidColorBrush(),
                        MaxWidth = ScrollableElementCanvas.Width,
                        MaxHeight = ScrollableElementCanvas.Height / WidthHeightFontSizeMultiplicator,
                        TextWrapping = TextWrapping.WrapWithOverflow,
                        TextTrimming = TextTrimming.None,
                        Padding = new Thickness(5),
                        OptimizeFontSize = true,
                    };
                }
                return _textblockInstruction;
            }
            set
            {
                _textblockInstruction = value;
            }
        }

        private Button _btnConfirm;
        /// <summary>
        /// The size is derived from the canvas, with each value clamped at 0. For example, on a
        /// 1200x200 canvas the height is 200 / 2 - 10 = 90 and the width is 1200 / 6 - 10 = 190.
        /// </summary>
        private Button BtnConfirm
        {
            get
            {
                if (_btnConfirm == null)
                {
                    _btnConfirm = new Button
                    {
                        Content = GetIconImage("fa-check", CssFontColor.ToSolidColorBrush()),
                        Background = Brushes.Transparent,
                        BorderThickness = new Thickness(0),
                        Margin = new Thickness(MarginTBAndBtn),
                        Cursor = new Cursor(StandardCursorType.Hand),
                        Height = Math.Max(0, ScrollableElementCanvas.Height / WidthHeightFontSizeMultiplicator - (MarginTBAndBtn * 2)),
                        Width = Math.Max(0, ScrollableElementCanvas.Width / 6 - (MarginTBAndBtn * 2)),
                        MaxHeight = Math.Max(0, TxtBoxNumTicket.MaxHeight - (MarginTBAndBtn * 2)),
                    };
                    _btnConfirm.Classes.Add("flatBtn");
                    _btnConfirm.Click += BtnConfirm_Click;
                }
                return _btnConfirm;
            }
            set
            {
                _btnConfirm = value;
            }
        }

        protected override void Initialize()
        {
            base.Initialize();
            // The text box takes the row width left after the button plus 10% and 20 more. On a
            // 1200-wide canvas with a 190-wide button: 1200 - 209 - 20 = 971. This width also
            // drives the keypad key size.
            TxtBoxNumTicket.Width = ScrollableElementCanvas.Width - (BtnConfirm.Width * 1.1) - 20;
            // The containers are emptied before being filled, because a control can have only one
            // parent. Without this, a second Initialize would try to add the same text box, button
            // and panels again.
            TextLayoutReleaseHelper.ClearChildrenReleasingText(Lv_Confirmation);
            TextLayoutReleaseHelper.ClearChildrenReleasingText(SpTextBoxTicket);
            SpTextBoxTicket.Children.Add(TxtBoxNumTicket);
            SpTextBoxTicket.Children.Add(BtnConfirm);
            Lv_Confirmation.Children.Add(TextBlockInstruction);
            Lv_Confirmation.Children.Add(SpTextBoxTicket);
            TextLayoutReleaseHelper.ClearChildrenReleasingText(ScrollableElementCanvas);
            ScrollableElementCanvas.Children.Add(Lv_Confirmation); //Ajoute la liste au canvas de la liste // Adds the list to the list canvas
        }

        /// <summary>
        /// Only the last character is tested. A non-digit is blocked by marking it handled. When
        /// that character is Enter and the trimmed text has more than three characters,
        /// confirmation starts as if the button were clicked.
        /// </summary>
        private void TxtBoxNumTicket_PreviewTextInput(object? sender, TextInputEventArgs e)
        {
            if (!char.IsDigit(e.Text, e.Text.Length - 1))
            {
                if (e.Text == "\r" && TxtBoxNumTicket.TextOrEmpty().Trim().Length > 3)
                {
                    BtnConfirm_Click(BtnConfirm, new RoutedEventArgs());
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Posted at Background priority so that it runs after focus has moved. The keypad stays
        /// open when the overlay shows it and its native window is active.
        /// </summary>
        private void TxtBoxNumTicket_LostFocus(object? sender, RoutedEventArgs e)
        {
            // Différer la fermeture pour laisser le focus se mettre à jour
            Dispatcher.UIThread.Post(() =>
            {
                // Ne ferme pas si le pave est affiche et que sa fenetre native est active.
                BelvarioOverlay? overlay = GetDisplayWindow()?.BelvarioOverlay;
                if (overlay?.EstAffiche(_kbNum) == true && overlay.FenetreNativeEstActive)
                {
                    return;
                }
                FermerClavier();
            }, DispatcherPriority.Background);
        }

        /// <summary>
        /// A focus change with no navigation method (focus set from code rather than by the user)
        /// does not open the keypad. Any other focus change closes a shown message and opens the
        /// keypad if it is not already open.
        /// </summary>
        private void TxtBoxNumTicket_GotFocus(object? sender, RoutedEventArgs e)
        {
            if (e is FocusChangedEventArgs fc && fc.NavigationMethod == NavigationMethod.Unspecified)
            {
                return;
            }
            ClosePopupMessage();
            // Le focus du champ ouvre aussi le pave.
            if (!ClavierOuvert)
            {
                AfficherClavier();
            }
        }

        /// <summary>
        /// A tap works even when the box already has focus and GotFocus does not fire, so the
        /// keypad can be reopened after an outside click closed it.
        /// </summary>
        private void TxtBoxNumTicket_PointerReleased(object? sender, PointerReleasedEventArgs e)
        {
            ClosePopupMessage();
            if (!ClavierOuvert)
            {
                AfficherClavier();
            }
        }

        /// <summary>
        /// Style de survol/clic des touches: la pseudo-classe cible le
        /// contentPresenter du template du bouton.
        /// </summary>
        private static Style KeypadHoverStyle(string pseudoClass, Color background)
        {
            // The background is set on the button template's PART_ContentPresenter for the given
            // pseudo-class, so hover and press colours apply to what is actually drawn.
            Style style = new Style(x => x.OfType<Button>().Class(pseudoClass).Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"));
            style.Setters.Add(new Setter(ContentPresenter.BackgroundProperty, new SolidColorBrush(background)));
            return style;
        }

        /// <summary>
        /// Builds one key. The keys cannot take focus, so pressing them leaves focus in the text
        /// box and does not trigger its LostFocus closing. Backspace and clear get their own
        /// colours, a Tag holding their symbol and an icon as content.
        /// </summary>
        private Button PopulateGridPos(int row, int col, string btnTxt)
        {
            Button newBtn = new Button
            {
                Content = btnTxt,
                Focusable = false,
                Cursor = new Cursor(StandardCursorType.Hand),
                FontSize = buttonNUMKbFontSize,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
                HorizontalContentAlignment = HorizontalAlignment.Center,
                VerticalContentAlignment = VerticalAlignment.Center,
                Margin = new Thickness(3),
                Background = Brushes.White,
                BorderBrush = new SolidColorBrush(Color.FromRgb(176, 182, 191), 1),
                BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(8),
                Styles =
                {
                    KeypadHoverStyle(":pointerover", Color.FromRgb(245, 245, 245)),
                    KeypadHoverStyle(":pressed", Color.FromRgb(224, 224, 224)),
                },
                Padding = new Thickness(0)
            };
            newBtn.Click += NummericKBButton_Click;

            //Add colors / title for the action buttons
            if (btnTxt == "⬅")
            {
                newBtn.Background = Brushes.Yellow;
                // The grey hover styles set in the initializer are replaced with yellow ones for
                // backspace.
                newBtn.Styles.Clear();
                newBtn.Styles.Add(KeypadHoverStyle(":pointerover", Color.FromRgb(255, 241, 118)));
                newBtn.Styles.Add(KeypadHoverStyle(":pressed", Color.FromRgb(230, 211, 0)));
                newBtn.Tag = "⬅";
                newBtn.Content = new UI.FaIcon
                {
                    Value = "fa-LongArrowLeft",
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Stretch
                };
            }
            if (btnTxt == "❌")
            {
                newBtn.Background = Brushes.Red;
                // Same replacement with red hover styles for clear.
                newBtn.Styles.Clear();
                newBtn.Styles.Add(KeypadHoverStyle(":pointerover", Color.FromRgb(255, 89, 89)));
                newBtn.Styles.Add(KeypadHoverStyle(":pressed", Color.FromRgb(204, 0, 0)));
                newBtn.Tag = "❌";
                newBtn.Content = new UI.FaIcon
                {
                    Value = "fa-Remove",
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Stretch
                };
            }
            return newBtn;
        }

        /// <summary>
        /// Action keys are recognised by their icon content and then by Tag. Digit keys append
        /// their text. Backspace drops the last character, so "1234" becomes "123", and an empty
        /// box stays empty.
        /// </summary>
        private void NummericKBButton_Click(object? sender, RoutedEventArgs e)
        {
            var button = (Button)e.Source;
            if (button.Content is UI.FaIcon)
            {
                var tagStr = button.Tag?.ToString();
                if (tagStr == "❌")
                {
                    TxtBoxNumTicket.Text = string.Empty;
                }
                else if (tagStr == "⬅")
                {
                    var current = TxtBoxNumTicket.Text;
                    if (!string.IsNullOrEmpty(current))
                        current = current[..^1];
                    TxtBoxNumTicket.Text = current;
                }
            }
            else
            {
                TxtBoxNumTicket.Text += button.Content?.ToString();
            }

            // Avalonia TextBox n'ecrase plus la selection au focus: il faut
            // forcer le curseur en fin de texte apres chaque modification
            SetCaretAtEnd(TxtBoxNumTicket);
        }

        /// <summary>
        /// The caret and an empty selection are both placed at the text length, so the next typed
        /// character goes at the end.
        /// </summary>
        private static void SetCaretAtEnd(TextBox tb)
        {
            int len = tb.Text?.Length ?? 0;
            tb.CaretIndex = len;
            tb.SelectionStart = len;
            tb.SelectionEnd = len;
        }

        /// <summary>
        /// Runs both from the button and from Enter in the text box. Blank input only clears any
        /// previous message text. Otherwise spaces are removed, so " 12 34 " becomes "1234", and
        /// the button is disabled while the request runs. Afterwards the box is cleared, even when
        /// confirmation threw.
        /// </summary>
        private async void BtnConfirm_Click(object? sender, RoutedEventArgs e)
        {
            // Marked handled so the click does not bubble further.
            e.Handled = true;
            string txt = TxtBoxNumTicket.TextOrEmpty();
            if (string.IsNullOrWhiteSpace(txt))
            {
                if (_txtblockConfMessage != null)
                    _txtblockConfMessage.Text = string.Empty;
                return;
            }
            string ticketCodeTyped = txt.Trim().Replace(" ", string.Empty);

            if (_btnConfirm != null)
                _btnConfirm.IsEnabled = false;
            try
            {
                // Both the button and the clearing of the box depend on awaiting the whole
                // confirmation, including the message display delay.
                await DoConfirmRDV(ticketCodeTyped);
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("BelvarioConfirmRDV.BtnConfirm_Click EXCEPTION", ex);
            }
            finally
            {
                // The finally block turns the button back on even after an exception.
                if (_btnConfirm != null)
                    _btnConfirm.IsEnabled = true;
            }

            if (_txtBoxNumTicket != null)
                _txtBoxNumTicket.Text = string.Empty;
        }

        /// <summary>
        /// Appelle la confirmation de RDV et affiche le message résultat en
        /// popup modale pendant le délai retourné.
        /// </summary>
        private async Task DoConfirmRDV(string ticketCodeTyped)
        {
            // Runs in four steps: the server call, then the message text and display delay for the
            // return code, then an optional ticket print, then the timed popup on the UI thread.
            string? messageconf;
            int maxdelayinms;
            // A new default response is kept when the call throws, so CodeRetour can still be set
            // below.
            ConfirmRDVResponse resultrest = new();

            try
            {
                resultrest = await Inscription.ConfirmAsync(AppContextParams.ServerRoot, ticketCodeTyped, AppContextParams.IDSite, AppContextParams.IDCompte);
                HttpConnectionWatcher.Instance.TriggerHttpEvent(new HttpConnectionWatcherProcessEventArgs
                {
                    IsSuccessful = true,
                    Url = "ConfirmRDV",
                    CompletionTime = DateTime.UtcNow
                });
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("BelvarioConfirmRDV.DoConfirmRDV ERROR", ex);
                // A failed call is reported with return code -2, so the user still gets a message
                // for it.
                resultrest.CodeRetour = -2;
                HttpConnectionWatcher.Instance.TriggerHttpEvent(new HttpConnectionWatcherProcessEventArgs
                {
                    IsSuccessful = false,
                    Url = "ConfirmRDV",
                    CompletionTime = DateTime.UtcNow
                });
            }

            // This is the default display time of the result popup.
            // GetMessageConfirmationRendezVous sets it for the return code.
            maxdelayinms = 5000;
            string strminwaitconfirm = await GetMinConfirmRDVAsync();
            string strmaxwaitconfirm = await GetMaxConfirmRDVAsync();
            // maxdelayinms is an out parameter here, so this call decides the popup duration.
            messageconf = SharedInscriptionController.GetMessageConfirmationRendezVous(strminwaitconfirm, strmaxwaitconfirm, ticketCodeTyped, resultrest.CodeRetour, AppContextParams.Ci, out maxdelayinms);

            // Printing needs a return code of 1, the printticketonok attribute set to 1 and a
            // positive ticket id. It runs without awaiting, so the message shows at once.
            if (resultrest.CodeRetour == 1 && PrintTicketIfOK == 1 && resultrest.TicketID > 0)
            {
                string ticketUrl = resultrest.TicketID.BuildPrintTicketUrl(Id.StrUrlEncode());
                AsyncUtil.FireAndForget(() => PrinterManager.LaunchPrintingProcessAsync(ticketUrl));
            }

            if (!string.IsNullOrEmpty(messageconf))
            {
                await Dispatcher.UIThread.InvokeAsync(() =>
                {
                    // Control properties must be changed on the UI thread, because this method can
                    // resume elsewhere.
                    TxtBlockConfMessage.Text = messageconf;
                    //Active le fond derriere la popup pour la rendre modale
                    SpBackgroundPopup.IsVisible = true;
                    AfficherMessage();
                }, DispatcherPriority.Normal, WPFCommon.ApplicationCancelTokenSource.Token);
                try
                {
                    // ConfigureAwait(false) lets the delay continue off the UI thread, so closing
                    // is dispatched back to it. The popup closes only if it is still open, because
                    // a tap may have closed it already.
                    await Task.Delay(maxdelayinms, WPFCommon.ApplicationCancelTokenSource.Token).ConfigureAwait(false);
                    await Dispatcher.UIThread.InvokeAsync(() =>
                    {
                        if (MessageOuvert)
                            ClosePopupMessage();
                    }, DispatcherPriority.Normal, WPFCommon.ApplicationCancelTokenSource.Token);
                }
                catch (OperationCanceledException) { }
                catch (Exception ex)
                {
                    PlayerErrorHelper.SendError("BelvarioConfirmRDV.BtnConfirm_Click CATCHED", ex);
                }
            }
        }

        /// <summary>
        /// The order matters. The overlay probes compare against _borderStatePopup and _kbNum, so
        /// overlays must be hidden before those fields are cleared. Handlers are removed before
        /// each field is cleared.
        /// </summary>
        protected override void OnKill()
        {
            MainView? window = GetDisplayWindow();

            // --- Désabonnement des handlers d'instance ---
            if (_subscribedOverlay != null)
            {
                _subscribedOverlay.ContentClosed -= OnOverlayContentClosed;
                _subscribedOverlay = null;
            }
            if (_tapFermetureAbonne && _borderStatePopup != null)
            {
                _borderStatePopup.PointerPressed -= MessagePopup_TapFermeture;
                _tapFermetureAbonne = false;
            }

            // --- Fermeture des overlays (silencieuse si non affichées) ---
            if (MessageOuvert || ClavierOuvert)
            {
                // One Hide call covers both cases, because the overlay shows one content at a time
                // here.
                window?.BelvarioOverlay?.Hide();
            }

            // --- Retrait du fond SpBackgroundPopup ---
            if (_spBackgroundPopup != null && window != null)
            {
                // The background is detached only if it is still on the current screen's canvas.
                if (window.BelvaLorCurrentScreen?.MainCanvas?.ContainsExt(_spBackgroundPopup) == true)
                {
                    _spBackgroundPopup.PointerPressed -= _spBackgroundPopup_PointerPressed;
                    window.BelvaLorCurrentScreen.MainCanvas.Children.RemoveUIElementMB(_spBackgroundPopup);
                }
            }

            // --- WebView d'impression ---
            if (_printerManager != null)
            {
                // Only a print manager that has already been built is destroyed, so Kill never
                // creates one.
                _printerManager.DestroyWebView();
            }

            // --- Helpers lazy : pas de reconstruction après Kill ---
            _spBackgroundPopup = null;
            _spTextBoxTicket = null;

            // --- Champ de saisie : désabonnement avant libération ---
            if (_txtBoxNumTicket != null)
            {
                _txtBoxNumTicket.GotFocus -= TxtBoxNumTicket_GotFocus;
                _txtBoxNumTicket.LostFocus -= TxtBoxNumTicket_LostFocus;
                _txtBoxNumTicket.PointerReleased -= TxtBoxNumTicket_PointerReleased;
                _txtBoxNumTicket.TextInput -= TxtBoxNumTicket_PreviewTextInput;
                _txtBoxNumTicket = null;
            }

            // --- Bouton de confirmation ---
            if (_btnConfirm != null)
            {
                _btnConfirm.Click -= BtnConfirm_Click;
                _btnConfirm = null;
            }

            // --- Texte d'instruction ---
            _textblockInstruction = null;

            // --- Texte du message de confirmation (popup) ---
            _txtblockConfMessage = null;

            // --- Carte message ---
            _borderStatePopup = null;

            // --- Clavier numérique : désabonner les touches avant libération ---
            if (_kbNum != null)
            {
                // Each key's click handler is removed before the grid is emptied.
                foreach (Control child in _kbNum.Children)
                {
                    if (child is Button btn)
                    {
                        btn.Click -= NummericKBButton_Click;
                    }
                }
                TextLayoutReleaseHelper.ClearChildrenReleasingText(_kbNum);
                _kbNum = null;
            }

            // --- Liste de confirmation : retrait des enfants avant release ---
            if (_lv_Confirmation is Avalonia.Controls.WrapPanel lvConf)
            {
                TextLayoutReleaseHelper.ClearChildrenReleasingText(lvConf);
                _lv_Confirmation = null;
            }
        }
    }
}
