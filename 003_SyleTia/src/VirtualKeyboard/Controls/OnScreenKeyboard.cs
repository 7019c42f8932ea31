/*
 * Builds an Avalonia grid holding one keyboard section. The section's keys come from one of two
 * built-in layouts: the "FR" one, or a fallback used for any other KBCountry value. Nothing is
 * built until ConfigureKB runs; it fills the key lists that the press handler, the animation
 * handler and the sync methods all read. Each on-screen key press reaches OnKeyPress, which sends
 * modifier keys to handlers that set SelectedIndex on the case-, shift- or num-lock-sensitive
 * logical keys, and resets instantaneous modifiers that are in effect after an ordinary key. Shift
 * and Caps Lock state is combined from the pressed key and the global KeyboardManager flags.
 */
using Avalonia;
using Avalonia.Controls;
using SyleTia.VirtualKeyboard.LogicalKeys;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace SyleTia.VirtualKeyboard.Controls;

/// <summary>
/// The on-screen keyboard control.
/// </summary>
public class OnScreenKeyboard : Grid
{
    /// <summary>
    /// Defaults to true; the static constructor pushes each change to the on-screen keys already
    /// built.
    /// </summary>
    public static readonly StyledProperty<bool> AreAnimationsEnabledProperty = AvaloniaProperty.Register<OnScreenKeyboard, bool>(nameof(AreAnimationsEnabled), true);
    /// <summary>
    /// GetMainKeys and HandleCapsLockKeyPressed compare this exactly and case-sensitively against
    /// "FR" to pick the layout and the Caps Lock rule. "fr", null or any other value gets the
    /// fallback layout and the Shift-driven rule.
    /// </summary>
    public static readonly StyledProperty<string> KBCountryProperty = AvaloniaProperty.Register<OnScreenKeyboard, string>(nameof(KBCountry), "FR");

    /// <summary>
    /// Sections placed in this grid; ConfigureKB adds exactly one.
    /// </summary>
    private ObservableCollection<OnScreenKeyboardSection> _sections = [];
    /// <summary>
    /// Modifier keys filtered out of _allLogicalKeys, used for state sync and for resetting
    /// instantaneous modifiers.
    /// </summary>
    private List<ModifierKeyBase> _modifierKeys = [];
    /// <summary>
    /// Every logical key of the current layout; the modifier handlers walk it to change
    /// SelectedIndex.
    /// </summary>
    private List<ILogicalKey> _allLogicalKeys = [];
    /// <summary>
    /// Every on-screen key of the current layout, subscribed to OnKeyPress and updated by the
    /// animation handler.
    /// </summary>
    private List<OnScreenKey> _allOnScreenKeys = [];

    public bool AreAnimationsEnabled
    {
        get => GetValue(AreAnimationsEnabledProperty);
        set => SetValue(AreAnimationsEnabledProperty, value);
    }

    public string KBCountry
    {
        get => GetValue(KBCountryProperty);
        set => SetValue(KBCountryProperty, value);
    }

    /// <summary>
    /// Static constructor to register a handler for the property change event.
    /// </summary>
    static OnScreenKeyboard()
    {
        // Only keys present in _allOnScreenKeys at the moment the value changes are updated; keys
        // created by a later ConfigureKB call are not reached by that change.
        AreAnimationsEnabledProperty.Changed.AddClassHandler<OnScreenKeyboard>((o, e) => o._allOnScreenKeys.ForEach(k => k.AreAnimationsEnabled = (bool)e.NewValue!));
    }

    /// <summary>
    /// Configures the on-screen keyboard.
    /// </summary>
    public void ConfigureKB()
    {
        // Fresh lists replace the old ones so a repeat call does not keep keys from the previous
        // layout; the grid children and definitions are cleared for the same reason.
        _modifierKeys = [];
        _allLogicalKeys = [];
        _allOnScreenKeys = [];
        _sections = [];
        Children.Clear();
        ColumnDefinitions.Clear();
        RowDefinitions.Clear();

        // The whole layout lives in one section spanning the single star-sized row and column
        // added below.
        var mainGridSimpleSection = new OnScreenKeyboardSection();
        // GetMainKeys reads KBCountry now, so the layout follows the value at the moment of this
        // call.
        var keys = GetMainKeys();
        mainGridSimpleSection.Keys = keys;
        mainGridSimpleSection.Focusable = false;
        SetColumn(mainGridSimpleSection, 0);
        _sections.Add(mainGridSimpleSection);
        ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
        Children.Add(mainGridSimpleSection);

        // Logical keys are gathered first because _modifierKeys is filtered out of _allLogicalKeys
        // two lines below.
        _allLogicalKeys.AddRange(keys.Select(x => x.Key));
        _allOnScreenKeys.AddRange(mainGridSimpleSection.Keys);

        _modifierKeys.AddRange(_allLogicalKeys.OfType<ModifierKeyBase>());
        // Each on-screen key reports its presses to OnKeyPress, the only route in this class from
        // a press to the modifier logic.
        _allOnScreenKeys.ForEach(k => k.OnScreenKeyPress += OnKeyPress);

        // Runs SynchroniseKeyState on every modifier key of the new layout before any press is
        // handled.
        SynchroniseModifierKeyState();
    }

    /// <summary>
    /// Synchronises the key state.
    /// </summary>
    public void DoSynchroniseKeyState()
    {
        // Public wrapper over the private sync; it touches only modifier keys, not the
        // SelectedIndex of other keys.
        SynchroniseModifierKeyState();
    }

    /// <summary>
    /// Synchronises the state of all modifier keys.
    /// </summary>
    private void SynchroniseModifierKeyState()
    {
        // Does nothing while _modifierKeys is empty, as it is before ConfigureKB has run.
        _modifierKeys.ForEach(mk => mk.SynchroniseKeyState());
    }

    /// <summary>
    /// Resets all instantaneously applied modifier keys.
    /// </summary>
    private void ResetInstantaneousModifierKeys()
    {
        // Only InstantaneousModifierKey instances are affected; the Caps Lock key, a
        // TogglingModifierKey in both layouts, is left as it is.
        foreach (var modifierKey in _modifierKeys.OfType<InstantaneousModifierKey>())
        {
            // A key that is in effect is reset by calling Press on it again; keys not in effect
            // are skipped.
            if (modifierKey.IsInEffect)
                modifierKey.Press();
        }
    }

    /// <summary>
    /// Handler for a key press event occurring on any of the on-screen keys.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">Event data.</param>
    private void OnKeyPress(OnScreenKey sender, OnScreenKeyEventArgs e)
    {
        // The branch depends only on the logical key carried in the event data; sender is not
        // used.
        if (e.OnScreenKey.Key is ModifierKeyBase modifierKey)
        {
            // Only Shift, CapsLock and NumLock actions have handlers; any other modifier action
            // leaves the sensitive keys unchanged.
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
            // An ordinary key ends any one-shot modifier. For example, if Shift is pressed and
            // then a letter, the Shift key that is in effect gets Press called again here.
            ResetInstantaneousModifierKeys();
        }
        // Runs after both branches, so every instantaneous modifier refreshes its state after
        // every press. This includes the second Shift key of the row that was not pressed.
        _modifierKeys.OfType<InstantaneousModifierKey>().ToList().ForEach(mk => mk.SynchroniseKeyState());
    }

    /// <summary>
    /// Handles the shift key press.
    /// </summary>
    /// <param name="shiftKey">The shift key.</param>
    private void HandleShiftKeyPressed(ModifierKeyBase shiftKey)
    {
        // Caps Lock comes from the global KeyboardManager flag, while Shift comes from the key
        // just pressed.
        var capsActive = KeyboardManager.CapsLockActive;
        var shiftActive = shiftKey.IsInEffect;

        // Letters use index 1 (upper case) when exactly one of Caps Lock and Shift is active. With
        // Caps on and Shift on, true ^ true = false gives index 0, so "a" stays "a". With Caps off
        // and Shift on, the index is 1 and the key shows "A".
        _allLogicalKeys.OfType<CaseSensitiveKey>().ToList().ForEach(k => k.SelectedIndex = capsActive ^ shiftActive ? 1 : 0);
        // Symbol keys ignore Caps Lock here. With Shift active, the FR key ["&", "1"] shows "1"
        // and the fallback key ["1", "!"] shows "!".
        _allLogicalKeys.OfType<ShiftSensitiveKey>().ToList().ForEach(k => k.SelectedIndex = shiftActive ? 1 : 0);
    }

    /// <summary>
    /// Handles the caps lock key press.
    /// </summary>
    /// <param name="capsKey">The caps lock key.</param>
    private void HandleCapsLockKeyPressed(ModifierKeyBase capsKey)
    {
        // Mirror of the Shift handler: Shift comes from the global KeyboardManager flag and Caps
        // Lock from the pressed key.
        var shiftActive = KeyboardManager.ShiftActive;
        var capsActive = capsKey.IsInEffect;

        // Same XOR rule as for Shift. For example, Caps Lock turned on with Shift off gives index
        // 1, so ["q", "Q"] shows "Q".
        _allLogicalKeys.OfType<CaseSensitiveKey>().ToList().ForEach(k => k.SelectedIndex = capsActive ^ shiftActive ? 1 : 0);
        // On FR the ShiftSensitiveKey index follows only Caps Lock's own state, whatever Shift's
        // state is, so turning Caps Lock on shows the digits on the top row. Other layouts follow Shift.
        _allLogicalKeys.OfType<ShiftSensitiveKey>().ToList().ForEach(k => k.SelectedIndex = (KBCountry == "FR" ? capsActive : shiftActive) ? 1 : 0);
    }

    /// <summary>
    /// Handles the num lock key press.
    /// </summary>
    /// <param name="numKey">The num lock key.</param>
    private void HandleNumLockKeyPressed(ModifierKeyBase numKey)
    {
        // Every NumLockSensitiveKey takes index 1 while the Num Lock key is in effect and 0
        // otherwise.
        _allLogicalKeys.OfType<NumLockSensitiveKey>().ToList().ForEach(k => k.SelectedIndex = numKey.IsInEffect ? 1 : 0);
    }

    /// <summary>
    /// Gets the keys for the main grid panel.
    /// </summary>
    /// <returns>The collection.</returns>
    private ObservableCollection<OnScreenKey> GetMainKeys()
    {
        // In both layouts each array holds the unshifted or lower-case entry at index 0 and the
        // shifted or upper-case entry at index 1, matching the SelectedIndex values the handlers
        // set.
        if (KBCountry == "FR")
        {
            // FR layout: five rows, with column numbers restarting at 0 on each row; row 3 has two
            // Shift keys and row 4 holds only the space bar. Wider keys set GridWidth as a star
            // factor, e.g. Backspace at 2 and space at 5.
            ObservableCollection<OnScreenKey> observableCollection =
        [
            // Row 0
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
            new OnScreenKey { GridRow = 0, GridColumn = 13, Key = new VirtualKey(KeyAction.Backspace, "⌫"), GridWidth = new GridLength(2, GridUnitType.Star) },

            // Row 1
            new OnScreenKey { GridRow = 1, GridColumn = 0, Key = new VirtualKey(KeyAction.Tab, "⇥"), GridWidth = new GridLength(1.5, GridUnitType.Star) },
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

            // Row 2
            new OnScreenKey { GridRow = 2, GridColumn = 0, Key = new TogglingModifierKey("⇪", KeyAction.CapsLock), GridWidth = new GridLength(1.7, GridUnitType.Star) },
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
            new OnScreenKey { GridRow = 2, GridColumn = 12, Key = new VirtualKey(KeyAction.Enter, "⏎"), GridWidth = new GridLength(1.8, GridUnitType.Star) },

            // Row 3
            new OnScreenKey { GridRow = 3, GridColumn = 0, Key = new InstantaneousModifierKey("⇧", KeyAction.Shift), GridWidth = new GridLength(1.2, GridUnitType.Star) },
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
            new OnScreenKey { GridRow = 3, GridColumn = 13, Key = new InstantaneousModifierKey("⇧", KeyAction.Shift), GridWidth = new GridLength(1.8, GridUnitType.Star) },

            // Row 4
            new OnScreenKey { GridRow = 4, GridColumn = 0, Key = new VirtualKey(KeyAction.Space, "␣"), GridWidth = new GridLength(5, GridUnitType.Star) },
        ];
            // A new collection with new logical keys is built on every call, so no key object is
            // shared between ConfigureKB runs.
            return observableCollection;
        }

        {
            // Fallback layout for every value other than "FR". It uses the same row and index
            // scheme, but its top row has digits at index 0 and symbols at index 1, and row 3 ends
            // at column 11 with two Shift keys of width 2.4.
            var observableCollection =
        new ObservableCollection<OnScreenKey>
        {
            // Row 0
            new () { GridRow = 0, GridColumn = 0, Key = new ShiftSensitiveKey(["`", "~"]) },
            new () { GridRow = 0, GridColumn = 1, Key = new ShiftSensitiveKey(["1", "!"]) },
            new () { GridRow = 0, GridColumn = 2, Key = new ShiftSensitiveKey(["2", "@"]) },
            new () { GridRow = 0, GridColumn = 3, Key = new ShiftSensitiveKey(["3", "#"]) },
            new () { GridRow = 0, GridColumn = 4, Key = new ShiftSensitiveKey(["4", "$"]) },
            new () { GridRow = 0, GridColumn = 5, Key = new ShiftSensitiveKey(["5", "%"]) },
            new () { GridRow = 0, GridColumn = 6, Key = new ShiftSensitiveKey(["6", "^"]) },
            new () { GridRow = 0, GridColumn = 7, Key = new ShiftSensitiveKey(["7", "&"]) },
            new () { GridRow = 0, GridColumn = 8, Key = new ShiftSensitiveKey(["8", "*"]) },
            new () { GridRow = 0, GridColumn = 9, Key = new ShiftSensitiveKey(["9", "("]) },
            new () { GridRow = 0, GridColumn = 10, Key = new ShiftSensitiveKey(["0", ")"]) },
            new () { GridRow = 0, GridColumn = 11, Key = new ShiftSensitiveKey(["-", "_"]) },
            new () { GridRow = 0, GridColumn = 12, Key = new ShiftSensitiveKey(["=", "+"]) },
            new () { GridRow = 0, GridColumn = 13, Key = new VirtualKey(KeyAction.Backspace, "⌫"), GridWidth = new GridLength(2, GridUnitType.Star) },

            // Row 1
            new () { GridRow = 1, GridColumn = 0, Key = new VirtualKey(KeyAction.Tab, "⇥"), GridWidth = new GridLength(1.5, GridUnitType.Star) },
            new () { GridRow = 1, GridColumn = 1, Key = new CaseSensitiveKey(["q", "Q"]) },
            new () { GridRow = 1, GridColumn = 2, Key = new CaseSensitiveKey(["w", "W"]) },
            new () { GridRow = 1, GridColumn = 3, Key = new CaseSensitiveKey(["e", "E"]) },
            new () { GridRow = 1, GridColumn = 4, Key = new CaseSensitiveKey(["r", "R"]) },
            new () { GridRow = 1, GridColumn = 5, Key = new CaseSensitiveKey(["t", "T"]) },
            new () { GridRow = 1, GridColumn = 6, Key = new CaseSensitiveKey(["y", "Y"]) },
            new () { GridRow = 1, GridColumn = 7, Key = new CaseSensitiveKey(["u", "U"]) },
            new () { GridRow = 1, GridColumn = 8, Key = new CaseSensitiveKey(["i", "I"]) },
            new () { GridRow = 1, GridColumn = 9, Key = new CaseSensitiveKey(["o", "O"]) },
            new () { GridRow = 1, GridColumn = 10, Key = new CaseSensitiveKey(["p", "P"]) },
            new () { GridRow = 1, GridColumn = 11, Key = new ShiftSensitiveKey(["[", "{"]) },
            new () { GridRow = 1, GridColumn = 12, Key = new ShiftSensitiveKey(["]", "}"]) },
            new () { GridRow = 1, GridColumn = 13, Key = new ShiftSensitiveKey(["\\", "|"]), GridWidth = new GridLength(1.3, GridUnitType.Star) },

            // Row 2
            new () { GridRow = 2, GridColumn = 0, Key = new TogglingModifierKey("⇪", KeyAction.CapsLock), GridWidth = new GridLength(1.7, GridUnitType.Star) },
            new () { GridRow = 2, GridColumn = 1, Key = new CaseSensitiveKey(["a", "A"]) },
            new () { GridRow = 2, GridColumn = 2, Key = new CaseSensitiveKey(["s", "S"]) },
            new () { GridRow = 2, GridColumn = 3, Key = new CaseSensitiveKey(["d", "D"]) },
            new () { GridRow = 2, GridColumn = 4, Key = new CaseSensitiveKey(["f", "F"]) },
            new () { GridRow = 2, GridColumn = 5, Key = new CaseSensitiveKey(["g", "G"]) },
            new () { GridRow = 2, GridColumn = 6, Key = new CaseSensitiveKey(["h", "H"]) },
            new () { GridRow = 2, GridColumn = 7, Key = new CaseSensitiveKey(["j", "J"]) },
            new () { GridRow = 2, GridColumn = 8, Key = new CaseSensitiveKey(["k", "K"]) },
            new () { GridRow = 2, GridColumn = 9, Key = new CaseSensitiveKey(["l", "L"]) },
            new () { GridRow = 2, GridColumn = 10, Key = new ShiftSensitiveKey([";", ":"]) },
            new () { GridRow = 2, GridColumn = 11, Key = new ShiftSensitiveKey(["'", "\""]) },
            new () { GridRow = 2, GridColumn = 12, Key = new VirtualKey(KeyAction.Enter, "⏎"), GridWidth = new GridLength(1.8, GridUnitType.Star) },

            // Row 3
            new () { GridRow = 3, GridColumn = 0, Key = new InstantaneousModifierKey("⇧", KeyAction.Shift), GridWidth = new GridLength(2.4, GridUnitType.Star) },
            new () { GridRow = 3, GridColumn = 1, Key = new CaseSensitiveKey(["z", "Z"]) },
            new () { GridRow = 3, GridColumn = 2, Key = new CaseSensitiveKey(["x", "X"]) },
            new () { GridRow = 3, GridColumn = 3, Key = new CaseSensitiveKey(["c", "C"]) },
            new () { GridRow = 3, GridColumn = 4, Key = new CaseSensitiveKey(["v", "V"]) },
            new () { GridRow = 3, GridColumn = 5, Key = new CaseSensitiveKey(["b", "B"]) },
            new () { GridRow = 3, GridColumn = 6, Key = new CaseSensitiveKey(["n", "N"]) },
            new () { GridRow = 3, GridColumn = 7, Key = new CaseSensitiveKey(["m", "M"]) },
            new () { GridRow = 3, GridColumn = 8, Key = new ShiftSensitiveKey([",", "<"]) },
            new () { GridRow = 3, GridColumn = 9, Key = new ShiftSensitiveKey([".", ">"]) },
            new () { GridRow = 3, GridColumn = 10, Key = new ShiftSensitiveKey(["/", "?"]) },
            new () { GridRow = 3, GridColumn = 11, Key = new InstantaneousModifierKey("⇧", KeyAction.Shift), GridWidth = new GridLength(2.4, GridUnitType.Star) },

            // Row 4
            new () { GridRow = 4, GridColumn = 0, Key = new VirtualKey(KeyAction.Space, "␣"), GridWidth = new GridLength(5, GridUnitType.Star) },
        };

            // Both branches return a filled collection, so the method never returns null or an
            // empty layout.
            return observableCollection;
        }
    }
}
