namespace SyleTia.VirtualKeyboard.LogicalKeys;

    /// <summary>
    /// Receives what the virtual keyboard types: text, editing keys, caret movement and clipboard
    /// commands. <see cref="KeyboardManager.Target"/> holds the one in use.
    /// </summary>
    public interface IKeyboardTarget
    {
        /// <summary>Inserts text at the caret, replacing any selection.</summary>
        void InsertText(string text);

        /// <summary>Removes the selection, or the character before the caret.</summary>
        void Backspace();

        /// <summary>Removes the character after the caret.</summary>
        void Delete();

        void Enter();
        void Space();
        void Tab();

        void MoveLeft();
        void MoveRight();
        void MoveUp();
        void MoveDown();
        void MoveHome();
        void MoveEnd();
        void MovePageUp();
        void MovePageDown();

        void SelectAll();
        void Undo();
        void Copy();
        void Cut();
        void Paste();
    }
