// Stand-in for the box interfaces of the MsBox.Avalonia package (not served here): only the
// members SyleTia calls (MessageBoxHelper), written from those calls.
using Avalonia.Controls;

namespace MsBox.Avalonia.Base
{
    /// <summary>A message box that yields the button pressed once it is closed.</summary>
    public interface IMsBox<T>
    {
        /// <summary>Shows the box in a window of its own (over the main window when there is one).</summary>
        Task<T> ShowAsync();

        /// <summary>Shows the box modally over <paramref name="owner"/>: a dialog of it when it is a
        /// Window, otherwise inside it, in place of its content until the box closes.</summary>
        Task<T> ShowAsPopupAsync(ContentControl owner);
    }

    /// <summary>A box that can be closed from code; the pending Show task then yields no button.</summary>
    public interface IClose
    {
        void Close();
    }
}
