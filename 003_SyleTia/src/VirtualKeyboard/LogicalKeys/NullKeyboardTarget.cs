namespace SyleTia.VirtualKeyboard.LogicalKeys;

/// <summary>
    /// No-op <see cref="IKeyboardTarget"/> used when no target is bound — typically when the
    /// virtual keyboard is closed or transitioning between contexts.
    /// </summary>
    public class NullKeyboardTarget : IKeyboardTarget
    {
        public void InsertText(string text) { }
        public void Backspace() { }
        public void Delete() { }
        public void Enter() { }
        public void Space() { }
        public void Tab() { }
        public void MoveLeft() { }
        public void MoveRight() { }
        public void MoveUp() { }
        public void MoveDown() { }
        public void MoveHome() { }
        public void MoveEnd() { }
        public void MovePageUp() { }
        public void MovePageDown() { }
        public void SelectAll() { }
        public void Undo() { }
        public void Copy() { }
        public void Cut() { }
        public void Paste() { }
    }
