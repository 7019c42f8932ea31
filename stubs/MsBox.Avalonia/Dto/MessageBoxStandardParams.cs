// Stand-in for the parameters class of the MsBox.Avalonia package (not served here): only the
// members SyleTia sets (MessageBoxHelper), written from those calls.
using Avalonia.Controls;
using MsBox.Avalonia.Enums;

namespace MsBox.Avalonia.Dto
{
    /// <summary>What a standard box shows: title, message, buttons, icon, and where its window opens.</summary>
    public class MessageBoxStandardParams
    {
        public string ContentTitle { get; set; } = string.Empty;
        public string ContentMessage { get; set; } = string.Empty;
        public ButtonEnum ButtonDefinitions { get; set; } = ButtonEnum.Ok;
        public Icon Icon { get; set; } = Icon.None;
        public WindowStartupLocation WindowStartupLocation { get; set; } = WindowStartupLocation.CenterScreen;
    }
}
