/*
 * Renders a small HTML string as a read-only, display-only rich text box and fits that text into
 * the box. Setting Html posts ApplyHtml at Loaded priority. ApplyHtml parses the markup with
 * HtmlAgilityPack into formatted EditableRuns inside one paragraph, applies horizontal alignment,
 * and, when AutoAdjustContentToContainer is on, shrinks images and fonts. Two further posted steps
 * then set the vertical padding and log any text block that still spills out of the box.
 * Separately, each LayoutUpdated pass rewrites line height, bottom padding and scrollbar
 * visibility on the template's inner TextBlocks and ScrollViewers until a pass changes nothing.
 * Attaching the control or loading new HTML re-arms that loop and clears the height that the font
 * fit caches for vertical alignment.
 */
using AvRichTextBox;
using HtmlAgilityPack;
using LorsaRo.Extensions;
using SyleTia.Classes.Diagnostics;
using SyleTia.Classes.Helper;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.TextFormatting;
using Avalonia.Threading;
using Avalonia.VisualTree;
using System;
using System.Net;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace SyleTia.Controls.UI
{
    /// <summary>
    /// RichTextBox en lecture seule alimentee par du HTML simple : mise en forme des runs,
    /// ajustement de la taille de police au conteneur, alignements et verification des troncatures.
    /// </summary>
    public class HtmlRichTextBox : RichTextBox
    {
        /// <summary>
        /// Line height is always font size times this ratio, both in the TextLayout measurements
        /// and on the rendered TextBlocks, so that measured and drawn heights agree; for example,
        /// 20 px gives 26 px lines.
        /// </summary>
        private const double LineHeightRatio = 1.3;
        /// <summary>
        /// Space kept below the last line for descenders, proportional to font size: it is
        /// subtracted from the available height when fitting, added to measured heights, and set as
        /// TextBlock bottom padding (20 px gives 5 px).
        /// </summary>
        private const double DescenderReserveRatio = 0.25;
        /// <summary>
        /// Pixels that the control template takes around the text vertically; every height
        /// comparison subtracts this before checking whether the content fits.
        /// </summary>
        internal const double TemplateVerticalChrome = 20d;
        /// <summary>
        /// Horizontal counterpart of the template chrome, removed from the target width in
        /// MeasureWidth before the safety factor is applied.
        /// </summary>
        internal const double TemplateHorizontalChrome = 20d;
        /// <summary>
        /// Measures with 2% less width than is available, so that the measurement wraps slightly
        /// earlier than the rendered text would.
        /// </summary>
        internal const double MeasureWidthSafety = 0.98;
        /// <summary>
        /// Lower bound for fitting: the shrink loop stops once the size reaches it, and scaled runs
        /// are clamped to it.
        /// </summary>
        private const double MinFontSize = 8d;
        /// <summary>
        /// Caps the number of TextLayout measurements per fit, even if the text still does not fit
        /// at that point.
        /// </summary>
        private const int OptimizeMaxIterations = 20;
        /// <summary>
        /// Differences below half a pixel are treated as equal, so properties are not rewritten,
        /// and layout is not invalidated again, for changes that cannot be seen.
        /// </summary>
        private const double MutationTolerance = 0.5;
        /// <summary>
        /// A non-breaking space put in place of empty runs and empty paragraphs, so every paragraph
        /// keeps one run with text in it.
        /// </summary>
        private const string EmptyRunSubstitute = "\u00A0";
        /// <summary>
        /// Matches an image tag with a quoted source attribute and no nested angle brackets;
        /// DisplayNicelyImages applies it case-insensitively to XAML text.
        /// </summary>
        private const string ImageRegexPattern = "<image\\b[^\\<\\>]+?\\bsource\\s*=\\s*[\"'](?<L>.+?)[\"'][^\\<\\>]*?\\>";
        /// <summary>
        /// Composite format for DisplayNicelyImages: {0} is the figure width, {1} the rewritten
        /// image markup and {2} the figure height.
        /// </summary>
        private const string DisplayImageTemplateXaml = "<Figure Width=\"{0}\" Margin=\"0\"  Height=\"{2}\" Background=\"White\"><BlockUIContainer Margin=\"0\">{1}</BlockUIContainer></Figure>";

        /// <summary>
        /// Defaults to true; when false, ApplyMiseEnForme skips image resizing and font fitting,
        /// but still aligns the text.
        /// </summary>
        public static readonly StyledProperty<bool> AutoAdjustContentToContainerProperty =
            AvaloniaProperty.Register<HtmlRichTextBox, bool>(nameof(AutoAdjustContentToContainer), true);

        /// <summary>
        /// Defaults to empty; every change posts a rebuild of the whole document from the new
        /// markup.
        /// </summary>
        public static readonly StyledProperty<string> HtmlProperty =
            AvaloniaProperty.Register<HtmlRichTextBox, string>(nameof(Html), "");

        /// <summary>
        /// Shared counter for instance ids; it is only advanced through Interlocked.Increment, so
        /// the first instance gets 1.
        /// </summary>
        private static int _nextInstanceId = 0;
        /// <summary>
        /// Keys of truncations already logged, shared by all instances and used as a concurrent
        /// set; VerifierRenduComplet clears it once it holds more than 2048 entries.
        /// </summary>
        private static readonly ConcurrentDictionary<string, byte> _troncaturesSignalees = new ConcurrentDictionary<string, byte>();
        /// <summary>
        /// Set before the warm-up attempt, so a warm-up that throws is not tried again.
        /// </summary>
        private static bool _warmedUp;

        /// <summary>
        /// Id used only to tell instances apart in log lines.
        /// </summary>
        private readonly int _instanceId = System.Threading.Interlocked.Increment(ref _nextInstanceId);
        /// <summary>
        /// Makes the OnLoaded message appear once per instance.
        /// </summary>
        private bool _loadedSkippedLogged;
        /// <summary>
        /// Layout passes that ran the visual adjustment since the last re-arm.
        /// </summary>
        private int _passesVisuels;
        /// <summary>
        /// Layout passes ignored after the visuals stabilised; reported when the control is
        /// detached or re-armed.
        /// </summary>
        private int _passesSautees;
        /// <summary>
        /// Height measured by the last successful font fit, descender reserve included; it is valid
        /// only while _mesurePolice is not NaN.
        /// </summary>
        private double _mesureHauteur;
        /// <summary>
        /// While true, every layout pass walks the visual tree to adjust TextBlocks and
        /// ScrollViewers; it is cleared once a pass finds nothing left to change.
        /// </summary>
        private bool _visuelsARappliquer = true;
        /// <summary>
        /// Font size that _mesureHauteur was measured at; NaN means there is no usable cache, and
        /// MeasureContentHeight then measures again.
        /// </summary>
        private double _mesurePolice = double.NaN;

        public bool AutoAdjustContentToContainer
        {
            get => GetValue(AutoAdjustContentToContainerProperty);
            set => SetValue(AutoAdjustContentToContainerProperty, value);
        }

        public string Html
        {
            get => GetValue(HtmlProperty);
            set => SetValue(HtmlProperty, value);
        }

        /// <summary>
        /// Exposes whether the visual adjustment loop is still running.
        /// </summary>
        internal bool VisuelsArmes => _visuelsARappliquer;

        /// <summary>
        /// Number of layout passes that have run the visual adjustment since the last re-arm.
        /// </summary>
        internal int PassesVisuels => _passesVisuels;

        /// <summary>
        /// Number of TextLayout measurements made by the last OptimizeFontSize run on this
        /// instance.
        /// </summary>
        internal int DernieresMesures { get; private set; }

        /// <summary>
        /// Makes the control display-only: read-only, with no focus, no tab stop, no hit testing,
        /// an arrow cursor, a transparent caret and scrollbars disabled through the attached
        /// ScrollViewer properties. It then hooks the attach, layout, detach and initialisation
        /// events that drive the rest of the control.
        /// </summary>
        public HtmlRichTextBox()
        {
            LiveInstanceProbe.Track(this);
            IsReadOnly = true;
            Focusable = false;
            IsTabStop = false;
            IsHitTestVisible = false;
            Cursor = new Cursor(StandardCursorType.Arrow);
            CaretBrush = Brushes.Transparent;
            ScrollViewer.SetVerticalScrollBarVisibility(this, ScrollBarVisibility.Disabled);
            ScrollViewer.SetHorizontalScrollBarVisibility(this, ScrollBarVisibility.Disabled);
            AttachedToVisualTree += OnAttachedToVisualTreeHandler;
            LayoutUpdated += OnLayoutUpdatedHandler;
            // Detaching only logs how many layout passes were skipped; it does not re-arm the loop
            // or clear any state.
            DetachedFromVisualTree += (_, _) =>
            {
                if (_passesSautees > 0)
                {
                    PlayerErrorHelper.WriteLogInfo($"[HRTB-PROF] #{_instanceId} demontee : {_passesSautees} passe(s) de layout sans parcours de l'arbre");
                }
            };
            // Patches empty paragraphs and runs in whatever document is present when
            // initialisation completes.
            Initialized += OnInitializedHandler;
        }

        /// <summary>
        /// Runs the same empty-run patching that attachment and error recovery use.
        /// </summary>
        private void OnInitializedHandler(object sender, EventArgs e)
        {
            EnsureNoEmptyEditableRuns(this);
        }

        /// <summary>
        /// Builds a throwaway instance and sets its Html, which only posts ApplyHtml to the
        /// dispatcher, so the logged time covers construction and the property set but not the
        /// posted rebuild. Errors are reported and not rethrown.
        /// </summary>
        public static void WarmUp()
        {
            if (_warmedUp)
            {
                return;
            }
            _warmedUp = true;
            try
            {
                Stopwatch stopwatch = Stopwatch.StartNew();
                HtmlRichTextBox warm = new HtmlRichTextBox();
                warm.Html = "<p>.</p>";
                UiDiag.Log($"[BUILD-PROF.IN] HtmlRichTextBox.WarmUp ms={stopwatch.ElapsedMilliseconds}");
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("HtmlRichTextBox.WarmUp", ex, null);
            }
        }

        /// <summary>
        /// Replaces the base load handling: it logs once per instance and does not call
        /// base.OnLoaded, so the base class's load-time work never runs for this control.
        /// </summary>
        protected override void OnLoaded(RoutedEventArgs e)
        {
            if (!_loadedSkippedLogged)
            {
                _loadedSkippedLogged = true;
                PlayerErrorHelper.WriteLogInfo($"[HRTB#{_instanceId}] OnLoaded SKIPPED base (Kestrelon bug bypass)");
            }
        }

        /// <summary>
        /// On attachment, re-arms the visual loop, patches empty runs, disables inner scrollbars
        /// and pins the minimum size. For example, if Height is NaN and MaxHeight is 120, Height
        /// becomes 120 and MinHeight becomes 120. Width is never set; only MinWidth takes the
        /// resolved width.
        /// </summary>
        private void OnAttachedToVisualTreeHandler(object sender, VisualTreeAttachmentEventArgs e)
        {
            ArmerVisuels();
            EnsureNoEmptyEditableRuns(this);
            DisableInnerScrollbars(this);
            double targetH = ResolveLimit(Height, MaxHeight);
            if (IsValidLimit(targetH))
            {
                if (double.IsNaN(Height))
                {
                    Height = targetH;
                }
                MinHeight = targetH;
            }
            double targetW = ResolveLimit(Width, MaxWidth);
            if (IsValidLimit(targetW))
            {
                MinWidth = targetW;
            }
        }

        /// <summary>
        /// Walks the top-level paragraphs: an empty paragraph gets one non-breaking-space run, and
        /// EditableRuns with null or empty text get that text instead. Other inline kinds are left
        /// alone, and any exception is reported rather than thrown.
        /// </summary>
        private static void EnsureNoEmptyEditableRuns(RichTextBox rtb)
        {
            if (rtb?.FlowDocument == null)
            {
                return;
            }
            try
            {
                foreach (Paragraph paragraph in EnumerateParagraphs(rtb))
                {
                    if (paragraph.Inlines.Count == 0)
                    {
                        paragraph.Inlines.Add(new EditableRun(EmptyRunSubstitute));
                    }
                    else
                    {
                        foreach (IEditable inline in paragraph.Inlines)
                        {
                            if (inline is EditableRun run && string.IsNullOrEmpty(run.Text))
                            {
                                run.Text = EmptyRunSubstitute;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("HtmlRichTextBox.EnsureNoEmptyEditableRuns ERROR", ex, null);
            }
        }

        /// <summary>
        /// Once the loop is disarmed, a layout pass is only counted. While armed, each pass
        /// reapplies the visuals, and the loop stops on the first pass that both sees a visible
        /// TextBlock and changes nothing. Every change it makes can trigger another layout pass, so
        /// the loop only settles once the values stop moving.
        /// </summary>
        private void OnLayoutUpdatedHandler(object sender, EventArgs e)
        {
            if (!_visuelsARappliquer)
            {
                _passesSautees++;
                return;
            }
            _passesVisuels++;
            if (ApplyLineHeightToVisuals(this))
            {
                _visuelsARappliquer = false;
                PlayerErrorHelper.WriteLogInfo($"[HRTB-PROF] #{_instanceId} visuels stables apres {_passesVisuels} passe(s) de layout");
            }
        }

        /// <summary>
        /// Restarts the visual loop and invalidates the cached measurement, so the next vertical
        /// alignment measures the new content instead of reusing an old height.
        /// </summary>
        private void ArmerVisuels()
        {
            if (!_visuelsARappliquer && _passesSautees > 0)
            {
                PlayerErrorHelper.WriteLogInfo($"[HRTB-PROF] #{_instanceId} {_passesSautees} passe(s) de layout sans parcours depuis la stabilisation");
            }
            _visuelsARappliquer = true;
            _passesVisuels = 0;
            _passesSautees = 0;
            _mesurePolice = double.NaN;
        }

        /// <summary>
        /// A null value is treated as an empty string. The rebuild is posted at Loaded priority
        /// rather than run inline; quick successive changes each queue their own rebuild, and
        /// because each rebuild clears all blocks, the last one queued decides the result.
        /// </summary>
        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);
            if (change.Property == HtmlProperty)
            {
                string html = change.GetNewValue<string>() ?? string.Empty;
                Dispatcher.UIThread.Post(() => ApplyHtml(this, html), DispatcherPriority.Loaded);
            }
        }

        /// <summary>
        /// Builds one paragraph that copies the control's text properties through reflection, then
        /// fills it with the parsed runs, using a non-breaking space for each empty run and a
        /// single non-breaking-space run when the parse produced none. That paragraph becomes the
        /// only block of the document, reusing the existing document if there is one. The visuals
        /// are re-armed before formatting, so the cached height from an earlier fit is dropped. On
        /// any failure, the error is reported and the document is still left non-empty.
        /// </summary>
        private static void ApplyHtml(HtmlRichTextBox rtb, string html)
        {
            if (rtb == null)
            {
                return;
            }
            try
            {
                // The paragraph is created with the document that will hold it, whether the
                // existing one or a new one that is assigned below.
                FlowDocument document = rtb.FlowDocument ?? new FlowDocument();
                Paragraph paragraph = new Paragraph(document);
                PropagateTextProperties(rtb, paragraph);
                foreach (EditableRun run in ParseHtmlInlines(html, rtb))
                {
                    if (string.IsNullOrEmpty(run.Text))
                    {
                        run.Text = EmptyRunSubstitute;
                    }
                    paragraph.Inlines.Add(run);
                }
                if (paragraph.Inlines.Count == 0)
                {
                    paragraph.Inlines.Add(new EditableRun(EmptyRunSubstitute));
                }
                if (rtb.FlowDocument == null)
                {
                    document.Blocks.Add(paragraph);
                    rtb.FlowDocument = document;
                }
                else
                {
                    // Clearing first removes all earlier blocks, so repeated Html changes never
                    // accumulate paragraphs.
                    rtb.FlowDocument.Blocks.Clear();
                    rtb.FlowDocument.Blocks.Add(paragraph);
                }
                rtb.ArmerVisuels();
                ApplyMiseEnForme(rtb);
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("HtmlRichTextBox.ApplyHtml ERROR", ex, null);
                EnsureNonEmptyFlowDocument(rtb);
            }
        }

        /// <summary>
        /// Steps run in a fixed order: horizontal alignment, then image sizing and font fitting at
        /// once, then vertical alignment posted at Loaded priority, and the overflow check posted
        /// from inside that callback, so the check always runs after the vertical padding has been
        /// set. Errors raised by the synchronous part are reported; the posted callbacks handle
        /// their own errors.
        /// </summary>
        private static void ApplyMiseEnForme(HtmlRichTextBox rtb)
        {
            if (rtb == null)
            {
                return;
            }
            try
            {
                SetHorizontalAlign(rtb);
                if (rtb.AutoAdjustContentToContainer)
                {
                    ResizeRtbImages(rtb);
                    OptimizeFontSize(rtb);
                }
                Dispatcher.UIThread.Post(() =>
                {
                    SetVerticalAlign(rtb);
                    Dispatcher.UIThread.Post(() => VerifierRenduComplet(rtb), DispatcherPriority.Loaded);
                }, DispatcherPriority.Loaded);
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("HtmlRichTextBox.ApplyMiseEnForme ERROR", ex, null);
            }
        }

        /// <summary>
        /// Shrinks the text until its measured layout fits the box, then scales every run by the
        /// same factor. It does nothing without a usable height limit or without visible text.
        /// Worked example: target height 200 at size 40 gives 200 - 20 - 10 = 170 px available; a
        /// layout 340 px tall gives ratio 0.5, sqrt 0.707, and floor(28.28) = 28. The next pass
        /// then measures at 28 against 200 - 20 - 7 = 173 px.
        /// </summary>
        private static void OptimizeFontSize(RichTextBox rtb)
        {
            if (rtb?.FlowDocument == null)
            {
                return;
            }
            double targetH = ResolveLimit(rtb.Height, rtb.MaxHeight);
            if (!IsValidLimit(targetH))
            {
                return;
            }
            double targetW = ResolveLimit(rtb.Width, rtb.MaxWidth);
            bool hasWidth = IsValidLimit(targetW);
            // ConcatenateRunsText trims trailing white space, which includes the
            // non-breaking-space substitute, so a document holding only placeholders returns here
            // without being fitted.
            string text = ConcatenateRunsText(rtb);
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            // Fitting starts from the largest run size, so the largest run is what gets compared
            // against the box.
            double startSize = MaxRunFontSize(rtb);
            // Without a width limit the text is measured with no wrapping, and the width test
            // below always passes.
            double measureW = hasWidth ? MeasureWidth(targetW) : double.PositiveInfinity;
            // The typeface uses the heaviest run weight, so bold text is measured at its wider
            // width; per-run font families are not taken into account.
            Typeface typeface = MeasureTypeface(rtb);
            double size = startSize;
            // Null when the box is a plain RichTextBox, in which case no measurement is cached.
            HtmlRichTextBox self = rtb as HtmlRichTextBox;
            int iterations = 0;
            double? fittedHeight = null;
            // The loop ends when the text fits, when no shrink is indicated, when the size reaches
            // MinFontSize, or after 20 measurements.
            for (int i = 0; i < OptimizeMaxIterations && size > MinFontSize; i++)
            {
                // The descender reserve grows with size, so the available height is recomputed for
                // each candidate size and never drops below 1.
                double availableH = Math.Max(1d, targetH - TemplateVerticalChrome - size * DescenderReserveRatio);
                double layoutW;
                double layoutH;
                using (TextLayout layout = new TextLayout(text, typeface, size, Brushes.Black, TextAlignment.Left,
                    hasWidth ? TextWrapping.Wrap : TextWrapping.NoWrap,
                    maxWidth: hasWidth ? measureW : double.PositiveInfinity,
                    maxHeight: double.PositiveInfinity,
                    lineHeight: size * LineHeightRatio))
                {
                    layoutW = layout.Width;
                    layoutH = layout.Height;
                }
                iterations++;
                bool fitsH = layoutH <= availableH;
                bool fitsW = !hasWidth || layoutW <= measureW;
                if (fitsH && fitsW)
                {
                    // The stored height includes the descender reserve, using the same formula as
                    // MeasureContentHeight, so that method can return this value unchanged.
                    fittedHeight = layoutH + size * DescenderReserveRatio;
                    break;
                }
                // Takes the tighter of the two axes; an axis that already fits contributes 1, and
                // denominators are at least 1 to avoid dividing by zero.
                double ratio = Math.Min(fitsH ? 1d : availableH / Math.Max(layoutH, 1d), fitsW ? 1d : measureW / Math.Max(layoutW, 1d));
                // Exits when the ratio asks for no reduction, since shrinking would not be
                // justified.
                if (ratio >= 1d)
                {
                    break;
                }
                // The square root makes a gentler step than the raw ratio would; later iterations
                // refine the size if it is still too large.
                double next = Math.Floor(size * Math.Sqrt(ratio));
                // Makes sure every iteration shrinks by at least one pixel, so the loop always
                // makes progress.
                if (next >= size)
                {
                    next = size - 1d;
                }
                // Clamping to MinFontSize ends the loop at the next condition check.
                size = Math.Max(MinFontSize, next);
            }
            if (self != null)
            {
                self.DernieresMesures = iterations;
                // The cache is kept only when a fitting size was found; otherwise NaN makes
                // MeasureContentHeight measure again.
                self._mesurePolice = fittedHeight.HasValue ? size : double.NaN;
                self._mesureHauteur = fittedHeight.GetValueOrDefault();
            }
            // Proportional scaling keeps the relative sizes between runs: with runs at 30 and 20
            // and a fitted size of 24, the scale is 0.8 and the runs become 24 and 16.
            ScaleAllRuns(rtb, size / startSize);
            // The control's FontSize is only written on a change of at least half a pixel, to
            // avoid needless invalidation.
            if (Math.Abs(size - rtb.FontSize) >= MutationTolerance)
            {
                rtb.FontSize = size;
            }
        }

        /// <summary>
        /// The usable measuring width, for example (320 - 20) * 0.98 = 294; it is never less than
        /// 1.
        /// </summary>
        internal static double MeasureWidth(double targetW)
        {
            return Math.Max(1d, (targetW - TemplateHorizontalChrome) * MeasureWidthSafety);
        }

        /// <summary>
        /// Uses the control's family (or the default family when that is null), style and stretch,
        /// with the heaviest run weight; both the fit and the content measurement use it.
        /// </summary>
        internal static Typeface MeasureTypeface(RichTextBox rtb)
        {
            return new Typeface(rtb.FontFamily ?? FontFamily.Default, rtb.FontStyle, MaxRunFontWeight(rtb), rtb.FontStretch);
        }

        /// <summary>
        /// Starts from the control's own weight, so the result is never lighter than it.
        /// </summary>
        private static FontWeight MaxRunFontWeight(RichTextBox rtb)
        {
            FontWeight max = rtb.FontWeight;
            foreach (Paragraph paragraph in EnumerateParagraphs(rtb))
            {
                foreach (IEditable inline in paragraph.Inlines)
                {
                    if (inline is EditableRun run && run.FontWeight > max)
                    {
                        max = run.FontWeight;
                    }
                }
            }
            return max;
        }

        /// <summary>
        /// Returns the largest positive run size, falling back to the control's FontSize and then
        /// to 16. The negated test also sends NaN to the fallback.
        /// </summary>
        private static double MaxRunFontSize(RichTextBox rtb)
        {
            double max = 0d;
            foreach (Paragraph paragraph in EnumerateParagraphs(rtb))
            {
                foreach (IEditable inline in paragraph.Inlines)
                {
                    if (inline is EditableRun run && run.FontSize > max)
                    {
                        max = run.FontSize;
                    }
                }
            }
            if (!(max > 0d))
            {
                return rtb.FontSize > 0d ? rtb.FontSize : 16d;
            }
            return max;
        }

        /// <summary>
        /// Rejects a non-positive, NaN or near-1 scale (within 0.001), so an unchanged fit rewrites
        /// nothing. Runs without a positive size keep their value. Each paragraph then gets its
        /// largest run size, and the matching line height, through reflection.
        /// </summary>
        private static void ScaleAllRuns(RichTextBox rtb, double scale)
        {
            if (scale <= 0d || double.IsNaN(scale) || Math.Abs(scale - 1d) < 0.001)
            {
                return;
            }
            foreach (Paragraph paragraph in EnumerateParagraphs(rtb))
            {
                foreach (IEditable inline in paragraph.Inlines)
                {
                    if (inline is EditableRun run && run.FontSize > 0d)
                    {
                        run.FontSize = Math.Max(MinFontSize, run.FontSize * scale);
                    }
                }
                double maxSize = MaxInlineSize(paragraph);
                if (maxSize > 0d)
                {
                    TrySetProperty(paragraph, "FontSize", maxSize);
                    // The paragraph line height uses the same ratio as the measurements, so the
                    // rendered spacing matches what was fitted.
                    TrySetProperty(paragraph, "LineHeight", maxSize * LineHeightRatio);
                }
            }
        }

        /// <summary>
        /// Largest positive EditableRun size in one paragraph; it is 0 when the paragraph has no
        /// sized run, and ScaleAllRuns then skips that paragraph.
        /// </summary>
        private static double MaxInlineSize(Paragraph p)
        {
            double max = 0d;
            foreach (IEditable inline in p.Inlines)
            {
                if (inline is EditableRun run && run.FontSize > max)
                {
                    max = run.FontSize;
                }
            }
            return max;
        }

        /// <summary>
        /// Sets LineHeight and bottom padding on every TextBlock below the control, and disables
        /// scrolling on every inner ScrollViewer. It returns true only when at least one TextBlock
        /// has a non-zero size and nothing had to change, because any write can trigger another
        /// layout pass. On an exception it returns false, so the loop tries again on the next pass.
        /// </summary>
        private static bool ApplyLineHeightToVisuals(HtmlRichTextBox rtb)
        {
            if (rtb?.FlowDocument == null)
            {
                return false;
            }
            try
            {
                double fontSize = ReadActiveFontSize(rtb);
                // Without a usable font size nothing is applied, and the loop stays armed.
                if (fontSize <= 0d || double.IsNaN(fontSize))
                {
                    return false;
                }
                double lineHeight = fontSize * LineHeightRatio;
                Thickness padding = new Thickness(0d, 0d, 0d, fontSize * DescenderReserveRatio);
                int visibleBlocks = 0;
                int changes = 0;
                foreach (TextBlock textBlock in FindDescendants<TextBlock>(rtb))
                {
                    // Zero-size blocks are written to but not counted, so a tree that has not been
                    // laid out yet is never reported as stable.
                    if (textBlock.Bounds.Width > 0d && textBlock.Bounds.Height > 0d)
                    {
                        visibleBlocks++;
                    }
                    if (Math.Abs(textBlock.LineHeight - lineHeight) >= MutationTolerance)
                    {
                        textBlock.LineHeight = lineHeight;
                        changes++;
                    }
                    // Thickness is compared by value, so an equal padding is not written again.
                    if (textBlock.Padding != padding)
                    {
                        textBlock.Padding = padding;
                        changes++;
                    }
                }
                foreach (ScrollViewer scrollViewer in FindDescendants<ScrollViewer>(rtb))
                {
                    if (scrollViewer.VerticalScrollBarVisibility != ScrollBarVisibility.Disabled)
                    {
                        scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
                        changes++;
                    }
                    if (scrollViewer.HorizontalScrollBarVisibility != ScrollBarVisibility.Disabled)
                    {
                        scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
                        changes++;
                    }
                }
                return visibleBlocks > 0 && changes == 0;
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("HtmlRichTextBox.ApplyLineHeightToVisuals ERROR", ex, null);
                return false;
            }
        }

        /// <summary>
        /// Same search as MaxRunFontSize, but it falls back to the control's FontSize with no
        /// default of 16, so the result can be 0 or NaN; ApplyLineHeightToVisuals checks for that.
        /// </summary>
        private static double ReadActiveFontSize(RichTextBox rtb)
        {
            double max = 0d;
            foreach (Paragraph paragraph in EnumerateParagraphs(rtb))
            {
                foreach (IEditable inline in paragraph.Inlines)
                {
                    if (inline is EditableRun run && run.FontSize > 0d && run.FontSize > max)
                    {
                        max = run.FontSize;
                    }
                }
            }
            if (!(max > 0d))
            {
                return rtb.FontSize;
            }
            return max;
        }

        /// <summary>
        /// Returns the cached height when the current largest run size is within half a pixel of
        /// the fitted size. Otherwise it measures the concatenated text at that size, wrapping to
        /// the width taken from Width or MaxWidth. It returns 0 for a null box or for text that is
        /// only white space.
        /// </summary>
        private static double MeasureContentHeight(RichTextBox rtb)
        {
            if (rtb == null)
            {
                return 0d;
            }
            string text = ConcatenateRunsText(rtb);
            if (string.IsNullOrEmpty(text))
            {
                return 0d;
            }
            double size = MaxRunFontSize(rtb);
            if (size <= 0d)
            {
                size = rtb.FontSize > 0d ? rtb.FontSize : 16d;
            }
            // For example, after a fit at 24 px with no later change to the runs, the stored
            // height is returned without building another TextLayout.
            if (rtb is HtmlRichTextBox self && !double.IsNaN(self._mesurePolice) && Math.Abs(self._mesurePolice - size) < MutationTolerance)
            {
                return self._mesureHauteur;
            }
            Typeface typeface = MeasureTypeface(rtb);
            // A positive Width is used even if it is infinite; IsValidLimit below then turns
            // wrapping off for an infinite width.
            double width = rtb.Width > 0d && !double.IsNaN(rtb.Width) ? rtb.Width : rtb.MaxWidth;
            bool hasWidth = IsValidLimit(width);
            using (TextLayout layout = new TextLayout(text, typeface, size, Brushes.Black, TextAlignment.Left,
                hasWidth ? TextWrapping.Wrap : TextWrapping.NoWrap,
                maxWidth: hasWidth ? MeasureWidth(width) : double.PositiveInfinity,
                maxHeight: double.PositiveInfinity,
                lineHeight: size * LineHeightRatio))
            {
                return layout.Height + size * DescenderReserveRatio;
            }
        }

        /// <summary>
        /// Joins each paragraph's run text and ends each paragraph with a newline; line breaks from
        /// br tags are already newline runs. Trimming with no arguments also removes the
        /// non-breaking-space placeholders at the end, as they count as white space.
        /// </summary>
        private static string ConcatenateRunsText(RichTextBox rtb)
        {
            StringBuilder builder = new StringBuilder();
            foreach (Paragraph paragraph in EnumerateParagraphs(rtb))
            {
                foreach (IEditable inline in paragraph.Inlines)
                {
                    if (inline is EditableRun run && !string.IsNullOrEmpty(run.Text))
                    {
                        builder.Append(run.Text);
                    }
                }
                builder.Append('\n');
            }
            return builder.ToString().TrimEnd().TrimEnd('\n');
        }

        /// <summary>
        /// Reads vertical-align from the Tag attributes and turns the leftover height into a top
        /// padding: with a height of 200 and 100 px of content, 80 px are free, so middle gives 40
        /// and bottom gives 80. Content that overflows, and unknown values, give 0. Only
        /// Padding.Top is written, and only when it changes by at least half a pixel.
        /// </summary>
        private static void SetVerticalAlign(RichTextBox rtb)
        {
            try
            {
                if (!TryGetCssAttr(rtb, "vertical-align", out string align))
                {
                    return;
                }
                double targetH = ResolveLimit(rtb.Height, rtb.MaxHeight);
                if (!IsValidLimit(targetH))
                {
                    return;
                }
                double contentH = MeasureContentHeight(rtb);
                double free = targetH - TemplateVerticalChrome - contentH;
                double top;
                if (free <= 0d)
                {
                    top = 0d;
                }
                else
                {
                    switch (align)
                    {
                        case "middle":
                            top = free / 2d;
                            break;
                        case "bottom":
                            top = free;
                            break;
                        default:
                            top = 0d;
                            break;
                    }
                }
                Thickness padding = rtb.Padding;
                if (Math.Abs(padding.Top - top) >= MutationTolerance)
                {
                    rtb.Padding = new Thickness(padding.Left, top, padding.Right, padding.Bottom);
                }
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("HtmlRichTextBox.SetVerticalAlign ERROR", ex, null);
            }
        }

        /// <summary>
        /// Skipped once the control has no TopLevel or no height limit. Otherwise, each visible
        /// TextBlock's position is translated into control coordinates, and a bottom or right edge
        /// more than half a pixel outside the box is logged. Each distinct combination of name,
        /// font size, block height and box size is logged once per process until the key set is
        /// cleared.
        /// </summary>
        private static void VerifierRenduComplet(HtmlRichTextBox rtb)
        {
            try
            {
                if (rtb == null || TopLevel.GetTopLevel(rtb) == null)
                {
                    return;
                }
                double boxH = ResolveLimit(rtb.Height, rtb.MaxHeight);
                if (!IsValidLimit(boxH))
                {
                    return;
                }
                double boxW = ResolveLimit(rtb.Width, rtb.MaxWidth);
                foreach (TextBlock textBlock in FindDescendants<TextBlock>(rtb))
                {
                    if (textBlock.Bounds.Width <= 0d || textBlock.Bounds.Height <= 0d)
                    {
                        continue;
                    }
                    Point? origin = textBlock.TranslatePoint(new Point(0d, 0d), rtb);
                    if (!origin.HasValue)
                    {
                        continue;
                    }
                    double bottom = origin.Value.Y + textBlock.Bounds.Height;
                    double right = origin.Value.X + textBlock.Bounds.Width;
                    bool overflowH = bottom > boxH + 0.5;
                    // The width check only applies when a usable width limit exists.
                    bool overflowW = IsValidLimit(boxW) && right > boxW + 0.5;
                    if (!overflowH && !overflowW)
                    {
                        continue;
                    }
                    CultureInfo inv = CultureInfo.InvariantCulture;
                    string key = string.Concat(
                        rtb.Name ?? "?", "|",
                        rtb.FontSize.ToString("0.#", inv), "|",
                        textBlock.Bounds.Height.ToString("0.#", inv), "|",
                        boxW.ToString("0.#", inv), "x",
                        boxH.ToString("0.#", inv));
                    // TryAdd succeeds only for a key not seen before, so repeated layouts of the
                    // same situation log a single message.
                    if (_troncaturesSignalees.TryAdd(key, 0))
                    {
                        // Clearing bounds the set's memory at the cost of allowing earlier keys to
                        // be logged again.
                        if (_troncaturesSignalees.Count > 2048)
                        {
                            _troncaturesSignalees.Clear();
                        }
                        string message = string.Format(inv,
                            "[TEXTE-TRONQUE] zone HTML : paragraphe rendu {0:0}x{1:0} a ({2:0};{3:0}) dans une boite {4:0}x{5:0} — {6} ligne(s), taille={7:0}, du texte sera MASQUE. controle={8}",
                            textBlock.Bounds.Width,
                            textBlock.Bounds.Height,
                            origin.Value.X,
                            origin.Value.Y,
                            boxW,
                            boxH,
                            textBlock.TextLayout?.TextLines.Count ?? -1,
                            rtb.FontSize,
                            rtb.Name ?? "?");
                        PlayerErrorHelper.WriteLogInfo(message);
                    }
                }
            }
            catch (Exception ex)
            {
                // The fixed key limits the error log to once until the set is next cleared.
                if (_troncaturesSignalees.TryAdd("!erreur", 0))
                {
                    PlayerErrorHelper.WriteLogError("[TEXTE-TRONQUE] zone HTML : verification impossible", ex);
                }
            }
        }

        /// <summary>
        /// Maps the text-align attribute to Center, Right or Justify; any other value, including
        /// left, gives Left. The result is applied through reflection to every top-level paragraph.
        /// </summary>
        private static void SetHorizontalAlign(RichTextBox rtb)
        {
            try
            {
                if (rtb?.FlowDocument == null)
                {
                    return;
                }
                if (!TryGetCssAttr(rtb, "text-align", out string align))
                {
                    return;
                }
                TextAlignment alignment;
                switch (align)
                {
                    case "center":
                        alignment = TextAlignment.Center;
                        break;
                    case "right":
                        alignment = TextAlignment.Right;
                        break;
                    case "justify":
                        alignment = TextAlignment.Justify;
                        break;
                    default:
                        alignment = TextAlignment.Left;
                        break;
                }
                foreach (Paragraph paragraph in EnumerateParagraphs(rtb))
                {
                    TrySetProperty(paragraph, "TextAlignment", alignment);
                }
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("HtmlRichTextBox.SetHorizontalAlign ERROR", ex, null);
            }
        }

        /// <summary>
        /// For each inline UI container in a top-level paragraph, aligns it to the text bottom. An
        /// image inside it gets a white background behind it and is capped at half of MaxHeight, or
        /// of Height when MaxHeight is unusable; its Height then takes whatever MaxHeight holds.
        /// For example, a MaxHeight of 300 makes the image 150 tall.
        /// </summary>
        public static void ResizeRtbImages(RichTextBox rtb)
        {
            if (rtb?.FlowDocument == null)
            {
                return;
            }
            try
            {
                foreach (Paragraph paragraph in EnumerateParagraphs(rtb))
                {
                    foreach (IEditable inline in paragraph.Inlines)
                    {
                        if (inline is InlineUIContainer container)
                        {
                            container.BaselineAlignment = BaselineAlignment.TextBottom;
                            if (container.Child is Image image)
                            {
                                container.Background = Brushes.White;
                                if (IsValidLimit(rtb.MaxHeight))
                                {
                                    image.MaxHeight = rtb.MaxHeight * 0.5;
                                }
                                else if (rtb.Height > 0d)
                                {
                                    image.MaxHeight = rtb.Height * 0.5;
                                }
                                image.Height = image.MaxHeight;
                                image.HorizontalAlignment = HorizontalAlignment.Right;
                                image.VerticalAlignment = VerticalAlignment.Top;
                                image.Margin = new Thickness(1d);
                                image.Stretch = Stretch.Uniform;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("HtmlRichTextBox.ResizeRtbImages ERROR", ex, null);
            }
        }

        /// <summary>
        /// Rewrites the image tags in XAML text, but only for controls whose Name contains the
        /// fixed marker; any other control gets the input back unchanged. Worked example: Width 400
        /// and Height 300 give a figure width of 60, an image width of 54 and a height of 270. When
        /// neither Width nor MaxHeight is above 200, each matched tag is replaced by an empty
        /// string, which removes it.
        /// </summary>
        public static string DisplayNicelyImages(RichTextBox rtb, string xaml)
        {
            if (rtb == null || string.IsNullOrEmpty(rtb.Name) || !rtb.Name.Contains("_BelvarioHtmlElement_ctrl_rtb"))
            {
                return xaml;
            }
            string result = xaml;
            try
            {
                int count = 0;
                double figureWidth = (int)(rtb.Width * 0.15);
                double maxHeight = ExtensionInt.HasValue(rtb.Height) ? rtb.Height * 0.9 : rtb.MaxHeight * 0.9;
                Match match = Regex.Match(xaml, ImageRegexPattern, RegexOptions.IgnoreCase | RegexOptions.Compiled);
                string figure = string.Empty;
                for (; match.Success; match = match.NextMatch())
                {
                    figure = string.Empty;
                    count++;
                    string original = match.Groups[0].Value;
                    // The added markup inserts MaxHeight and Width before Source in the matched
                    // tag text.
                    string image = ExtensionString.ReplaceFirst(original, "<Image Source=",
                        string.Format("<Image MaxHeight=\"{1}\" Width=\"{0}\" Source=", (int)(figureWidth * 0.9), (int)maxHeight));
                    if (rtb.Width > 200d || rtb.MaxHeight > 200d)
                    {
                        // The fixed marker substring is swapped for the XML-escaped fragment
                        // written in this line.
                        figure = string.Format(DisplayImageTemplateXaml, figureWidth, image, (int)maxHeight)
                            .Replace("=pnge=QRCode=", "&amp;imgFormat=png&amp;Barcodetype=QRCode&amp;code=");
                    }
                    result = result.Replace(original, figure);
                }
                // When there is exactly one figure and it ends the document, it is moved to just
                // after the first paragraph opening tag; the search runs on a lowercased copy, so
                // the tag's case does not matter.
                if (count == 1 && !string.IsNullOrEmpty(figure) && result.EndsWith(figure + "</Paragraph></FlowDocument>"))
                {
                    result = result.Replace(figure, string.Empty);
                    int index = result.ToLower().IndexOf("<paragraph>");
                    if (index > -1)
                    {
                        result = result.Insert(index + "<paragraph>".Length, figure);
                    }
                }
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("HtmlRichTextBox.DisplayNicelyImages ERROR", ex, null);
            }
            return result;
        }

        /// <summary>
        /// A usable limit is finite and positive, which excludes NaN (auto size) and infinity
        /// (unset maximum).
        /// </summary>
        private static bool IsValidLimit(double v)
        {
            return !double.IsInfinity(v) && !double.IsNaN(v) && v > 0d;
        }

        /// <summary>
        /// For example, a NaN Height with a MaxHeight of 150 gives 150; callers still validate the
        /// fallback value.
        /// </summary>
        private static double ResolveLimit(double primary, double fallback)
        {
            return IsValidLimit(primary) ? primary : fallback;
        }

        /// <summary>
        /// Empty input gives an empty list. Otherwise the markup is parsed, and the walk starts
        /// from the control's weight, style and foreground, without underline. If parsing or
        /// walking throws, the tags are stripped with a regex, entities decoded and the text
        /// trimmed, and the result is added as a single plain run.
        /// </summary>
        private static IEnumerable<EditableRun> ParseHtmlInlines(string html, RichTextBox source)
        {
            List<EditableRun> runs = new List<EditableRun>();
            if (string.IsNullOrEmpty(html))
            {
                return runs;
            }
            try
            {
                HtmlDocument document = new HtmlDocument { OptionAutoCloseOnEnd = true };
                document.LoadHtml(html);
                RunFormat format = new RunFormat
                {
                    Weight = source.FontWeight,
                    Style = source.FontStyle,
                    Foreground = source.Foreground,
                    Underline = false
                };
                WalkHtml(document.DocumentNode, format, runs, source);
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("HtmlRichTextBox.ParseHtmlInlines ERROR", ex, null);
                string plain = WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]+>", string.Empty)).Trim();
                if (!string.IsNullOrEmpty(plain))
                {
                    runs.Add(BuildRun(plain, new RunFormat
                    {
                        Weight = source.FontWeight,
                        Style = source.FontStyle,
                        Foreground = source.Foreground
                    }, source));
                }
            }
            return runs;
        }

        /// <summary>
        /// Depth-first walk that adds one run for each non-empty text node, so white space between
        /// tags becomes runs too. br adds a newline run, and block elements add a newline after
        /// their content. Bold, italic and underline tags change the format passed to their
        /// children only. Unknown elements pass through transparently, and nodes other than text
        /// and element nodes, such as comments, are ignored.
        /// </summary>
        private static void WalkHtml(HtmlNode node, RunFormat ctx, List<EditableRun> output, RichTextBox source)
        {
            foreach (HtmlNode child in node.ChildNodes)
            {
                if (child.NodeType == HtmlNodeType.Text)
                {
                    // HtmlAgilityPack leaves entities encoded in the text, hence the explicit
                    // decode.
                    string text = WebUtility.HtmlDecode(child.InnerText);
                    if (!string.IsNullOrEmpty(text))
                    {
                        output.Add(BuildRun(text, ctx, source));
                    }
                }
                else if (child.NodeType == HtmlNodeType.Element)
                {
                    switch (child.Name.ToLowerInvariant())
                    {
                        case "br":
                            output.Add(BuildRun("\n", ctx, source));
                            break;
                        case "li":
                        case "h1":
                        case "h2":
                        case "h3":
                        case "h4":
                        case "h5":
                        case "h6":
                        case "div":
                        case "p":
                            WalkHtml(child, ctx, output, source);
                            output.Add(BuildRun("\n", ctx, source));
                            break;
                        case "strong":
                        case "b":
                            WalkHtml(child, With(ctx, weight: FontWeight.Bold), output, source);
                            break;
                        case "em":
                        case "i":
                            WalkHtml(child, With(ctx, style: FontStyle.Italic), output, source);
                            break;
                        case "u":
                            WalkHtml(child, With(ctx, underline: true), output, source);
                            break;
                        case "font":
                        case "span":
                            {
                                IBrush foreground = ctx.Foreground;
                                FontFamily fontFamily = ctx.FontFamily;
                                double? fontSize = ctx.FontSize;
                                // Relative sizes are computed from the inherited size, or from the
                                // control's size at the top level: an inherited 20 with style
                                // font-size:150% gives 30.
                                double baseSize = ctx.FontSize ?? source.FontSize;
                                string color = child.GetAttributeValue("color", (string)null);
                                if (color != null)
                                {
                                    foreground = ParseColor(WebUtility.HtmlDecode(color)) ?? foreground;
                                }
                                string face = child.GetAttributeValue("face", (string)null);
                                if (face != null)
                                {
                                    fontFamily = ParseFontFamilyList(WebUtility.HtmlDecode(face)) ?? fontFamily;
                                }
                                string size = child.GetAttributeValue("size", (string)null);
                                if (size != null)
                                {
                                    // A size attribute that cannot be parsed keeps the inherited
                                    // size.
                                    fontSize = ParseLegacyFontSize(size, baseSize) ?? fontSize;
                                }
                                string style = child.GetAttributeValue("style", (string)null);
                                if (style != null)
                                {
                                    string decoded = WebUtility.HtmlDecode(style);
                                    // Style values are read after the attributes, so the style
                                    // wins on a conflict, and a value that cannot be parsed keeps
                                    // the previous one.
                                    foreground = ExtractStyleColor(decoded) ?? foreground;
                                    fontFamily = ExtractStyleFontFamily(decoded) ?? fontFamily;
                                    fontSize = ExtractStyleFontSize(decoded, baseSize) ?? fontSize;
                                }
                                WalkHtml(child, With(ctx, foreground: foreground, fontFamily: fontFamily, fontSize: fontSize), output, source);
                                break;
                            }
                        default:
                            WalkHtml(child, ctx, output, source);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns a copy with only the given fields replaced; since RunFormat is a struct, the
        /// parent context seen by sibling nodes stays unchanged.
        /// </summary>
        private static RunFormat With(RunFormat src, FontWeight? weight = null, FontStyle? style = null, IBrush foreground = null, bool? underline = null, FontFamily fontFamily = null, double? fontSize = null)
        {
            return new RunFormat
            {
                Weight = weight ?? src.Weight,
                Style = style ?? src.Style,
                Foreground = foreground ?? src.Foreground,
                Underline = underline ?? src.Underline,
                FontFamily = fontFamily ?? src.FontFamily,
                FontSize = fontSize.HasValue ? fontSize : src.FontSize
            };
        }

        /// <summary>
        /// A null family or size in the context falls back to the control's value. A size that is
        /// not positive, or is NaN, leaves the run's default size. Underline is only set when
        /// requested.
        /// </summary>
        private static EditableRun BuildRun(string text, RunFormat ctx, RichTextBox source)
        {
            EditableRun run = new EditableRun { Text = text };
            FontFamily fontFamily = ctx.FontFamily ?? source.FontFamily;
            if (fontFamily != null)
            {
                run.FontFamily = fontFamily;
            }
            double fontSize = ctx.FontSize ?? source.FontSize;
            if (fontSize > 0d && !double.IsNaN(fontSize))
            {
                run.FontSize = fontSize;
            }
            run.FontWeight = ctx.Weight;
            run.FontStyle = ctx.Style;
            if (ctx.Foreground != null)
            {
                run.Foreground = ctx.Foreground;
            }
            if (ctx.Underline)
            {
                run.TextDecorations = TextDecorations.Underline;
            }
            return run;
        }

        /// <summary>
        /// Accepts rgb() and rgba() with integer channels clamped to 0–255, and anything else that
        /// Color.Parse accepts. Any parse failure, including channel digits too large for an int,
        /// returns null, and callers then keep the inherited colour.
        /// </summary>
        private static IBrush ParseColor(string s)
        {
            if (string.IsNullOrWhiteSpace(s))
            {
                return null;
            }
            s = s.Trim();
            Match match = Regex.Match(s, "^rgba?\\(\\s*(\\d+)\\s*,\\s*(\\d+)\\s*,\\s*(\\d+)\\s*(?:,\\s*([\\d.]+)\\s*)?\\)$", RegexOptions.IgnoreCase);
            if (match.Success)
            {
                try
                {
                    byte r = (byte)Math.Clamp(int.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture), 0, 255);
                    byte g = (byte)Math.Clamp(int.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture), 0, 255);
                    byte b = (byte)Math.Clamp(int.Parse(match.Groups[3].Value, CultureInfo.InvariantCulture), 0, 255);
                    byte alpha = 255;
                    if (match.Groups[4].Success && double.TryParse(match.Groups[4].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double a))
                    {
                        // Alpha is a fraction scaled to 255 and clamped: 0.5 gives
                        // Math.Round(127.5) = 128.
                        alpha = (byte)Math.Clamp((int)Math.Round(a * 255d), 0, 255);
                    }
                    return new SolidColorBrush(Color.FromArgb(alpha, r, g, b), 1d);
                }
                catch
                {
                    return null;
                }
            }
            try
            {
                return new SolidColorBrush(Color.Parse(s), 1d);
            }
            catch
            {
                return null;
            }
        }

        private static IBrush ExtractStyleColor(string style)
        {
            // The property must start the string or follow a semicolon, so background-color does
            // not match; the value runs up to the next semicolon.
            Match match = Regex.Match(style, "(?:^|;)\\s*color\\s*:\\s*([^;]+)", RegexOptions.IgnoreCase);
            if (!match.Success)
            {
                return null;
            }
            return ParseColor(match.Groups[1].Value);
        }

        /// <summary>
        /// Tries each comma-separated name with its quotes and spaces removed, skipping CSS generic
        /// keywords. It returns the resolution of the first name whose resolution does not throw,
        /// so for "\"My Font\", serif" only My Font is tried; it returns null if no name qualifies.
        /// </summary>
        private static FontFamily ParseFontFamilyList(string list)
        {
            if (string.IsNullOrWhiteSpace(list))
            {
                return null;
            }
            foreach (string part in list.Split(',', StringSplitOptions.None))
            {
                string name = part.Trim().Trim('"', '\'').Trim();
                if (!string.IsNullOrEmpty(name) && !IsGenericFontFamily(name))
                {
                    try
                    {
                        return FontFamilyResolver.Resolve(name);
                    }
                    catch
                    {
                    }
                }
            }
            return null;
        }

        private static FontFamily ExtractStyleFontFamily(string style)
        {
            Match match = Regex.Match(style, "(?:^|;)\\s*font-family\\s*:\\s*([^;]+)", RegexOptions.IgnoreCase);
            if (!match.Success)
            {
                return null;
            }
            return ParseFontFamilyList(match.Groups[1].Value);
        }

        /// <summary>
        /// CSS generic family keywords, compared case-insensitively; they are never passed to the
        /// resolver.
        /// </summary>
        private static bool IsGenericFontFamily(string name)
        {
            string lower = name.ToLowerInvariant();
            return lower == "serif" || lower == "sans-serif" || lower == "monospace" || lower == "cursive" || lower == "fantasy"
                || lower == "system-ui" || lower == "ui-serif" || lower == "ui-sans-serif" || lower == "ui-monospace" || lower == "ui-rounded";
        }

        /// <summary>
        /// Reads font-size from an inline style with the same anchoring as the color lookup, and
        /// resolves relative units against baseSize.
        /// </summary>
        private static double? ExtractStyleFontSize(string style, double baseSize)
        {
            Match match = Regex.Match(style, "(?:^|;)\\s*font-size\\s*:\\s*([^;]+)", RegexOptions.IgnoreCase);
            if (!match.Success)
            {
                return null;
            }
            return ParseCssLength(match.Groups[1].Value, baseSize);
        }

        /// <summary>
        /// A signed value is relative to the base: base 16 with +2 gives 16 * 1.44 = 23.04, and -1
        /// gives about 13.33. An unsigned value from 1 to 7 maps to a fixed pixel size; anything
        /// else returns null.
        /// </summary>
        private static double? ParseLegacyFontSize(string sizeAttr, double baseSize)
        {
            if (string.IsNullOrWhiteSpace(sizeAttr))
            {
                return null;
            }
            string value = sizeAttr.Trim();
            if (value.StartsWith("+") || value.StartsWith("-"))
            {
                if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int delta))
                {
                    return baseSize * Math.Pow(1.2, delta);
                }
                return null;
            }
            if (!int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int level))
            {
                return null;
            }
            switch (level)
            {
                case 1: return 10;
                case 2: return 13;
                case 3: return 16;
                case 4: return 18;
                case 5: return 24;
                case 6: return 32;
                case 7: return 48;
                default: return null;
            }
        }

        /// <summary>
        /// Accepts a number with an optional unit: unitless and px values are used as they are,
        /// 12pt gives about 16, em and rem both multiply baseSize (so rem is not tied to a root
        /// size), and % takes a hundredth of it. Keywords such as large, and malformed numbers like
        /// 1.2.3, return null.
        /// </summary>
        private static double? ParseCssLength(string raw, double baseSize)
        {
            if (string.IsNullOrWhiteSpace(raw))
            {
                return null;
            }
            Match match = Regex.Match(raw.Trim(), "^([\\d.]+)\\s*(px|pt|em|rem|%)?$", RegexOptions.IgnoreCase);
            if (!match.Success)
            {
                return null;
            }
            if (!double.TryParse(match.Groups[1].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double number))
            {
                return null;
            }
            switch (match.Groups[2].Value.ToLowerInvariant())
            {
                case "":
                case "px":
                    return number;
                case "pt":
                    return number * 1.333333;
                case "em":
                case "rem":
                    return number * baseSize;
                case "%":
                    return number * baseSize / 100d;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Attributes come from a Dictionary&lt;string, string&gt; stored in Tag; any other Tag
        /// gives false. The value is trimmed and lowercased, so the switch statements compare
        /// against lowercase literals.
        /// </summary>
        private static bool TryGetCssAttr(RichTextBox rtb, string key, out string value)
        {
            value = null;
            if (!(rtb?.Tag is Dictionary<string, string> attributes))
            {
                return false;
            }
            if (!WPFStaticTools.DicEntryExistsAndNotEmpty(attributes, key))
            {
                return false;
            }
            value = attributes[key].Trim().ToLowerInvariant();
            return true;
        }

        /// <summary>
        /// Lazily yields only the top-level Paragraph blocks; other block kinds and nested content
        /// are never visited by any caller.
        /// </summary>
        private static IEnumerable<Paragraph> EnumerateParagraphs(RichTextBox rtb)
        {
            if (rtb?.FlowDocument == null)
            {
                yield break;
            }
            foreach (Block block in rtb.FlowDocument.Blocks)
            {
                if (block is Paragraph paragraph)
                {
                    yield return paragraph;
                }
            }
        }

        private static void PropagateTextProperties(RichTextBox source, EditableRun target)
        {
            if (source == null || target == null)
            {
                return;
            }
            try
            {
                if (source.FontSize > 0d && !double.IsNaN(source.FontSize))
                {
                    target.FontSize = source.FontSize;
                }
                if (source.FontFamily != null)
                {
                    target.FontFamily = source.FontFamily;
                }
                if (source.Foreground != null)
                {
                    target.Foreground = source.Foreground;
                }
                target.FontWeight = source.FontWeight;
                target.FontStyle = source.FontStyle;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Copies the control's text properties onto the paragraph through reflection; properties
        /// that are missing, of another type or null are skipped silently.
        /// </summary>
        private static void PropagateTextProperties(RichTextBox source, Paragraph target)
        {
            if (source == null || target == null)
            {
                return;
            }
            TrySetProperty(target, "FontSize", source.FontSize);
            TrySetProperty(target, "FontFamily", source.FontFamily);
            TrySetProperty(target, "Foreground", source.Foreground);
            TrySetProperty(target, "FontWeight", source.FontWeight);
            TrySetProperty(target, "FontStyle", source.FontStyle);
        }

        /// <summary>
        /// Sets a public property by name only when it is writable and the value fits its type;
        /// every exception is swallowed, so a failed set leaves the target unchanged.
        /// </summary>
        private static void TrySetProperty(object target, string name, object value)
        {
            if (target == null || value == null)
            {
                return;
            }
            try
            {
                PropertyInfo property = target.GetType().GetProperty(name);
                if (property != null && property.CanWrite && property.PropertyType.IsInstanceOfType(value))
                {
                    property.SetValue(target, value);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Called on attachment; ApplyLineHeightToVisuals applies the same setting again on later
        /// layout passes.
        /// </summary>
        private static void DisableInnerScrollbars(Control root)
        {
            if (root == null)
            {
                return;
            }
            try
            {
                foreach (ScrollViewer scrollViewer in FindDescendants<ScrollViewer>(root))
                {
                    scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
                    scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Lazy pre-order search of the visual tree that also yields matches nested inside other
        /// matches.
        /// </summary>
        private static IEnumerable<T> FindDescendants<T>(Visual root) where T : Visual
        {
            foreach (Visual child in root.GetVisualChildren())
            {
                if (child is T match)
                {
                    yield return match;
                }
                foreach (T descendant in FindDescendants<T>(child))
                {
                    yield return descendant;
                }
            }
        }

        /// <summary>
        /// Re-arms the visual loop first, then makes sure there is a document holding at least one
        /// paragraph with a non-breaking-space run. An existing document with blocks only has its
        /// empty runs patched.
        /// </summary>
        private static void EnsureNonEmptyFlowDocument(RichTextBox rtb)
        {
            (rtb as HtmlRichTextBox)?.ArmerVisuels();
            if (rtb == null)
            {
                return;
            }
            try
            {
                if (rtb.FlowDocument == null)
                {
                    FlowDocument document = new FlowDocument();
                    Paragraph paragraph = new Paragraph(document);
                    paragraph.Inlines.Add(new EditableRun(EmptyRunSubstitute));
                    document.Blocks.Add(paragraph);
                    rtb.FlowDocument = document;
                }
                else if (rtb.FlowDocument.Blocks.Count == 0)
                {
                    Paragraph paragraph = new Paragraph(rtb.FlowDocument);
                    paragraph.Inlines.Add(new EditableRun(EmptyRunSubstitute));
                    rtb.FlowDocument.Blocks.Add(paragraph);
                }
                else
                {
                    EnsureNoEmptyEditableRuns(rtb);
                }
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("HtmlRichTextBox.EnsureNonEmptyFlowDocument ERROR", ex, null);
            }
        }

        /// <summary>
        /// Formatting inherited during the HTML walk; a null FontFamily or FontSize means BuildRun
        /// uses the control's value.
        /// </summary>
        private struct RunFormat
        {
            public FontWeight Weight;
            public FontStyle Style;
            public IBrush Foreground;
            public bool Underline;
            public FontFamily FontFamily;
            public double? FontSize;
        }
    }
}
