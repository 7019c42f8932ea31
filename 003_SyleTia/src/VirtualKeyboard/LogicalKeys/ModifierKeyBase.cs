using System;

namespace SyleTia.VirtualKeyboard.LogicalKeys;


    /// <summary>
    /// Define a logical key which when pressed results in some modifying event.
    /// </summary>
    public abstract class ModifierKeyBase : LogicalKeyBase
    {
        private bool _isInEffect;
        private readonly KeyAction _action;

        /// <summary>
        /// Whereas the action remains in effect across pressed keys, provides
        /// the current setting.
        /// </summary>
        public bool IsInEffect
        {
            get { return _isInEffect; }
            set
            {
                // The change notice goes out only on a real change, so syncing repeatedly stays
                // silent.
                if (value != _isInEffect)
                {
                    _isInEffect = value;
                    OnPropertyChanged("IsInEffect");
                }
            }
        }

        /// <summary>
        /// Provides information about the modifying action.
        /// </summary>
        public KeyAction Action
        {
            get { return _action; }
        }

        /// <summary>
        /// Implementations reread the shared KeyboardManager flags so keys on several keyboards
        /// show the same state.
        /// </summary>
        public abstract void SynchroniseKeyState();

        /// <summary>
        /// Creates an instance of <see cref="ModifierKeyBase"/>.
        /// </summary>
        /// <param name="action"><see cref="KeyAction"/> performed by the key.</param>
        protected ModifierKeyBase(KeyAction action)
        {
            _action = action;
        }
    }
