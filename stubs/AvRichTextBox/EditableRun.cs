// Stand-in for EditableRun and IEditable of the AvRichTextBox package (not served here): only the
// members SyleTia uses (HtmlRichTextBox), written from those calls. EditableRun is an Avalonia Run,
// so Text, FontSize, FontWeight, FontFamily, FontStyle, Foreground and TextDecorations are the
// Run's own, and a change to any of them re-lays out the paragraph that shows the run.
using Avalonia.Controls.Documents;

namespace AvRichTextBox
{
    /// <summary>An element of <see cref="Paragraph.Inlines"/>.</summary>
    public interface IEditable
    {
    }

    /// <summary>A run of text with one format.</summary>
    public class EditableRun : Run, IEditable
    {
        public EditableRun()
        {
        }

        public EditableRun(string text) : base(text)
        {
        }
    }
}
