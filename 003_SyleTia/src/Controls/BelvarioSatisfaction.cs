/*
 * Shows a satisfaction survey: a question, a row of stars, smiley faces or labelled buttons, an
 * optional comment box with a submit button, and a thanks panel that replaces the survey after a
 * vote. The UI is built once on the first Loaded event, sized from the element canvas and
 * configured from the element's attributes. Hovering an item previews the highlight, and pressing
 * one stores the rating in `_selectedRating`. The vote is sent right away, or on submit when
 * comments are enabled; the thanks panel then shows and a timer brings the survey back. While the
 * comment box has focus, a floating on-screen keyboard or the system input pane is tracked and the
 * widget is shifted up so the box stays visible; OnKill undoes all subscriptions.
 */
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Platform;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Threading;
using SyleTia.Classes;
using SyleTia.Classes.Extensions;
using SyleTia.Classes.Helper;
using SyleTia.Classes.Platform.Keyboard;
using SyleTia.Controls.UI;
using SyleTia.VirtualKeyboard.LogicalKeys;
using SyleTia.VirtualKeyboard.Controls;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyleTia.Controls
{
    public class BelvarioSatisfaction : BelvarioScrollableElement, IDisposable
    {
        /// <summary>
        /// Both brushes are built lazily by GetActiveBrush and GetInactiveBrush and cached, so the
        /// first call fixes their colour until OnKill clears them.
        /// </summary>
        private Avalonia.Media.IBrush _activeBrush;
        private Avalonia.Media.IBrush _inactiveBrush;

        /// <summary>
        /// 1-based rating currently chosen; 0 means nothing is chosen yet, and the submit paths
        /// ignore that value.
        /// </summary>
        private int _selectedRating;
        /// <summary>
        /// One-shot timer that returns from the thanks panel to the survey; at most one exists at a
        /// time.
        /// </summary>
        private DispatcherTimer _resetTimer;

        private StackPanel _ratingPanel;
        private StackPanel _ratingRow;
        private Grid _thanksPanel;
        private TextBox _commentBox;
        private Button _submitBtn;
        private Grid _commentRow;
        /// <summary>
        /// Rating borders in display order, so index j holds rating value j + 1; HighlightUpTo
        /// relies on this order.
        /// </summary>
        private List<Border> _ratingItems = new List<Border>();

        /// <summary>
        /// Set only while the comment box has focus and a top-level input pane exists; its non-null
        /// value also stops OnCommentGotFocus from subscribing twice.
        /// </summary>
        private Avalonia.Controls.Platform.IInputPane _inputPane;
        /// <summary>
        /// Created on first focus of the comment box when no native keyboard is available, then
        /// reused on later focuses.
        /// </summary>
        private FloatingTouchScreenKeyboard _touchKeyboard;

        /// <summary>
        /// Minimum gap kept between the bottom of the comment area and the top of the system
        /// keyboard when lifting the widget; also reused as the submit button's horizontal padding.
        /// </summary>
        private const double KeyboardGapDip = 12.0;

        public BelvarioSatisfaction(Dictionary<string, string> canvas_style, Dictionary<string, string> attributes, string id)
            : base(canvas_style, attributes, id)
        {
        }

        /// <summary>
        /// Looks up a language-specific attribute first, then the plain one, then the fallback.
        /// With Lng "fr-FR" and baseKey "question", the language part "fr" gives the key
        /// "question_fr"; if that is missing or empty, "question" is tried. Returned values are
        /// trimmed, and empty values count as missing.
        /// </summary>
        private string ResolveLocalizedAttr(string baseKey, string fallback = null)
        {
            string lng = AppContextParams.Lng;
            if (!string.IsNullOrEmpty(lng))
            {
                string lang = lng.Split('-')[0].Trim().ToLowerInvariant();
                if (!string.IsNullOrEmpty(lang))
                {
                    if (ScrollableElement_attributes.TryGetValue(baseKey + "_" + lang, out string localized) && !string.IsNullOrEmpty(localized))
                    {
                        return localized.Trim();
                    }
                }
            }
            if (ScrollableElement_attributes.TryGetValue(baseKey, out string val) && !string.IsNullOrEmpty(val))
            {
                return val.Trim();
            }
            return fallback;
        }

        /// <summary>
        /// Lowercased display mode; only "buttons" and "smiley" are checked elsewhere, so any other
        /// value, or no value, draws stars.
        /// </summary>
        private string Mode { get { return ScrollableElement_attributes.TryGetValue("mode", out string v) && !string.IsNullOrEmpty(v) ? v.ToLower().Trim() : "stars"; } }
        /// <summary>
        /// Only the value 3 is honoured; any other number, or text that is not a number, gives a
        /// scale of 5.
        /// </summary>
        private int Scale { get { if (ScrollableElement_attributes.TryGetValue("scale", out string v) && int.TryParse(v, out int n) && n == 3) { return 3; } return 5; } }
        private string Question { get { return ResolveLocalizedAttr("question", "Comment évaluez-vous ce service ?"); } }
        private string ThanksMessage { get { return ResolveLocalizedAttr("thanksmessage", "Merci !"); } }
        /// <summary>
        /// Seconds the thanks panel stays visible; zero, negative or unparsable values fall back to
        /// 6.
        /// </summary>
        private int ResetTimeout { get { return ScrollableElement_attributes.TryGetValue("timeout", out string v) && int.TryParse(v, out int n) && n > 0 ? n : 6; } }
        /// <summary>
        /// bool.TryParse accepts "true" or "false" in any letter case; any other text, or no
        /// attribute, leaves comments off.
        /// </summary>
        private bool ShowComment { get { return ScrollableElement_attributes.TryGetValue("showcomment", out string v) && bool.TryParse(v, out bool b) ? b : false; } }

        /// <summary>
        /// The "colorclock" attribute, when present, sets the highlight colour; otherwise the
        /// element's font colour is used.
        /// </summary>
        private Avalonia.Media.IBrush GetActiveBrush()
        {
            if (_activeBrush != null) { return _activeBrush; }
            if (ScrollableElement_attributes.TryGetValue("colorclock", out string clockColor) && !string.IsNullOrEmpty(clockColor))
            {
                _activeBrush = new SolidColorBrush(ColorsExtension.GetMediaColorFromString(clockColor));
            }
            else
            {
                _activeBrush = CssFontColor.ToSolidColorBrush();
            }
            return _activeBrush;
        }

        /// <summary>
        /// The inactive brush keeps the font colour's RGB with an alpha of 217. If reading that
        /// colour throws, the active brush is reused, so the inactive and active states then look
        /// the same.
        /// </summary>
        private Avalonia.Media.IBrush GetInactiveBrush()
        {
            if (_inactiveBrush != null) { return _inactiveBrush; }
            try
            {
                var active = CssFontColor;
                _inactiveBrush = new SolidColorBrush(Color.FromArgb(217, active.R, active.G, active.B));
            }
            catch
            {
                _inactiveBrush = GetActiveBrush();
            }
            return _inactiveBrush;
        }

        /// <summary>
        /// The UI is built in the Loaded handler rather than here; the handler detaches itself so
        /// BuildUI runs only on the first load.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            this.Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.Loaded -= OnLoaded;
            BuildUI();
        }

        /// <summary>
        /// Rebuilds everything from scratch. The old canvas children, the item list and the
        /// selection are cleared first, so a second call does not stack a second survey on top of
        /// the first.
        /// </summary>
        private void BuildUI()
        {
            TextLayoutReleaseHelper.ClearChildrenReleasingText(ScrollableElementCanvas);
            _ratingItems.Clear();
            _selectedRating = 0;
            double w = ScrollableElementCanvas.Width;
            double h = ScrollableElementCanvas.Height;

            // A single grid cell holds both the rating panel and the thanks panel, so they
            // overlap; visibility decides which one shows.
            var layoutPanel = new Grid
            {
                Width = w,
                Height = h
            };
            Canvas.SetLeft(layoutPanel, 0);
            Canvas.SetTop(layoutPanel, 0);
            ScrollableElementCanvas.Children.Add(layoutPanel);

            _ratingPanel = new StackPanel
            {
                Orientation = Orientation.Vertical,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(8)
            };
            layoutPanel.Children.Add(_ratingPanel);

            var questionText = new TextBlock
            {
                Text = Question,
                Foreground = CssFontColor.ToSolidColorBrush(),
                FontFamily = CssFontFamily ?? FontFamilyResolver.Default,
                FontSize = Math.Max(CssFontsize * 0.8, 14),
                TextWrapping = TextWrapping.Wrap,
                TextAlignment = TextAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center,
                Margin = new Thickness(0, 0, 0, h * 0.05)
            };
            _ratingPanel.Children.Add(questionText);

            _ratingRow = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Center
            };
            // Leaving the whole row, not a single item, restores the highlight to the committed
            // rating. Gaps between items therefore do not flicker the preview.
            _ratingRow.PointerExited += OnRatingRowPointerExited;
            _ratingPanel.Children.Add(_ratingRow);

            bool isButtons = Mode == "buttons";
            bool isSmiley = Mode == "smiley";
            string[] buttonLabels = isButtons ? GetButtonLabels() : null;

            // Each slot's width in units of itemSize: a button is 1.6 wide plus two 0.08 margins,
            // giving 1.76; a star or smiley is 1 plus margins, giving 1.16.
            double slotWidthFactor = isButtons ? 1.76 : 1.16;
            // Item size is the smaller of the width share and 32% of the height. For example, w =
            // 600, h = 200 and five stars give 600 / (5 × 1.16 + 0.5) ≈ 95.2 against 64, so 64 is
            // used. The next line then enforces a floor of 24 for buttons or 30 for icons.
            double itemSize = Math.Min((w / ((Scale * slotWidthFactor) + 0.5)), h * 0.32);
            itemSize = Math.Max(itemSize, isButtons ? 24 : 30);

            for (int i = 0; i < Scale; i++)
            {
                int value = i + 1;
                Control iconCtrl;
                if (isButtons)
                {
                    // GetButtonLabels always returns exactly Scale entries, so indexing by i stays
                    // in range.
                    string label = buttonLabels[i];
                    double fs = FontSizeOptimizerHelper.CalcFontSizeForWidth(label, CssFontFamily ?? FontFamilyResolver.Default, FontWeight.SemiBold, itemSize * 0.45, itemSize * 1.5);
                    iconCtrl = new TextBlock
                    {
                        Text = label,
                        FontFamily = CssFontFamily ?? FontFamilyResolver.Default,
                        FontSize = fs,
                        FontWeight = FontWeight.SemiBold,
                        Foreground = GetInactiveBrush(),
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Center,
                        TextAlignment = TextAlignment.Center,
                        TextWrapping = TextWrapping.NoWrap
                    };
                }
                else
                {
                    string iconValue = isSmiley ? GetSmileyIcon(i) : "fa-star";
                    iconCtrl = new FaIcon
                    {
                        Value = iconValue,
                        Foreground = GetInactiveBrush(),
                        Width = itemSize * 0.65,
                        Height = itemSize * 0.65,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Center
                    };
                }

                // Tag carries the 1-based rating value that the pointer handlers read back. The
                // transparent background lets the whole border area receive pointer input, not
                // only the glyph.
                var item = new Border
                {
                    Width = isButtons ? itemSize * 1.6 : itemSize,
                    Height = itemSize,
                    Child = iconCtrl,
                    Cursor = new Avalonia.Input.Cursor(StandardCursorType.Hand),
                    Margin = new Thickness(itemSize * 0.08, 0, itemSize * 0.08, 0),
                    Tag = value,
                    Background = Brushes.Transparent,
                    BorderBrush = isButtons ? GetInactiveBrush() : null,
                    BorderThickness = isButtons ? new Thickness(1.5) : new Thickness(0),
                    CornerRadius = isButtons ? new CornerRadius(6) : new CornerRadius(0)
                };
                item.PointerEntered += OnRatingPointerEntered;
                item.PointerPressed += OnRatingPointerPressed;
                _ratingItems.Add(item);
                _ratingRow.Children.Add(item);
            }

            // The comment row is built only when comments are enabled; all later uses of
            // `_commentBox`, `_commentRow` and `_submitBtn` check for null.
            if (ShowComment)
            {
                _commentRow = new Grid
                {
                    Width = w * 0.85,
                    ColumnDefinitions = new ColumnDefinitions("*,Auto"),
                    HorizontalAlignment = HorizontalAlignment.Center,
                    Margin = new Thickness(0, h * 0.04, 0, h * 0.02)
                };
                _ratingPanel.Children.Add(_commentRow);

                _commentBox = new TextBox
                {
                    MaxLength = 500,
                    AcceptsReturn = false,
                    TextWrapping = TextWrapping.Wrap,
                    MinHeight = h * 0.16,
                    Background = Brushes.White,
                    Foreground = Brushes.Black,
                    FontFamily = CssFontFamily ?? FontFamilyResolver.Default,
                    FontSize = Math.Max(CssFontsize * 0.85, 16),
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Center
                };
                // These resource keys override the theme's hover and focus brushes, so the box
                // stays white with black text in every state.
                _commentBox.Resources["TextControlBackgroundPointerOver"] = Brushes.White;
                _commentBox.Resources["TextControlBackgroundFocused"] = Brushes.White;
                _commentBox.Resources["TextControlForegroundPointerOver"] = Brushes.Black;
                _commentBox.Resources["TextControlForegroundFocused"] = Brushes.Black;
                // Return submits the vote, and the focus events drive the on-screen keyboard and
                // the lift-above-keyboard logic.
                _commentBox.KeyDown += OnCommentKeyDown;
                _commentBox.GotFocus += OnCommentGotFocus;
                _commentBox.LostFocus += OnCommentLostFocus;
                Grid.SetColumn(_commentBox, 0);
                _commentRow.Children.Add(_commentBox);

                double btnSize = Math.Max(CssFontsize * 1.4, 32);
                var checkIcon = new FaIcon
                {
                    Value = "fa-check",
                    Foreground = CssFontColor.ToSolidColorBrush(),
                    Width = btnSize * 0.7,
                    Height = btnSize * 0.7,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center
                };
                _submitBtn = new Button
                {
                    Content = checkIcon,
                    MinWidth = btnSize * 1.4,
                    Height = btnSize,
                    Padding = new Thickness(KeyboardGapDip, 4, KeyboardGapDip, 4),
                    Margin = new Thickness(w * 0.02, 0, 0, 0),
                    Foreground = CssFontColor.ToSolidColorBrush(),
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center,
                    Cursor = new Avalonia.Input.Cursor(StandardCursorType.Hand)
                };
                _submitBtn.Click += OnSubmitClick;
                Grid.SetColumn(_submitBtn, 1);
                _commentRow.Children.Add(_submitBtn);
            }

            // Hidden until a vote is submitted; ShowThanks and ResetToRating toggle it against
            // `_ratingPanel`.
            _thanksPanel = new Grid
            {
                Width = w,
                Height = h,
                IsVisible = false
            };
            layoutPanel.Children.Add(_thanksPanel);

            var thanksText = new TextBlock
            {
                Text = ThanksMessage,
                Foreground = GetActiveBrush(),
                FontFamily = CssFontFamily ?? FontFamilyResolver.Default,
                FontSize = Math.Max(CssFontsize * 1.1, 20),
                FontWeight = FontWeight.Bold,
                TextWrapping = TextWrapping.Wrap,
                TextAlignment = TextAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };
            _thanksPanel.Children.Add(thanksText);
        }

        /// <summary>
        /// A comma-separated "labels" attribute (localized like the question) is used only if its
        /// trimmed parts number exactly Scale. For example, "Bad, OK, Good" works with scale 3 but
        /// is ignored with scale 5, and the labels then fall back to "1" to "N".
        /// </summary>
        private string[] GetButtonLabels()
        {
            string val = ResolveLocalizedAttr("labels", null);
            if (!string.IsNullOrEmpty(val))
            {
                string[] parts = Array.ConvertAll(val.Split(','), s => s.Trim());
                if (parts.Length == Scale)
                    return parts;
            }
            var labels = new string[Scale];
            for (int i = 0; i < Scale; i++)
                labels[i] = (i + 1).ToString();
            return labels;
        }

        /// <summary>
        /// Maps a 0-based index to a face icon, ordered from least to most satisfied; indexes past
        /// the last case get the happiest face.
        /// </summary>
        private string GetSmileyIcon(int index)
        {
            if (Scale == 3)
            {
                switch (index)
                {
                    case 0: return "fa-face-frown";
                    case 1: return "fa-face-meh";
                    default: return "fa-face-smile";
                }
            }
            else
            {
                switch (index)
                {
                    case 0: return "fa-face-angry";
                    case 1: return "fa-face-frown";
                    case 2: return "fa-face-meh";
                    case 3: return "fa-face-smile";
                    default: return "fa-face-grin-beam";
                }
            }
        }

        /// <summary>
        /// Hover preview only: it changes colours but not `_selectedRating`.
        /// </summary>
        private void OnRatingPointerEntered(object sender, PointerEventArgs e)
        {
            if (sender is Border b && b.Tag is int val)
            {
                HighlightUpTo(val);
            }
        }

        private void OnRatingRowPointerExited(object sender, PointerEventArgs e)
        {
            HighlightUpTo(_selectedRating);
        }

        /// <summary>
        /// Marks the press as handled and commits the rating. Without a comment box the vote is
        /// submitted at once; with one, the user must still press submit or Return.
        /// </summary>
        private void OnRatingPointerPressed(object sender, PointerPressedEventArgs e)
        {
            if (sender is Border b && b.Tag is int val)
            {
                e.Handled = true;
                _selectedRating = val;
                HighlightUpTo(val);

                if (!ShowComment)
                {
                    SubmitVote();
                }
            }
        }

        /// <summary>
        /// Submitting with no rating chosen does nothing.
        /// </summary>
        private void OnSubmitClick(object sender, RoutedEventArgs e)
        {
            if (_selectedRating > 0)
            {
                SubmitVote();
            }
        }

        /// <summary>
        /// Only Return is intercepted. With a rating chosen it submits; without one, focus moves to
        /// the submit button, and that focus change also fires the box's LostFocus handler.
        /// </summary>
        private void OnCommentKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }
            e.Handled = true;
            if (_selectedRating > 0)
            {
                SubmitVote();
            }
            else
            {
                _submitBtn?.Focus();
            }
        }

        /// <summary>
        /// Opens the floating keyboard when no native keyboard exists, aiming its input at the
        /// comment box and placing it next to the box. It then subscribes once to the system input
        /// pane, lifting the widget immediately if the pane is already open.
        /// </summary>
        private void OnCommentGotFocus(object sender, FocusChangedEventArgs e)
        {
            if (!NativeKeyboardController.IsNativeAvailable && _commentBox != null)
            {
                if (_touchKeyboard == null)
                {
                    _touchKeyboard = new FloatingTouchScreenKeyboard
                    {
                        Focusable = false,
                        IsOpen = false,
                        Placement = PlacementMode.Bottom,
                        IsLightDismissEnabled = false
                    };
                }
                _touchKeyboard.SetMode("Reg");
                KeyboardManager.SetTarget(_commentBox);
                _touchKeyboard.PlacementTarget = _commentBox;
                PlaceTouchKeyboard(_touchKeyboard, _commentBox);
                _touchKeyboard.IsOpen = true;
            }

            if (_inputPane != null)
            {
                return;
            }

            _inputPane = TopLevel.GetTopLevel(this)?.InputPane;
            if (_inputPane == null)
            {
                return;
            }

            _inputPane.StateChanged += OnInputPaneStateChanged;
            if (_inputPane.State == InputPaneState.Open)
            {
                LiftAboveKeyboard(_inputPane.OccludedRect);
            }
        }

        private void OnCommentLostFocus(object sender, FocusChangedEventArgs e)
        {
            ReleaseKeyboardTracking();
        }

        /// <summary>
        /// Chooses above or below the target and offsets so the keyboard stays inside the top
        /// level. For example, with a 1080-high surface, a box spanning y 850–900 and a 300-high
        /// keyboard, the space below is 180, which is too small, and the space above is 850, so the
        /// keyboard goes on top with no vertical offset. Nothing is adjusted if the top level or
        /// the target's position cannot be found.
        /// </summary>
        private static void PlaceTouchKeyboard(FloatingTouchScreenKeyboard kb, Control target)
        {
            kb.Placement = PlacementMode.Bottom;
            kb.HorizontalOffset = 0;
            kb.VerticalOffset = 0;

            TopLevel topLevel = TopLevel.GetTopLevel(target);
            if (topLevel == null)
            {
                return;
            }

            Point? topLeft = target.TranslatePoint(new Point(0, 0), topLevel);
            Point? bottomRight = target.TranslatePoint(new Point(target.Bounds.Width, target.Bounds.Height), topLevel);
            if (!topLeft.HasValue || !bottomRight.HasValue)
            {
                return;
            }

            double surfaceWidth = topLevel.Bounds.Width;
            double surfaceHeight = topLevel.Bounds.Height;
            double kbWidth = kb.Width;
            double kbHeight = kb.Height;

            double spaceBelow = surfaceHeight - bottomRight.Value.Y;
            double spaceAbove = topLeft.Value.Y;

            // If the space below is too small and there is more space above, the keyboard goes
            // above the box and is pushed down only as far as needed to stay on screen.
            if (spaceBelow < kbHeight && spaceAbove > spaceBelow)
            {
                kb.Placement = PlacementMode.Top;
                if (spaceAbove < kbHeight)
                {
                    kb.VerticalOffset = kbHeight - spaceAbove;
                }
            }
            else if (spaceBelow < kbHeight)
            {
                kb.VerticalOffset = -(kbHeight - spaceBelow);
            }

            // Center horizontally relative to the widget
            double widgetCenterX = (topLeft.Value.X + bottomRight.Value.X) / 2;
            double proposedLeft = widgetCenterX - (kbWidth / 2);

            // Shifts the keyboard back onto the surface. For example, with the box centred at x =
            // 200 and an 800-wide keyboard, the proposed left is −200, so the offset becomes +200.
            if (proposedLeft < 0)
            {
                kb.HorizontalOffset = -proposedLeft;
            }
            else if (proposedLeft + kbWidth > surfaceWidth)
            {
                kb.HorizontalOffset = surfaceWidth - (proposedLeft + kbWidth);
            }
        }

        /// <summary>
        /// Uses the pane's final rectangle when it opens, and removes the lift when it closes.
        /// </summary>
        private void OnInputPaneStateChanged(object sender, InputPaneStateEventArgs e)
        {
            if (e.NewState == InputPaneState.Open)
            {
                LiftAboveKeyboard(e.EndRect);
            }
            else
            {
                RenderTransform = null;
            }
        }

        /// <summary>
        /// Clears any earlier shift first, so the new translation replaces an old one instead of
        /// adding to it.
        /// </summary>
        private void LiftAboveKeyboard(Rect occluded)
        {
            RenderTransform = null;

            TopLevel topLevel = TopLevel.GetTopLevel(this);
            // The whole comment row is preferred as the anchor so the submit button also stays
            // visible; the box alone is used if no row exists.
            Control anchor = _commentRow ?? (Control)_commentBox;
            if (topLevel == null || anchor == null || occluded.Height <= 0)
            {
                return;
            }

            Point? anchorBottom = anchor.TranslatePoint(new Point(0, anchor.Bounds.Height), topLevel);
            if (!anchorBottom.HasValue)
            {
                return;
            }

            // Overlap is how far the anchor's bottom plus the gap reaches past the keyboard top.
            // For example, a bottom at 700, a gap of 12 and a keyboard top of 600 give an overlap
            // of 112.
            double overlap = anchorBottom.Value.Y + KeyboardGapDip - occluded.Top;
            if (overlap > 0)
            {
                Point? origin = this.TranslatePoint(new Point(0, 0), topLevel);
                // Measures how many top-level units 100 local units span, so the shift is
                // converted to this control's own units. With a scale of 0.5, an overlap of 112
                // becomes a local translation of −224.
                Point? unit = this.TranslatePoint(new Point(0, 100), topLevel);
                double scale = 1.0;
                if (origin.HasValue && unit.HasValue && unit.Value.Y > origin.Value.Y)
                {
                    scale = (unit.Value.Y - origin.Value.Y) / 100.0;
                }

                RenderTransform = new TranslateTransform(0, -overlap / scale);
                PlayerErrorHelper.WriteLogInfo(
                    $"[A-AVA-294] clavier ouvert (haut={occluded.Top:F0}) : avis remonté de {overlap:F0} dip (échelle {scale:F2})");
            }
        }

        /// <summary>
        /// Called on lost focus, on submit and on kill. It drops the input pane subscription so the
        /// next focus can subscribe again, removes the lift and closes the floating keyboard if it
        /// is open.
        /// </summary>
        private void ReleaseKeyboardTracking()
        {
            if (_inputPane != null)
            {
                _inputPane.StateChanged -= OnInputPaneStateChanged;
                _inputPane = null;
            }

            RenderTransform = null;

            if (_touchKeyboard != null && _touchKeyboard.IsOpen)
            {
                _touchKeyboard.IsOpen = false;
                KeyboardManager.ClearTarget();
            }
        }

        /// <summary>
        /// Items with index below upTo get the active brush, and the rest get the inactive one. For
        /// example, upTo 3 on a scale of 5 lights items 0–2; upTo 0 dims all. Borders are
        /// recoloured only in buttons mode.
        /// </summary>
        private void HighlightUpTo(int upTo)
        {
            bool isButtons = Mode == "buttons";
            for (int j = 0; j < _ratingItems.Count; j++)
            {
                var brush = j < upTo ? GetActiveBrush() : GetInactiveBrush();
                var child = _ratingItems[j].Child;
                if (child is TextBlock tb)
                {
                    tb.Foreground = brush;
                }
                else if (child is FaIcon fi)
                {
                    fi.Foreground = brush;
                }
                if (isButtons)
                {
                    _ratingItems[j].BorderBrush = brush;
                }
            }
        }

        /// <summary>
        /// A comment that is empty or only whitespace is sent as null. The send task is not
        /// awaited, so the thanks panel appears without waiting for the network call.
        /// </summary>
        private void SubmitVote()
        {
            int rating = _selectedRating;
            string comment = _commentBox?.Text?.Trim();
            if (string.IsNullOrEmpty(comment)) { comment = null; }

            SendVoteAsync(rating, comment);
            ShowThanks();
        }

        /// <summary>
        /// Any running reset timer is stopped and replaced, so repeated votes restart the countdown
        /// instead of leaving two timers running.
        /// </summary>
        private void ShowThanks()
        {
            ReleaseKeyboardTracking();
            if (_ratingPanel != null) { _ratingPanel.IsVisible = false; }
            if (_thanksPanel != null) { _thanksPanel.IsVisible = true; }

            if (_resetTimer != null)
            {
                _resetTimer.Stop();
                _resetTimer = null;
            }
            _resetTimer = new DispatcherTimer(DispatcherPriority.Normal);
            _resetTimer.Interval = TimeSpan.FromSeconds(ResetTimeout);
            _resetTimer.Tick += OnResetTimerTick;
            _resetTimer.Start();
        }

        /// <summary>
        /// The timer fires once: it stops and detaches itself, then restores the survey.
        /// </summary>
        private void OnResetTimerTick(object sender, EventArgs e)
        {
            _resetTimer.Stop();
            _resetTimer.Tick -= OnResetTimerTick;
            _resetTimer = null;
            ResetToRating();
        }

        /// <summary>
        /// Clears the selection, highlight and comment text so the next user starts from an empty
        /// survey.
        /// </summary>
        private void ResetToRating()
        {
            _selectedRating = 0;
            HighlightUpTo(0);
            if (_commentBox != null) { _commentBox.Text = string.Empty; }
            if (_ratingPanel != null) { _ratingPanel.IsVisible = true; }
            if (_thanksPanel != null) { _thanksPanel.IsVisible = false; }
        }

        /// <summary>
        /// Errors from the send are reported and swallowed, so a failed vote never reaches the UI.
        /// ConfigureAwait(false) means the continuation and the error report need not run on the UI
        /// thread.
        /// </summary>
        private static async Task SendVoteAsync(float rating, string comment)
        {
            try
            {
                await PlayerApiHelper.SendSatisfactionVoteAsync(rating, comment).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("BelvarioSatisfaction SendVoteAsync", ex);
            }
        }

        /// <summary>
        /// Detaches every handler attached in BuildUI and OnCommentGotFocus, stops the timer and
        /// closes the keyboard. It then drops the control references and cached brushes and clears
        /// the canvas before the base cleanup.
        /// </summary>
        protected override void OnKill()
        {
            this.Loaded -= OnLoaded;
            if (_resetTimer != null)
            {
                _resetTimer.Stop();
                _resetTimer.Tick -= OnResetTimerTick;
                _resetTimer = null;
            }
            if (_ratingRow != null)
            {
                _ratingRow.PointerExited -= OnRatingRowPointerExited;
                _ratingRow = null;
            }
            foreach (var item in _ratingItems)
            {
                item.PointerEntered -= OnRatingPointerEntered;
                item.PointerPressed -= OnRatingPointerPressed;
            }
            _ratingItems.Clear();
            if (_submitBtn != null)
            {
                _submitBtn.Click -= OnSubmitClick;
                _submitBtn = null;
            }
            ReleaseKeyboardTracking();
            _touchKeyboard = null;
            if (_commentBox != null)
            {
                _commentBox.KeyDown -= OnCommentKeyDown;
                _commentBox.GotFocus -= OnCommentGotFocus;
                _commentBox.LostFocus -= OnCommentLostFocus;
            }
            _ratingPanel = null;
            _thanksPanel = null;
            _commentRow = null;
            _commentBox = null;
            _activeBrush = null;
            _inactiveBrush = null;
            TextLayoutReleaseHelper.ClearChildrenReleasingText(ScrollableElementCanvas);
            base.OnKill();
        }
    }
}
