using System;

namespace SyleTia.VirtualKeyboard.LogicalKeys;

/// <summary>
    /// Provides information about a logical key press.
    /// </summary>
    public class LogicalKeyEventArgs : EventArgs
    {
        /// <summary>
        /// The <see cref="ILogicalKey"/> that was pressed.
        /// </summary>
        public ILogicalKey Key { get; private set; }

        /// <summary>
        /// Creates an instance of the class.
        /// </summary>
        /// <param name="key">The <see cref="ILogicalKey"/> that was pressed.</param>
        public LogicalKeyEventArgs(ILogicalKey key)
        {
            Key = key;
        }
    }
