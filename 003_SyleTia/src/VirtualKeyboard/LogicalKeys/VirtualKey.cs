namespace SyleTia.VirtualKeyboard.LogicalKeys;

    /// <summary>
    /// Represents a generic, non-character key on a virtual keyboard.
    /// Each such key will perform a well-defined action on a keyboard target
    /// (e.g. perform a backspace on a text box).
    /// </summary>
    /// <remarks>
    /// This is the class which most typical buttons will use in the default (non-mult-character) state.
    /// </remarks>
    public class VirtualKey : LogicalKeyBase
    {
        private KeyAction _action;

        /// <summary>
        /// Determines the key action that the key will simulate.
        /// </summary>
        public virtual KeyAction Action
        {
            get { return _action; }
            set
            {
                if (value != _action)
                {
                    _action = value;
                    OnPropertyChanged("Action");
                }
            }
        }

        /// <summary>
        /// Creates an isntance of <see cref="VirtualKey"/>
        /// </summary>
        /// <param name="action">The key action which occurs on <see cref="LogicalKeyBase.Press"/>.</param>
        /// <param name="displayName">The text displayed on the key button face.</param>
        public VirtualKey(KeyAction action, string displayName)
        {
            Action = action;
            DisplayName = displayName;
        }

        /// <summary>
        /// Create an instance of <see cref="VirtualKey"/> without a display name.
        /// </summary>
        /// <param name="action">The key action which occurs on <see cref="LogicalKeyBase.Press"/>.</param>
        public VirtualKey(KeyAction action) { Action = action; }

        public VirtualKey() { }

        /// <see cref="LogicalKeyBase.Press"/>
        public override void Press()
        {
            // The target is read once, so one press goes to one target even if the target is
            // switched while the press is handled.
            var target = KeyboardManager.Target;
            switch (_action)
            {
                case KeyAction.Backspace: target?.Backspace(); break;
                case KeyAction.Delete:    target?.Delete();    break;
                case KeyAction.Enter:     target?.Enter();     break;
                case KeyAction.Space:     target?.Space();     break;
                case KeyAction.Tab:       target?.Tab();       break;
                case KeyAction.Left:      target?.MoveLeft();  break;
                case KeyAction.Right:     target?.MoveRight(); break;
                case KeyAction.Up:        target?.MoveUp();    break;
                case KeyAction.Down:      target?.MoveDown();  break;
                case KeyAction.Home:      target?.MoveHome();  break;
                case KeyAction.End:       target?.MoveEnd();   break;
                case KeyAction.PageUp:    target?.MovePageUp();break;
                case KeyAction.PageDown:  target?.MovePageDown(); break;
                case KeyAction.SelectAll: target?.SelectAll(); break;
                case KeyAction.Undo:      target?.Undo();      break;
                case KeyAction.Copy:      target?.Copy();      break;
                case KeyAction.Cut:       target?.Cut();       break;
                // Actions without a case send nothing to the target, but the pressed event still
                // fires.
                case KeyAction.Paste:     target?.Paste();     break;
            }

            base.Press();
        }
    }
