// Stand-in for Paragraph of the AvRichTextBox package (not served here): only the members SyleTia
// uses (HtmlRichTextBox: the constructor, Inlines, and the format properties it sets by name:
// FontSize, FontFamily, Foreground, FontWeight, FontStyle, LineHeight, TextAlignment), written from
// those calls.
using System.Collections.ObjectModel;
using Avalonia;
using Avalonia.Media;

namespace AvRichTextBox
{
    /// <summary>A block of runs laid out together, wrapped to the width of the box. The format
    /// properties apply to the whole paragraph when they are set; a run's own values win over them.</summary>
    public class Paragraph : Block
    {
        public static readonly StyledProperty<double> FontSizeProperty =
            AvaloniaProperty.Register<Paragraph, double>(nameof(FontSize));

        public static readonly StyledProperty<FontFamily> FontFamilyProperty =
            AvaloniaProperty.Register<Paragraph, FontFamily>(nameof(FontFamily));

        public static readonly StyledProperty<IBrush> ForegroundProperty =
            AvaloniaProperty.Register<Paragraph, IBrush>(nameof(Foreground));

        public static readonly StyledProperty<FontWeight> FontWeightProperty =
            AvaloniaProperty.Register<Paragraph, FontWeight>(nameof(FontWeight), FontWeight.Normal);

        public static readonly StyledProperty<FontStyle> FontStyleProperty =
            AvaloniaProperty.Register<Paragraph, FontStyle>(nameof(FontStyle), FontStyle.Normal);

        public static readonly StyledProperty<double> LineHeightProperty =
            AvaloniaProperty.Register<Paragraph, double>(nameof(LineHeight), double.NaN);

        public static readonly StyledProperty<TextAlignment> TextAlignmentProperty =
            AvaloniaProperty.Register<Paragraph, TextAlignment>(nameof(TextAlignment), TextAlignment.Left);

        /// <summary>Creates an empty paragraph for <paramref name="document"/>; it is shown once it is
        /// added to that document's Blocks (the stand-in keeps no other link to the document).</summary>
        public Paragraph(FlowDocument document)
        {
        }

        /// <summary>The runs of the paragraph, in order; a RichTextBox showing it follows every change.</summary>
        public ObservableCollection<IEditable> Inlines { get; } = new ObservableCollection<IEditable>();

        public double FontSize
        {
            get => GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }

        public FontFamily FontFamily
        {
            get => GetValue(FontFamilyProperty);
            set => SetValue(FontFamilyProperty, value);
        }

        public IBrush Foreground
        {
            get => GetValue(ForegroundProperty);
            set => SetValue(ForegroundProperty, value);
        }

        public FontWeight FontWeight
        {
            get => GetValue(FontWeightProperty);
            set => SetValue(FontWeightProperty, value);
        }

        public FontStyle FontStyle
        {
            get => GetValue(FontStyleProperty);
            set => SetValue(FontStyleProperty, value);
        }

        public double LineHeight
        {
            get => GetValue(LineHeightProperty);
            set => SetValue(LineHeightProperty, value);
        }

        public TextAlignment TextAlignment
        {
            get => GetValue(TextAlignmentProperty);
            set => SetValue(TextAlignmentProperty, value);
        }
    }
}
