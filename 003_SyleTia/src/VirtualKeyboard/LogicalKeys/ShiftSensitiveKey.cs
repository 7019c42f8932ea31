using System;
using System.Collections.Generic;
namespace SyleTia.VirtualKeyboard.LogicalKeys;

    /// <summary>
    /// Represents a multiple character key which responds to the shift
    /// key being in effect, for example to show a $ or % sign when shift
    /// is pressed.
    /// </summary>
    public class ShiftSensitiveKey : MultiCharacterKey
    {
        /// <summary>
        /// Creates an instance of <see cref="ShiftSensitiveKey"/>.
        /// </summary>
        /// <param name="keyDisplays">A list representing [defaultDisplay, shiftDisplay]. The list elements need not be unique.</param>
        /// <exception cref="ArgumentNullException"><paramref name="keyDisplays"/> is null.</exception>
        /// <exception cref="ArgumentException"><paramref name="keyDisplays"/> is empty.</exception>
        public ShiftSensitiveKey(IList<string> keyDisplays) : base(keyDisplays) { }
    }
