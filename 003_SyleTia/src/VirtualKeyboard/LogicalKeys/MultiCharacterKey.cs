using System;
using System.Collections.Generic;
namespace SyleTia.VirtualKeyboard.LogicalKeys;

    /// <summary>
    /// Defines a general multi character virtual key (i.e. a key which can have
    /// several different display and resultant simulation states).
    /// </summary>
    /// <remarks>
    /// This base form selects one character at-a-time from a supplied list of 
    /// character keys via <see cref="SelectedIndex"/>.
    /// </remarks>
    public class MultiCharacterKey : VirtualKey
    {
        private int _selectedIndex;  // which character is highlighted on key press

        /// <summary>
        /// The list of characters displayed onto the key.
        /// </summary>
        public IList<string> KeyDisplays
        {
            get;
            protected set;
        }

        /// <summary>
        /// Which character is highlighted on key press.
        /// </summary>
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                if (value != _selectedIndex)
                {
                    _selectedIndex = value;
                    // The index must lie in 0..KeyDisplays.Count-1, or the list indexer throws,
                    // leaving the value stored but DisplayName unchanged.
                    DisplayName = KeyDisplays[value];
                    OnPropertyChanged("SelectedIndex");
                }
            }
        }

        /// <summary>
        /// Construct a key with a finite set of keyDisplays. 
        /// </summary>
        /// <param name="keyDisplays">A list from which only one character will be displayed on the key.</param>
        /// <exception cref="ArgumentNullException"><paramref name="keyDisplays"/> is null.</exception>
        /// <exception cref="ArgumentException"><paramref name="keyDisplays"/> is empty.</exception>
        public MultiCharacterKey(IList<string> keyDisplays)
        {
            if (keyDisplays == null)
            {
                throw new ArgumentNullException("keyDisplays");
            }

            if (keyDisplays.Count == 0)
            {
                throw new ArgumentException("keyDisplays must not be empty.", "keyDisplays");
            }
 
            KeyDisplays = keyDisplays;
            // DisplayName starts as the first entry while _selectedIndex keeps its default 0, so
            // the two agree until SelectedIndex is set.
            DisplayName = keyDisplays[0];
        }

        /// <see cref="LogicalKeyBase.Press"/>
        public override void Press()
        {
            // The current DisplayName is inserted, so the state chosen through SelectedIndex is
            // what gets typed.
            KeyboardManager.Target?.InsertText(DisplayName);
            OnKeyPressed();
        }
    }
