namespace SyleTia.VirtualKeyboard.LogicalKeys;


/// <summary>
    /// Represents a modifier key which responds immediately when pressed.
    /// </summary>
    public class InstantaneousModifierKey : ModifierKeyBase
    {
        /// <summary>
        /// Creates an instance of <see cref="InstantaneousModifierKey"/>
        /// </summary>
        /// <param name="displayName">The string to display on the key.</param>
        /// <param name="action"><see cref="KeyAction"/> perfomed by the key.</param>
        public InstantaneousModifierKey(string displayName, KeyAction action) : base(action)
        {
            DisplayName = displayName;
        }

        /// <see cref="LogicalKeyBase.Press"/>
        public override void Press()
        {
            // Every instantaneous modifier flips the shared Shift flag, whatever its Action is, so
            // two such keys toggle one state.
            KeyboardManager.ShiftActive = !KeyboardManager.ShiftActive;
            IsInEffect = KeyboardManager.ShiftActive;
            base.Press();
        }

        /// <see cref="ModifierKeyBase.SynchroniseKeyState"/>
        public override void SynchroniseKeyState()
        {
            // Called when another keyboard instance changed the shared state, so this key's
            // highlight matches it.
            IsInEffect = KeyboardManager.ShiftActive;
        }
    }
