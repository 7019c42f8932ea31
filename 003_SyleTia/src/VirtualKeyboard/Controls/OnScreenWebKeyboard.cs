/*
 * Builds an on-screen keyboard as a two-column Grid: a main typing section and a smaller editing
 * and navigation section, sized 3:1. ConfigureKB rebuilds everything from the current KBCountry.
 * It collects every on-screen key, its logical key and the modifier keys into shared lists, and
 * wires each on-screen key to OnKeyPress. On a press, Shift, Caps Lock and Num Lock switch which
 * string each dependent key shows by setting its SelectedIndex, while any other key has active
 * instantaneous modifiers pressed again. AreAnimationsEnabled is pushed down to the keys held in
 * those lists.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Media;
using SyleTia.VirtualKeyboard.LogicalKeys;
using static Avalonia.Application;

namespace SyleTia.VirtualKeyboard.Controls;

public class OnScreenWebKeyboard : Grid
{

    /// <summary>
    /// Both sections in the order they are built, main first; each ConfigureKB call replaces it
    /// with a fresh collection.
    /// </summary>
    private ObservableCollection<OnScreenKeyboardSection> _sections = [];
    /// <summary>
    /// Modifier keys picked out of _allLogicalKeys by type at the end of ConfigureKB; OnKeyPress
    /// and the synchronise methods work only on this list.
    /// </summary>
    private List<ModifierKeyBase> _modifierKeys = [];
    /// <summary>
    /// Logical keys behind every on-screen key of both sections; the modifier handlers filter it by
    /// key type to update SelectedIndex.
    /// </summary>
    private List<ILogicalKey> _allLogicalKeys = [];
    /// <summary>
    /// Every on-screen key of both sections; used to subscribe OnKeyPress and to push
    /// AreAnimationsEnabled down.
    /// </summary>
    private List<OnScreenKey> _allOnScreenKeys = [];

    /// <summary>
    /// Defaults to true; changes reach the keys through the class handler registered in the static
    /// constructor.
    /// </summary>
    public static readonly StyledProperty<bool> AreAnimationsEnabledProperty =
        AvaloniaProperty.Register<OnScreenWebKeyboard, bool>(nameof(AreAnimationsEnabled), true);

    public bool AreAnimationsEnabled
    {
        get => GetValue(AreAnimationsEnabledProperty);
        set => SetValue(AreAnimationsEnabledProperty, value);
    }

    /// <summary>
    /// Only the exact, case-sensitive string "FR" selects the AZERTY layout and French labels. Any
    /// other value, including "fr" or null, gives the QWERTY layout and English labels. Setting it
    /// does not rebuild the keys; the new layout appears only after the next ConfigureKB call,
    /// though HandleCapsLockKeyPressed reads it live.
    /// </summary>
    public static readonly StyledProperty<string> KBCountryProperty =
        AvaloniaProperty.Register<OnScreenWebKeyboard, string>(nameof(KBCountry), "FR");

    public string KBCountry
    {
        get => GetValue(KBCountryProperty);
        set => SetValue(KBCountryProperty, value);
    }



    /// <summary>
    /// Leaves the grid empty; no keys, rows or columns exist until ConfigureKB runs.
    /// </summary>
    public OnScreenWebKeyboard() {
    }

    static OnScreenWebKeyboard()
    {
        // Copies the new value onto each key currently in _allOnScreenKeys of the instance whose
        // property changed; keys created by a later ConfigureKB call are not reached by this
        // handler.
        AreAnimationsEnabledProperty.Changed.AddClassHandler<OnScreenWebKeyboard>(
            (o, e) => o._allOnScreenKeys.ForEach(k => k.AreAnimationsEnabled = (bool)e.NewValue));
    }

    /// <summary>
    /// Rebuilds the whole keyboard from KBCountry and may be called again to switch layouts. Fresh
    /// lists replace the old ones rather than being cleared, so earlier keys drop out of this
    /// control's bookkeeping.
    /// </summary>
    public void ConfigureKB() {
        _modifierKeys = [];
        _allLogicalKeys = [];
        _allOnScreenKeys = [];
        _sections = [];

        // Clearing first keeps a second call from stacking new sections over the old ones or
        // adding a third and fourth column.
        Children.Clear();
        ColumnDefinitions.Clear();
        RowDefinitions.Clear();
        // Column 0 gets three star units and column 1 gets one, so with 800 pixels of width the
        // main section receives 600 and the special section 200; the single row fills the full
        // height.
        ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
        ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

        var mainSection = new OnScreenKeyboardSection { Focusable = false };
        var mainSectionKeys = GetMainKeys();
        mainSection.Keys = mainSectionKeys;
        // Sets the attached Grid.Column on the section; without it both sections would land in
        // column 0 and overlap.
        SetColumn(mainSection, 0);
        _sections.Add(mainSection);
        Children.Add(mainSection);
        // Each on-screen key's logical Key is collected so the modifier handlers can later reach
        // every key by its type.
        _allLogicalKeys.AddRange(from x in mainSectionKeys select x.Key);
        _allOnScreenKeys.AddRange(mainSection.Keys);

        var specialSection = new OnScreenKeyboardSection { Focusable = false };
        var specialSectionKeys = GetSpecialKeys();
        specialSection.Keys = specialSectionKeys;
        SetColumn(specialSection, 1);
        _sections.Add(specialSection);
        Children.Add(specialSection);
        _allLogicalKeys.AddRange(from x in specialSectionKeys select x.Key);
        _allOnScreenKeys.AddRange(specialSection.Keys);

        // Runs only after both sections are added, so a modifier key is found whichever section
        // holds it.
        _modifierKeys.AddRange(_allLogicalKeys.OfType<ModifierKeyBase>());
        // Subscribed once per newly created key; GetMainKeys and GetSpecialKeys return fresh
        // instances on each call, so a rebuild never subscribes the same key object twice.
        _allOnScreenKeys.ForEach(k => k.OnScreenKeyPress += OnKeyPress);
        // Runs last, once the modifier list is complete, so every modifier key synchronises its
        // state before the first press.
        SynchroniseModifierKeyState();
    }

    /// <summary>
    /// Public entry point so code outside this control can make every modifier key synchronise its
    /// state.
    /// </summary>
    public void DoSynchroniseKeyState() {
        SynchroniseModifierKeyState();
    }

    /// <summary>
    /// Does nothing on an empty list, as before the first ConfigureKB call.
    /// </summary>
    private void SynchroniseModifierKeyState() => _modifierKeys.ForEach(mk => mk.SynchroniseKeyState());

    /// <summary>
    /// Calls Press once more on each instantaneous modifier key that is in effect; in both layouts
    /// these are the Shift keys. So a Shift pressed before a character key is pressed again after
    /// it. Keys not in effect are left alone, so nothing changes when Shift was not active.
    /// </summary>
    private void ResetInstantaneousModifierKeys() {
        var instantaneousKeys = _modifierKeys.OfType<InstantaneousModifierKey>();
        foreach (var instantaneousKey in instantaneousKeys) {
            if (instantaneousKey is { IsInEffect: true })
                instantaneousKey?.Press();
        }
    }

    /// <summary>
    /// Shared handler for every on-screen key. Modifier keys are routed by their Action; a modifier
    /// with any other action skips straight to the final synchronise step. Any non-modifier key
    /// first has active instantaneous modifiers pressed again.
    /// </summary>
    private void OnKeyPress(OnScreenKey sender, OnScreenKeyEventArgs e)
    {
        // Reads the key from the event args, not from sender.
        if (e.OnScreenKey.Key is ModifierKeyBase modifierKey)
        {
            switch (modifierKey.Action)
            {
                case KeyAction.Shift:
                    HandleShiftKeyPressed(modifierKey);
                    break;

                case KeyAction.CapsLock:
                    HandleCapsLockKeyPressed(modifierKey);
                    break;

                case KeyAction.NumLock:
                    HandleNumLockKeyPressed(modifierKey);
                    break;
            }
        }
        else
        {
            ResetInstantaneousModifierKeys();
        }

        // Runs on every press, modifier or not, so the instantaneous modifier keys synchronise
        // after a Shift press or after the Press calls in ResetInstantaneousModifierKeys. ToList
        // takes a snapshot before iterating.
        _modifierKeys.OfType<InstantaneousModifierKey>().ToList().ForEach(mk => mk.SynchroniseKeyState());
    }

    /// <summary>
    /// Reads the Shift key's IsInEffect as the state after this press; the Caps Lock state comes
    /// from KeyboardManager instead.
    /// </summary>
    private void HandleShiftKeyPressed(ModifierKeyBase shiftKey)
    {
         var capsActive = KeyboardManager.CapsLockActive;
        var shiftActive = shiftKey.IsInEffect;

        // Letters use XOR. With Caps on and Shift on, 1^1 = 0 gives index 0, lowercase. With Caps
        // off and Shift on the result is 1, uppercase. SelectedIndex 0 picks the first string of a
        // key's array, 1 the second.
        _allLogicalKeys.OfType<CaseSensitiveKey>().ToList().ForEach(k => k.SelectedIndex = (capsActive ^ shiftActive) ? 1 : 0);
        // Symbol and number keys ignore Caps Lock here: with Shift on, the QWERTY layout turns "1"
        // into "!" and the FR layout turns "&" into "1".
        _allLogicalKeys.OfType<ShiftSensitiveKey>().ToList().ForEach(k => k.SelectedIndex = shiftActive ? 1 : 0);
    }

    private void HandleCapsLockKeyPressed(ModifierKeyBase capsKey)
    {
        // Mirror of the Shift handler: the Caps Lock state comes from the pressed key and the
        // Shift state from KeyboardManager.
        var shiftActive = KeyboardManager.ShiftActive;
        var capsActive = capsKey.IsInEffect;

        // With Caps on and Shift off, 1^0 = 1, so "a" shows as "A"; with both on the letters go
        // back to lowercase.
        _allLogicalKeys.OfType<CaseSensitiveKey>().ToList().ForEach(k => k.SelectedIndex = (capsActive ^ shiftActive) ? 1 : 0);
        // After a Caps Lock press on the FR layout, symbol and number keys follow Caps Lock, not
        // Shift, so Caps Lock on types the digits of the top row. Other layouts follow Shift.
        _allLogicalKeys.OfType<ShiftSensitiveKey>().ToList().ForEach(k => k.SelectedIndex = (KBCountry == "FR" ? capsActive : shiftActive) ? 1 : 0);
    }

    private void HandleNumLockKeyPressed(ModifierKeyBase numKey)
    {
        // Sets index 1 on every Num Lock sensitive key while Num Lock is in effect, 0 otherwise.
        _allLogicalKeys.OfType<NumLockSensitiveKey>().ToList().ForEach(k => k.SelectedIndex = numKey.IsInEffect ? 1 : 0);
    }

   /// <summary>
   /// Builds the editing and navigation section: select-all, undo and clipboard keys with French
   /// labels when KBCountry is "FR", then delete, home, end, page and arrow keys with symbol
   /// labels. Rows and columns are positions inside this section, not in the outer grid.
   /// </summary>
   private ObservableCollection<OnScreenKey> GetSpecialKeys()
{
    // Affects labels only; each key's KeyAction is the same in both languages.
    var isFrench = KBCountry == "FR";
    // Row 0 holds just two keys, Select all with a width weight of 2 and Undo. The arrow keys form
    // an inverted T across rows 3 and 4, with Up above Down.
    return
    [
        new OnScreenKey { GridRow = 0, GridColumn = 0, Key = new VirtualKey(KeyAction.SelectAll, isFrench?"Tout sél.":"Select all"), GridWidth = new(2, GridUnitType.Star) },
        new OnScreenKey { GridRow = 0, GridColumn = 1, Key = new VirtualKey(KeyAction.Undo, isFrench ? "Annul." : "Undo") },
        new OnScreenKey { GridRow = 1, GridColumn = 0, Key = new VirtualKey(KeyAction.Copy, isFrench ? "Copier" : "Copy") },
        new OnScreenKey { GridRow = 1, GridColumn = 1, Key = new VirtualKey(KeyAction.Cut,isFrench? "Couper" : "Cut") },
        new OnScreenKey { GridRow = 1, GridColumn = 2, Key = new VirtualKey(KeyAction.Paste, isFrench ? "Coller" : "Paste") },

        new OnScreenKey { GridRow = 2, GridColumn = 0, Key = new VirtualKey(KeyAction.Delete, "⌦") },
        new OnScreenKey { GridRow = 2, GridColumn = 1, Key = new VirtualKey(KeyAction.Home, "⇱") },
        new OnScreenKey { GridRow = 2, GridColumn = 2, Key = new VirtualKey(KeyAction.End, "⇲") },
        new OnScreenKey { GridRow = 3, GridColumn = 0, Key = new VirtualKey(KeyAction.PageUp, "⇞") },
        new OnScreenKey { GridRow = 3, GridColumn = 1, Key = new VirtualKey(KeyAction.Up, "↑") },
        new OnScreenKey { GridRow = 3, GridColumn = 2, Key = new VirtualKey(KeyAction.PageDown, "⇟") },
        new OnScreenKey { GridRow = 4, GridColumn = 0, Key = new VirtualKey(KeyAction.Left, "←") },
        new OnScreenKey { GridRow = 4, GridColumn = 1, Key = new VirtualKey(KeyAction.Down, "↓") },
        new OnScreenKey { GridRow = 4, GridColumn = 2, Key = new VirtualKey(KeyAction.Right, "→") },
    ];
}

    /// <summary>
    /// Builds the main typing section for KBCountry. Each ShiftSensitiveKey or CaseSensitiveKey
    /// gets a two-string array, and SelectedIndex 0 or 1 picks which string is shown. New instances
    /// are returned on every call, so rebuilt sections never share keys.
    /// </summary>
    private ObservableCollection<OnScreenKey> GetMainKeys()
    {
        // AZERTY layout. Its top-row keys put the symbol at index 0 and the digit at index 1, as
        // in ["&", "1"]. That is why Caps Lock on FR selects index 1 for shift-sensitive keys. Row
        // 3 has two Shift keys, both InstantaneousModifierKey, so both land in _modifierKeys, and
        // row 4 ends with shortcut strings including ".fr".
        if (KBCountry == "FR")
        {
            // GridWidth values are star weights passed to the section: Backspace 2, Tab 1.5, Caps
            // Lock 1.7, Enter 1.8, each Shift 1.4 and Space 5; keys without one keep the section's
            // default.
            return new ObservableCollection<OnScreenKey>
        {
           new OnScreenKey { GridRow = 0, GridColumn = 0, Key = new StringKey("²", "²") },
            new OnScreenKey { GridRow = 0, GridColumn = 1, Key = new ShiftSensitiveKey(["&", "1"]) },
            new OnScreenKey { GridRow = 0, GridColumn = 2, Key = new ShiftSensitiveKey(["é", "2"]) },
            new OnScreenKey { GridRow = 0, GridColumn = 3, Key = new ShiftSensitiveKey(["\"", "3"]) },
            new OnScreenKey { GridRow = 0, GridColumn = 4, Key = new ShiftSensitiveKey(["'", "4"]) },
            new OnScreenKey { GridRow = 0, GridColumn = 5, Key = new ShiftSensitiveKey(["(", "5"]) },
            new OnScreenKey { GridRow = 0, GridColumn = 6, Key = new ShiftSensitiveKey(["-", "6"]) },
            new OnScreenKey { GridRow = 0, GridColumn = 7, Key = new ShiftSensitiveKey(["è", "7"]) },
            new OnScreenKey { GridRow = 0, GridColumn = 8, Key = new ShiftSensitiveKey(["_", "8"]) },
            new OnScreenKey { GridRow = 0, GridColumn = 9, Key = new ShiftSensitiveKey(["ç", "9"]) },
            new OnScreenKey { GridRow = 0, GridColumn = 10, Key = new ShiftSensitiveKey(["à", "0"]) },
            new OnScreenKey { GridRow = 0, GridColumn = 11, Key = new ShiftSensitiveKey([")", "°"]) },
            new OnScreenKey { GridRow = 0, GridColumn = 12, Key = new ShiftSensitiveKey(["=", "+"]) },
            new OnScreenKey { GridRow = 0, GridColumn = 13, GridWidth = new(2, GridUnitType.Star), Key = new VirtualKey(KeyAction.Backspace, "⌫") },

            new OnScreenKey { GridRow = 1, GridColumn = 0, GridWidth = new(1.5, GridUnitType.Star), Key = new VirtualKey(KeyAction.Tab, "⇥") },
            new OnScreenKey { GridRow = 1, GridColumn = 1, Key = new CaseSensitiveKey(["a", "A"]) },
            new OnScreenKey { GridRow = 1, GridColumn = 2, Key = new CaseSensitiveKey(["z", "Z"]) },
            new OnScreenKey { GridRow = 1, GridColumn = 3, Key = new CaseSensitiveKey(["e", "E"]) },
            new OnScreenKey { GridRow = 1, GridColumn = 4, Key = new CaseSensitiveKey(["r", "R"]) },
            new OnScreenKey { GridRow = 1, GridColumn = 5, Key = new CaseSensitiveKey(["t", "T"]) },
            new OnScreenKey { GridRow = 1, GridColumn = 6, Key = new CaseSensitiveKey(["y", "Y"]) },
            new OnScreenKey { GridRow = 1, GridColumn = 7, Key = new CaseSensitiveKey(["u", "U"]) },
            new OnScreenKey { GridRow = 1, GridColumn = 8, Key = new CaseSensitiveKey(["i", "I"]) },
            new OnScreenKey { GridRow = 1, GridColumn = 9, Key = new CaseSensitiveKey(["o", "O"]) },
            new OnScreenKey { GridRow = 1, GridColumn = 10, Key = new CaseSensitiveKey(["p", "P"]) },
            new OnScreenKey { GridRow = 1, GridColumn = 11, Key = new ShiftSensitiveKey(["^", "¨"]) },
            new OnScreenKey { GridRow = 1, GridColumn = 12, Key = new ShiftSensitiveKey(["$", "£"]) },
            new OnScreenKey { GridRow = 1, GridColumn = 13, Key = new StringKey("@", "@") },

            new OnScreenKey { GridRow = 2, GridColumn = 0, GridWidth = new(1.7, GridUnitType.Star), Key = new TogglingModifierKey("⇪", KeyAction.CapsLock) },
            new OnScreenKey { GridRow = 2, GridColumn = 1, Key = new CaseSensitiveKey(["q", "Q"]) },
            new OnScreenKey { GridRow = 2, GridColumn = 2, Key = new CaseSensitiveKey(["s", "S"]) },
            new OnScreenKey { GridRow = 2, GridColumn = 3, Key = new CaseSensitiveKey(["d", "D"]) },
            new OnScreenKey { GridRow = 2, GridColumn = 4, Key = new CaseSensitiveKey(["f", "F"]) },
            new OnScreenKey { GridRow = 2, GridColumn = 5, Key = new CaseSensitiveKey(["g", "G"]) },
            new OnScreenKey { GridRow = 2, GridColumn = 6, Key = new CaseSensitiveKey(["h", "H"]) },
            new OnScreenKey { GridRow = 2, GridColumn = 7, Key = new CaseSensitiveKey(["j", "J"]) },
            new OnScreenKey { GridRow = 2, GridColumn = 8, Key = new CaseSensitiveKey(["k", "K"]) },
            new OnScreenKey { GridRow = 2, GridColumn = 9, Key = new CaseSensitiveKey(["l", "L"]) },
            new OnScreenKey { GridRow = 2, GridColumn = 10, Key = new ShiftSensitiveKey(["ù", "%"]) },
            new OnScreenKey { GridRow = 2, GridColumn = 11, Key = new ShiftSensitiveKey(["*", "µ"]) },
            new OnScreenKey { GridRow = 2, GridColumn = 12, GridWidth = new(1.8, GridUnitType.Star), Key = new VirtualKey(KeyAction.Enter, "⏎") },

            new OnScreenKey { GridRow = 3, GridColumn = 0,GridWidth = new(1.4, GridUnitType.Star), Key = new InstantaneousModifierKey("⇧", KeyAction.Shift) },
            new OnScreenKey { GridRow = 3, GridColumn = 1, Key = new ShiftSensitiveKey(["<", ">"]) },
            new OnScreenKey { GridRow = 3, GridColumn = 2, Key = new CaseSensitiveKey(["w", "W"]) },
            new OnScreenKey { GridRow = 3, GridColumn = 3, Key = new CaseSensitiveKey(["x", "X"]) },
            new OnScreenKey { GridRow = 3, GridColumn = 4, Key = new CaseSensitiveKey(["c", "C"]) },
            new OnScreenKey { GridRow = 3, GridColumn = 5, Key = new CaseSensitiveKey(["v", "V"]) },
            new OnScreenKey { GridRow = 3, GridColumn = 6, Key = new CaseSensitiveKey(["b", "B"]) },
            new OnScreenKey { GridRow = 3, GridColumn = 7, Key = new CaseSensitiveKey(["n", "N"]) },
            new OnScreenKey { GridRow = 3, GridColumn = 8, Key = new CaseSensitiveKey(["m", "M"]) },
            new OnScreenKey { GridRow = 3, GridColumn = 9, Key = new ShiftSensitiveKey([",", "?"]) },
            new OnScreenKey { GridRow = 3, GridColumn = 10, Key = new ShiftSensitiveKey([";", "."]) },
            new OnScreenKey { GridRow = 3, GridColumn = 11, Key = new ShiftSensitiveKey([":", "/"]) },
            new OnScreenKey { GridRow = 3, GridColumn = 12, Key = new ShiftSensitiveKey(["!", "§"]) },
            new OnScreenKey { GridRow = 3, GridColumn = 13,GridWidth = new(1.4, GridUnitType.Star), Key = new InstantaneousModifierKey("⇧", KeyAction.Shift) },

            new OnScreenKey { GridRow = 4, GridColumn = 0, Key = new StringKey("http://", "http://") },
            new OnScreenKey { GridRow = 4, GridColumn = 1, Key = new StringKey("https://", "https://") },
            new OnScreenKey { GridRow = 4, GridColumn = 2, Key = new StringKey("www.", "www.") },
            new OnScreenKey { GridRow = 4, GridColumn = 3, GridWidth = new(5, GridUnitType.Star), Key = new VirtualKey(KeyAction.Space, "␣") },
            new OnScreenKey { GridRow = 4, GridColumn = 4, Key = new StringKey(".com", ".com") },
            new OnScreenKey { GridRow = 4, GridColumn = 5,Key = new StringKey(".fr", ".fr") },
            new OnScreenKey { GridRow = 4, GridColumn = 6, Key = new StringKey(".", ".") }
        };
    }
        else
        {
            // QWERTY layout for every other KBCountry value, with digits at index 0 and symbols at
            // index 1, so Shift turns "2" into "@". Its Shift keys get weight 2.4 rather than 1.4
            // because row 3 holds two keys fewer than on FR, and row 4 has no ".fr" key.
            return new ObservableCollection<OnScreenKey>
        {
            new OnScreenKey { GridRow = 0, GridColumn = 0, Key = new ShiftSensitiveKey(["`", "~"]) },
            new OnScreenKey { GridRow = 0, GridColumn = 1, Key = new ShiftSensitiveKey(["1", "!"]) },
            new OnScreenKey { GridRow = 0, GridColumn = 2, Key = new ShiftSensitiveKey(["2", "@"]) },
            new OnScreenKey { GridRow = 0, GridColumn = 3, Key = new ShiftSensitiveKey(["3", "#"]) },
            new OnScreenKey { GridRow = 0, GridColumn = 4, Key = new ShiftSensitiveKey(["4", "$"]) },
            new OnScreenKey { GridRow = 0, GridColumn = 5, Key = new ShiftSensitiveKey(["5", "%"]) },
            new OnScreenKey { GridRow = 0, GridColumn = 6, Key = new ShiftSensitiveKey(["6", "^"]) },
            new OnScreenKey { GridRow = 0, GridColumn = 7, Key = new ShiftSensitiveKey(["7", "&"]) },
            new OnScreenKey { GridRow = 0, GridColumn = 8, Key = new ShiftSensitiveKey(["8", "*"]) },
            new OnScreenKey { GridRow = 0, GridColumn = 9, Key = new ShiftSensitiveKey(["9", "("]) },
            new OnScreenKey { GridRow = 0, GridColumn = 10, Key = new ShiftSensitiveKey(["0", ")"]) },
            new OnScreenKey { GridRow = 0, GridColumn = 11, Key = new ShiftSensitiveKey(["-", "_"]) },
            new OnScreenKey { GridRow = 0, GridColumn = 12, Key = new ShiftSensitiveKey(["=", "+"]) },
            new OnScreenKey { GridRow = 0, GridColumn = 13, GridWidth = new(2, GridUnitType.Star), Key = new VirtualKey(KeyAction.Backspace, "⌫") },

            new OnScreenKey { GridRow = 1, GridColumn = 0, GridWidth = new(1.5, GridUnitType.Star), Key = new VirtualKey(KeyAction.Tab, "⇥") },
            new OnScreenKey { GridRow = 1, GridColumn = 1, Key = new CaseSensitiveKey(["q", "Q"]) },
            new OnScreenKey { GridRow = 1, GridColumn = 2, Key = new CaseSensitiveKey(["w", "W"]) },
            new OnScreenKey { GridRow = 1, GridColumn = 3, Key = new CaseSensitiveKey(["e", "E"]) },
            new OnScreenKey { GridRow = 1, GridColumn = 4, Key = new CaseSensitiveKey(["r", "R"]) },
            new OnScreenKey { GridRow = 1, GridColumn = 5, Key = new CaseSensitiveKey(["t", "T"]) },
            new OnScreenKey { GridRow = 1, GridColumn = 6, Key = new CaseSensitiveKey(["y", "Y"]) },
            new OnScreenKey { GridRow = 1, GridColumn = 7, Key = new CaseSensitiveKey(["u", "U"]) },
            new OnScreenKey { GridRow = 1, GridColumn = 8, Key = new CaseSensitiveKey(["i", "I"]) },
            new OnScreenKey { GridRow = 1, GridColumn = 9, Key = new CaseSensitiveKey(["o", "O"]) },
            new OnScreenKey { GridRow = 1, GridColumn = 10, Key = new CaseSensitiveKey(["p", "P"]) },
            new OnScreenKey { GridRow = 1, GridColumn = 11, Key = new ShiftSensitiveKey(["[", "{"]) },
            new OnScreenKey { GridRow = 1, GridColumn = 12, Key = new ShiftSensitiveKey(["]", "}"]) },
            new OnScreenKey { GridRow = 1, GridColumn = 13, Key = new ShiftSensitiveKey(["\\", "|"]) , GridWidth = new(1.3, GridUnitType.Star) },

            new OnScreenKey { GridRow = 2, GridColumn = 0, GridWidth = new(1.7, GridUnitType.Star), Key = new TogglingModifierKey("⇪", KeyAction.CapsLock) },
            new OnScreenKey { GridRow = 2, GridColumn = 1, Key = new CaseSensitiveKey(["a", "A"]) },
            new OnScreenKey { GridRow = 2, GridColumn = 2, Key = new CaseSensitiveKey(["s", "S"]) },
            new OnScreenKey { GridRow = 2, GridColumn = 3, Key = new CaseSensitiveKey(["d", "D"]) },
            new OnScreenKey { GridRow = 2, GridColumn = 4, Key = new CaseSensitiveKey(["f", "F"]) },
            new OnScreenKey { GridRow = 2, GridColumn = 5, Key = new CaseSensitiveKey(["g", "G"]) },
            new OnScreenKey { GridRow = 2, GridColumn = 6, Key = new CaseSensitiveKey(["h", "H"]) },
            new OnScreenKey { GridRow = 2, GridColumn = 7, Key = new CaseSensitiveKey(["j", "J"]) },
            new OnScreenKey { GridRow = 2, GridColumn = 8, Key = new CaseSensitiveKey(["k", "K"]) },
            new OnScreenKey { GridRow = 2, GridColumn = 9, Key = new CaseSensitiveKey(["l", "L"]) },
            new OnScreenKey { GridRow = 2, GridColumn = 10, Key = new ShiftSensitiveKey([";", ":"]) },
            new OnScreenKey { GridRow = 2, GridColumn = 11, Key = new ShiftSensitiveKey(["'", "\""]) },
            new OnScreenKey { GridRow = 2, GridColumn = 12, GridWidth = new(1.8, GridUnitType.Star), Key = new VirtualKey(KeyAction.Enter, "⏎")},

            new OnScreenKey { GridRow = 3, GridColumn = 0, GridWidth = new(2.4, GridUnitType.Star), Key = new InstantaneousModifierKey("⇧", KeyAction.Shift) },
            new OnScreenKey { GridRow = 3, GridColumn = 1, Key = new CaseSensitiveKey(["z", "Z"]) },
            new OnScreenKey { GridRow = 3, GridColumn = 2, Key = new CaseSensitiveKey(["x", "X"]) },
            new OnScreenKey { GridRow = 3, GridColumn = 3, Key = new CaseSensitiveKey(["c", "C"]) },
            new OnScreenKey { GridRow = 3, GridColumn = 4, Key = new CaseSensitiveKey(["v", "V"]) },
            new OnScreenKey { GridRow = 3, GridColumn = 5, Key = new CaseSensitiveKey(["b", "B"]) },
            new OnScreenKey { GridRow = 3, GridColumn = 6, Key = new CaseSensitiveKey(["n", "N"]) },
            new OnScreenKey { GridRow = 3, GridColumn = 7, Key = new CaseSensitiveKey(["m", "M"]) },
            new OnScreenKey { GridRow = 3, GridColumn = 8, Key = new ShiftSensitiveKey([",", "<"]) },
            new OnScreenKey { GridRow = 3, GridColumn = 9, Key = new ShiftSensitiveKey([".", ">"]) },
            new OnScreenKey { GridRow = 3, GridColumn = 10, Key = new ShiftSensitiveKey(["/", "?"]) },
            new OnScreenKey { GridRow = 3, GridColumn = 11, GridWidth = new(2.4, GridUnitType.Star), Key = new InstantaneousModifierKey("⇧", KeyAction.Shift) },


            new OnScreenKey { GridRow = 4, GridColumn = 0, Key = new StringKey("http://", "http://") },
            new OnScreenKey { GridRow = 4, GridColumn = 1, Key = new StringKey("https://", "https://") },
            new OnScreenKey { GridRow = 4, GridColumn = 2, Key = new StringKey("www.", "www.") },
            new OnScreenKey { GridRow = 4, GridColumn = 3, GridWidth = new(5, GridUnitType.Star), Key = new VirtualKey(KeyAction.Space, "␣") },
            new OnScreenKey { GridRow = 4, GridColumn = 4, Key = new StringKey(".com", ".com") },
            new OnScreenKey { GridRow = 4, GridColumn = 5,Key = new StringKey(".", ".") },
        };
        }

    }
}
