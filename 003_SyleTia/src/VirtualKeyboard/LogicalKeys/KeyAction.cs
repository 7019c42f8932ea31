namespace SyleTia.VirtualKeyboard.LogicalKeys;

    /// <summary>
    /// The actions a non-character key performs. Shift, CapsLock and NumLock are handled by the
    /// modifier keys and the keyboards; the others are sent to the <see cref="IKeyboardTarget"/>
    /// by <see cref="VirtualKey.Press"/>.
    /// </summary>
    public enum KeyAction
    {
        // Modifiers (listed first, so the default value of a KeyAction sends nothing to the target).
        Shift,
        CapsLock,
        NumLock,

        // Editing
        Backspace,
        Delete,
        Tab,
        Enter,
        Space,

        // Navigation
        Left,
        Right,
        Up,
        Down,
        Home,
        End,
        PageUp,
        PageDown,

        // Commands
        SelectAll,
        Undo,
        Copy,
        Cut,
        Paste,
    }
