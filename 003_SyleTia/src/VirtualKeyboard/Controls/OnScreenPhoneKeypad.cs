using System.Collections.ObjectModel;
using SyleTia.VirtualKeyboard.LogicalKeys;

namespace SyleTia.VirtualKeyboard.Controls;

/// <summary>
/// Telephone keypad of the floating keyboard ("☎" mode, opened for phone fields): the dial pad
/// digits with * and #, the international prefix +, Space, Backspace and Enter.
/// </summary>
public class OnScreenPhoneKeypad : OnScreenKeyboardSection
{
    public OnScreenPhoneKeypad()
    {
        Keys = new ObservableCollection<OnScreenKey>
        {
            new OnScreenKey { GridRow = 0, GridColumn = 0, Key = new StringKey("1", "1") },
            new OnScreenKey { GridRow = 0, GridColumn = 1, Key = new StringKey("2", "2") },
            new OnScreenKey { GridRow = 0, GridColumn = 2, Key = new StringKey("3", "3") },
            new OnScreenKey { GridRow = 0, GridColumn = 3, Key = new VirtualKey(KeyAction.Backspace, "⌫") },

            new OnScreenKey { GridRow = 1, GridColumn = 0, Key = new StringKey("4", "4") },
            new OnScreenKey { GridRow = 1, GridColumn = 1, Key = new StringKey("5", "5") },
            new OnScreenKey { GridRow = 1, GridColumn = 2, Key = new StringKey("6", "6") },
            new OnScreenKey { GridRow = 1, GridColumn = 3, Key = new StringKey("+", "+") },

            new OnScreenKey { GridRow = 2, GridColumn = 0, Key = new StringKey("7", "7") },
            new OnScreenKey { GridRow = 2, GridColumn = 1, Key = new StringKey("8", "8") },
            new OnScreenKey { GridRow = 2, GridColumn = 2, Key = new StringKey("9", "9") },
            new OnScreenKey { GridRow = 2, GridColumn = 3, Key = new VirtualKey(KeyAction.Space, "␣") },

            new OnScreenKey { GridRow = 3, GridColumn = 0, Key = new StringKey("*", "*") },
            new OnScreenKey { GridRow = 3, GridColumn = 1, Key = new StringKey("0", "0") },
            new OnScreenKey { GridRow = 3, GridColumn = 2, Key = new StringKey("#", "#") },
            new OnScreenKey { GridRow = 3, GridColumn = 3, Key = new VirtualKey(KeyAction.Enter, "⏎") },
        };
    }
}
