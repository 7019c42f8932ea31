using System;

namespace SyleTia.VirtualKeyboard.LogicalKeys;

/// <summary>
    /// Represents a modifer key which toggles IsInEffect state.
    /// </summary>
    public class TogglingModifierKey : ModifierKeyBase
    {
        /// <summary>
        /// Creates an instance of <see cref="TogglingModifierKey"/>
        /// </summary>
        /// <param name="displayName">Text dispayed on the key.</param>
        /// <param name="action">The <see cref="KeyAction"/> performed by the key.</param>
        public TogglingModifierKey(string displayName, KeyAction action) : base(action)
        {
            DisplayName = displayName;
        }

        /// <see cref="LogicalKeyBase.Press"/>
        public override void Press()
        {
            // Other actions change no state and only raise the pressed event.
            switch (Action)
            {
                case KeyAction.CapsLock:
                    KeyboardManager.CapsLockActive = !KeyboardManager.CapsLockActive;
                    IsInEffect = KeyboardManager.CapsLockActive;
                    break;
                case KeyAction.NumLock:
                    KeyboardManager.NumLockActive = !KeyboardManager.NumLockActive;
                    IsInEffect = KeyboardManager.NumLockActive;
                    break;
            }
            base.Press();
        }

        /// <see cref="ModifierKeyBase.SynchroniseKeyState"/>
        public override void SynchroniseKeyState()
        {
            // Any Action other than CapsLock reads the NumLock flag.
            IsInEffect = Action == KeyAction.CapsLock ? KeyboardManager.CapsLockActive : KeyboardManager.NumLockActive;
        }
    }
