namespace SyleTia.VirtualKeyboard.LogicalKeys;

    /// <summary>
    /// Handles <see cref="ILogicalKey.LogicalKeyPressed"/>.
    /// </summary>
    /// <param name="sender">The logical key that was pressed.</param>
    /// <param name="e">Event data naming the key.</param>
    public delegate void LogicalKeyPressedEventHandler(object sender, LogicalKeyEventArgs e);
