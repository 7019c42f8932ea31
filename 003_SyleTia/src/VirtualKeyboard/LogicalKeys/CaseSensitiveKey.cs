using System;
using System.Collections.Generic;
namespace SyleTia.VirtualKeyboard.LogicalKeys;

    /// <summary>
    /// Represents a multi character key where the displayed character depends
    /// on whether Shift or CapsLock is in effect.
    /// </summary>
    public class CaseSensitiveKey : MultiCharacterKey
    {
        /// <summary>
        /// Creates an instance of <see cref="CaseSensitiveKey"/>.
        /// </summary>
        /// <param name="keyDisplays">
        /// A list representing [defaultDisplay, shiftDisplay].
        /// The <see cref="MultiCharacterKey.KeyDisplays"/> need not be unique.
        /// </param>
        /// <exception cref="ArgumentNullException"><paramref name="keyDisplays"/> is null.</exception>
        /// <exception cref="ArgumentException"><paramref name="keyDisplays"/> is empty.</exception>
        public CaseSensitiveKey(IList<string> keyDisplays) : base(keyDisplays) { }
    }
