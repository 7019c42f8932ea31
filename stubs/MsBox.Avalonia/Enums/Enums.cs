// Stand-in for the enums of the MsBox.Avalonia package (not served here): only the values that
// SyleTia uses (MessageBoxHelper, ConfigViewNext), written from those calls.
namespace MsBox.Avalonia.Enums
{
    /// <summary>Which buttons the box shows.</summary>
    public enum ButtonEnum
    {
        Ok,
        YesNo
    }

    /// <summary>The button the user pressed; None when the box was closed without a click.</summary>
    public enum ButtonResult
    {
        None,
        Ok,
        Yes,
        No
    }

    /// <summary>The marker shown beside the message.</summary>
    public enum Icon
    {
        None,
        Error,
        Info,
        Question,
        Warning
    }
}
