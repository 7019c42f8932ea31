// Stand-in for RichTextBox of the AvRichTextBox package (not served here): only the members
// SyleTia uses (HtmlRichTextBox derives from it: FlowDocument, IsReadOnly, CaretBrush,
// HorizontalContentAlignment, plus the inherited TemplatedControl members), written from those
// calls. It shows its FlowDocument read-only: one wrapping text block per paragraph, in a
// scroll viewer, holding the paragraph's runs with their own format; any change of the document,
// its blocks, a paragraph's runs or format, or a run is shown at once.
using System.Collections.Specialized;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;

namespace AvRichTextBox
{
    public class RichTextBox : TemplatedControl
    {
        private const string ParagraphsPartName = "PART_Paragraphs";

        public static readonly DirectProperty<RichTextBox, FlowDocument> FlowDocumentProperty =
            AvaloniaProperty.RegisterDirect<RichTextBox, FlowDocument>(nameof(FlowDocument),
                o => o.FlowDocument, (o, v) => o.FlowDocument = v);

        public static readonly StyledProperty<bool> IsReadOnlyProperty =
            AvaloniaProperty.Register<RichTextBox, bool>(nameof(IsReadOnly));

        public static readonly StyledProperty<IBrush> CaretBrushProperty =
            AvaloniaProperty.Register<RichTextBox, IBrush>(nameof(CaretBrush));

        public static readonly StyledProperty<HorizontalAlignment> HorizontalContentAlignmentProperty =
            ContentControl.HorizontalContentAlignmentProperty.AddOwner<RichTextBox>();

        private readonly List<ParagraphView> _shown = new List<ParagraphView>();
        private FlowDocument _flowDocument;
        private StackPanel _paragraphsPanel;

        static RichTextBox()
        {
            TemplateProperty.OverrideDefaultValue<RichTextBox>(new FuncControlTemplate<RichTextBox>(BuildTemplate));
        }

        public RichTextBox()
        {
            FlowDocument = new FlowDocument();
        }

        /// <summary>The document shown; setting another one shows it in place of the current one.</summary>
        public FlowDocument FlowDocument
        {
            get => _flowDocument;
            set
            {
                FlowDocument old = _flowDocument;
                if (!SetAndRaise(FlowDocumentProperty, ref _flowDocument, value))
                {
                    return;
                }
                if (old != null)
                {
                    old.Blocks.CollectionChanged -= OnBlocksChanged;
                }
                if (value != null)
                {
                    value.Blocks.CollectionChanged += OnBlocksChanged;
                }
                ShowDocument();
            }
        }

        /// <summary>Whether the user may change the text; the stand-in only displays, so the text
        /// stays as the code writes it either way.</summary>
        public bool IsReadOnly
        {
            get => GetValue(IsReadOnlyProperty);
            set => SetValue(IsReadOnlyProperty, value);
        }

        /// <summary>Brush of the caret of an editable box (the stand-in draws no caret).</summary>
        public IBrush CaretBrush
        {
            get => GetValue(CaretBrushProperty);
            set => SetValue(CaretBrushProperty, value);
        }

        /// <summary>How the paragraphs are placed across the box when they are narrower than it.</summary>
        public HorizontalAlignment HorizontalContentAlignment
        {
            get => GetValue(HorizontalContentAlignmentProperty);
            set => SetValue(HorizontalContentAlignmentProperty, value);
        }

        // Border (background, border, padding) > ScrollViewer (the box's attached scroll bar
        // settings) > StackPanel of the paragraphs.
        private static Control BuildTemplate(RichTextBox owner, INameScope scope)
        {
            StackPanel paragraphs = new StackPanel { Name = ParagraphsPartName };
            paragraphs.Bind(HorizontalAlignmentProperty, owner.GetObservable(HorizontalContentAlignmentProperty), BindingPriority.Template);
            scope.Register(ParagraphsPartName, paragraphs);

            ScrollViewer scrollViewer = new ScrollViewer { Content = paragraphs };
            scrollViewer.Bind(ScrollViewer.VerticalScrollBarVisibilityProperty,
                owner.GetObservable(ScrollViewer.VerticalScrollBarVisibilityProperty), BindingPriority.Template);
            scrollViewer.Bind(ScrollViewer.HorizontalScrollBarVisibilityProperty,
                owner.GetObservable(ScrollViewer.HorizontalScrollBarVisibilityProperty), BindingPriority.Template);

            Border border = new Border { Child = scrollViewer };
            border.Bind(Border.BackgroundProperty, owner.GetObservable(BackgroundProperty), BindingPriority.Template);
            border.Bind(Border.BorderBrushProperty, owner.GetObservable(BorderBrushProperty), BindingPriority.Template);
            border.Bind(Border.BorderThicknessProperty, owner.GetObservable(BorderThicknessProperty), BindingPriority.Template);
            border.Bind(Border.CornerRadiusProperty, owner.GetObservable(CornerRadiusProperty), BindingPriority.Template);
            border.Bind(Border.PaddingProperty, owner.GetObservable(PaddingProperty), BindingPriority.Template);
            return border;
        }

        protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
        {
            base.OnApplyTemplate(e);
            _paragraphsPanel = e.NameScope.Find<StackPanel>(ParagraphsPartName);
            ShowDocument();
        }

        private void OnBlocksChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ShowDocument();
        }

        /// <summary>Replaces the shown paragraphs by those of the current document.</summary>
        private void ShowDocument()
        {
            foreach (ParagraphView view in _shown)
            {
                view.Detach();
            }
            _shown.Clear();
            if (_paragraphsPanel == null)
            {
                return;
            }
            _paragraphsPanel.Children.Clear();
            if (_flowDocument == null)
            {
                return;
            }
            foreach (Block block in _flowDocument.Blocks)
            {
                if (block is Paragraph paragraph)
                {
                    ParagraphView view = new ParagraphView(paragraph);
                    _shown.Add(view);
                    _paragraphsPanel.Children.Add(view.TextBlock);
                }
            }
        }

        /// <summary>The text block that shows one paragraph; it follows the paragraph's runs and format.</summary>
        private sealed class ParagraphView
        {
            private static readonly (AvaloniaProperty Source, AvaloniaProperty Target)[] FormatProperties =
            {
                (Paragraph.FontSizeProperty, Avalonia.Controls.TextBlock.FontSizeProperty),
                (Paragraph.FontFamilyProperty, Avalonia.Controls.TextBlock.FontFamilyProperty),
                (Paragraph.ForegroundProperty, Avalonia.Controls.TextBlock.ForegroundProperty),
                (Paragraph.FontWeightProperty, Avalonia.Controls.TextBlock.FontWeightProperty),
                (Paragraph.FontStyleProperty, Avalonia.Controls.TextBlock.FontStyleProperty),
                (Paragraph.LineHeightProperty, Avalonia.Controls.TextBlock.LineHeightProperty),
                (Paragraph.TextAlignmentProperty, Avalonia.Controls.TextBlock.TextAlignmentProperty)
            };

            private readonly Paragraph _paragraph;

            public ParagraphView(Paragraph paragraph)
            {
                _paragraph = paragraph;
                TextBlock = new SelectableTextBlock { TextWrapping = TextWrapping.Wrap };
                // Only the format the paragraph really sets overrides what the box passes down.
                foreach ((AvaloniaProperty source, AvaloniaProperty target) in FormatProperties)
                {
                    if (paragraph.IsSet(source))
                    {
                        TextBlock.SetValue(target, paragraph.GetValue(source));
                    }
                }
                FillRuns();
                paragraph.Inlines.CollectionChanged += OnInlinesChanged;
                paragraph.PropertyChanged += OnParagraphPropertyChanged;
            }

            public SelectableTextBlock TextBlock { get; }

            /// <summary>Stops following the paragraph and frees its runs, so that another view can show them.</summary>
            public void Detach()
            {
                _paragraph.Inlines.CollectionChanged -= OnInlinesChanged;
                _paragraph.PropertyChanged -= OnParagraphPropertyChanged;
                TextBlock.Inlines?.Clear();
            }

            private void OnInlinesChanged(object sender, NotifyCollectionChangedEventArgs e)
            {
                FillRuns();
            }

            private void OnParagraphPropertyChanged(object sender, AvaloniaPropertyChangedEventArgs e)
            {
                foreach ((AvaloniaProperty source, AvaloniaProperty target) in FormatProperties)
                {
                    if (e.Property == source)
                    {
                        TextBlock.SetValue(target, e.NewValue);
                    }
                }
            }

            // A run can be shown by one text block only: the block's runs are cleared before the
            // paragraph's current runs go in.
            private void FillRuns()
            {
                InlineCollection inlines = TextBlock.Inlines ?? (TextBlock.Inlines = new InlineCollection());
                inlines.Clear();
                foreach (IEditable item in _paragraph.Inlines)
                {
                    if (item is Inline inline)
                    {
                        inlines.Add(inline);
                    }
                }
            }
        }
    }
}
