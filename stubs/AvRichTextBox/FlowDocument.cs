// Stand-in for the document model of the AvRichTextBox package (not served here): FlowDocument and
// Block, with only the members SyleTia calls (HtmlRichTextBox), written from those calls.
using System.Collections.ObjectModel;
using Avalonia;

namespace AvRichTextBox
{
    /// <summary>The content of a RichTextBox: its blocks, shown one under the other.</summary>
    public class FlowDocument
    {
        /// <summary>The blocks in reading order; a RichTextBox showing the document follows every
        /// change of this collection.</summary>
        public ObservableCollection<Block> Blocks { get; } = new ObservableCollection<Block>();
    }

    /// <summary>An element of <see cref="FlowDocument.Blocks"/>; the stand-in shows Paragraph blocks.</summary>
    public abstract class Block : AvaloniaObject
    {
    }
}
