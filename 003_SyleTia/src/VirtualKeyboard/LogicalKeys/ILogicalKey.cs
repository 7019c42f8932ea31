namespace SyleTia.VirtualKeyboard.LogicalKeys;

    /// <summary>
    /// A key of a virtual keyboard, independent of how it is drawn: it has a text to show and
    /// performs its action when pressed.
    /// </summary>
    public interface ILogicalKey
    {
        /// <summary>
        /// Raised after the key has performed its action.
        /// </summary>
        event LogicalKeyPressedEventHandler LogicalKeyPressed;

        /// <summary>
        /// The text shown on the key face.
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Performs the key's action on <see cref="KeyboardManager.Target"/> and raises
        /// <see cref="LogicalKeyPressed"/>.
        /// </summary>
        void Press();
    }
