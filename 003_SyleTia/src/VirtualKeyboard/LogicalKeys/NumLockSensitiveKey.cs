using System;
using System.Collections.Generic;
namespace SyleTia.VirtualKeyboard.LogicalKeys;

    /// <summary>
    /// Represents a multi character key which is on a numeric keypad, and
    /// which therefore responds to the NumLock key state.
    /// </summary>
    /// <remarks>
    /// This key is identical in construction as the <see cref="ShiftSensitiveKey"/>, 
    /// except that it responds to the NumLock key rather than the shift key.
    /// </remarks>
    public class NumLockSensitiveKey : MultiCharacterKey
    {
        /// <summary>
        /// Creates an instance of <see cref="NumLockSensitiveKey"/>.
        /// </summary>
        /// <param name="keyDisplays">A list representing [defaultDisplay, numLockDisplay]. The list elements need not be unique.</param>
        /// <exception cref="ArgumentNullException"><paramref name="keyDisplays"/> is null.</exception>
        /// <exception cref="ArgumentException"><paramref name="keyDisplays"/> is empty.</exception>
        public NumLockSensitiveKey(IList<string> keyDisplays) : base(keyDisplays) { }
    }
