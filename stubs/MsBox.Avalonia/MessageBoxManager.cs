// Stand-in for MessageBoxManager of the MsBox.Avalonia package (not served here): only the
// GetMessageBoxStandard overload that SyleTia calls (MessageBoxHelper), written from that call.
using MsBox.Avalonia.Base;
using MsBox.Avalonia.Dto;

namespace MsBox.Avalonia
{
    public static class MessageBoxManager
    {
        public static IMsBox<Enums.ButtonResult> GetMessageBoxStandard(MessageBoxStandardParams @params)
        {
            return new MsBoxStandard(@params);
        }
    }
}
