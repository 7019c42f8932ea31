// Stand-in for MessageBoxManager of the MsBox.Avalonia package (not served here): only the two
// GetMessageBoxStandard overloads that SyleTia calls (MessageBoxHelper, BelvarioRegistration),
// written from those calls.
using MsBox.Avalonia.Base;
using MsBox.Avalonia.Dto;

namespace MsBox.Avalonia
{
    public static class MessageBoxManager
    {
        /// <summary>A box with an OK button, no icon, centred on the screen.</summary>
        public static IMsBox<Enums.ButtonResult> GetMessageBoxStandard(string title, string text)
        {
            return new MsBoxStandard(new MessageBoxStandardParams
            {
                ContentTitle = title,
                ContentMessage = text
            });
        }

        public static IMsBox<Enums.ButtonResult> GetMessageBoxStandard(MessageBoxStandardParams @params)
        {
            return new MsBoxStandard(@params);
        }
    }
}
