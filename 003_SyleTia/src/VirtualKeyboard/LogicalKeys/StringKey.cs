namespace SyleTia.VirtualKeyboard.LogicalKeys;

    /// <summary>
    /// Represents a logical key whose function is to simular one or more other
    /// key presses by simulating a keyboard string.
    /// </summary>
    public class StringKey : LogicalKeyBase
    {
        private string _stringToSimulate;

        /// <summary>
        /// The string which, on press, is simulated to the simulation mechanism.
        /// </summary>
        public virtual string StringToSimulate
        {
            get { return _stringToSimulate; }
            set
            {
                if (value != _stringToSimulate)
                {
                    _stringToSimulate = value;
                    OnPropertyChanged("StringToSimulate");
                }
            }
        }

        /// <summary>
        /// Creates an instance of <see cref="StringKey"/>
        /// </summary>
        /// <param name="displayName">The string to display on the key.</param>
        /// <param name="stringToSimulate">The string or keyboard sequence to simulate.</param>
        public StringKey(string displayName, string stringToSimulate)
        {
            DisplayName = displayName;
            // Sets the field directly, so no change notice is raised during construction.
            _stringToSimulate = stringToSimulate;
        }

        /// <summary>
        /// StringToSimulate stays null here, and pressing then passes null to InsertText, which the
        /// shown targets ignore.
        /// </summary>
        public StringKey() { }

        /// <see cref="LogicalKeyBase.Press"/>
        public override void Press()
        {
            KeyboardManager.Target?.InsertText(_stringToSimulate);
            base.Press();
        }
    }
