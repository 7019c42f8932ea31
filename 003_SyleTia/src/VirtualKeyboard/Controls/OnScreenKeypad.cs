using System.Collections.ObjectModel;
using Avalonia.Controls;
using SyleTia.VirtualKeyboard.LogicalKeys;

namespace SyleTia.VirtualKeyboard.Controls;

/// <summary>
/// Numeric keypad of the floating keyboard ("123" mode): digits, decimal separators, minus sign,
/// Backspace and Enter.
/// </summary>
public class OnScreenKeypad : OnScreenKeyboardSection
{
    public OnScreenKeypad()
    {
        Keys = new ObservableCollection<OnScreenKey>
        {
            new OnScreenKey { GridRow = 0, GridColumn = 0, Key = new StringKey("7", "7") },
            new OnScreenKey { GridRow = 0, GridColumn = 1, Key = new StringKey("8", "8") },
            new OnScreenKey { GridRow = 0, GridColumn = 2, Key = new StringKey("9", "9") },
            new OnScreenKey { GridRow = 0, GridColumn = 3, Key = new VirtualKey(KeyAction.Backspace, "⌫") },

            new OnScreenKey { GridRow = 1, GridColumn = 0, Key = new StringKey("4", "4") },
            new OnScreenKey { GridRow = 1, GridColumn = 1, Key = new StringKey("5", "5") },
            new OnScreenKey { GridRow = 1, GridColumn = 2, Key = new StringKey("6", "6") },
            new OnScreenKey { GridRow = 1, GridColumn = 3, Key = new StringKey("-", "-") },

            new OnScreenKey { GridRow = 2, GridColumn = 0, Key = new StringKey("1", "1") },
            new OnScreenKey { GridRow = 2, GridColumn = 1, Key = new StringKey("2", "2") },
            new OnScreenKey { GridRow = 2, GridColumn = 2, Key = new StringKey("3", "3") },
            new OnScreenKey { GridRow = 2, GridColumn = 3, Key = new VirtualKey(KeyAction.Enter, "⏎") },

            new OnScreenKey { GridRow = 3, GridColumn = 0, GridWidth = new GridLength(2, GridUnitType.Star), Key = new StringKey("0", "0") },
            new OnScreenKey { GridRow = 3, GridColumn = 1, Key = new StringKey(",", ",") },
            new OnScreenKey { GridRow = 3, GridColumn = 2, Key = new StringKey(".", ".") },
        };
    }
}
