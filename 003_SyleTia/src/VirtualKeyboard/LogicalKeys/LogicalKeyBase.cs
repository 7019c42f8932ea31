using System.ComponentModel;

namespace SyleTia.VirtualKeyboard.LogicalKeys;


    /// <summary>
    /// Acts as a base class for all keys on an virtual keyboard. The abstract class provides
    /// the plumbing for raising events on the key-pressed action and for notifying
    /// property changes.
    /// </summary>
    public abstract class LogicalKeyBase : ILogicalKey, INotifyPropertyChanged
    {
        /// <summary>
        /// Starts null until a subclass or setter assigns a display name.
        /// </summary>
        private string _displayName;

        #region ILogicalKey events

        /// <see cref="ILogicalKey.LogicalKeyPressed"/>
        public event LogicalKeyPressedEventHandler LogicalKeyPressed;

        #endregion ILogicalKey events

        #region INotifyPropertyChanged interface

        /// <see cref="INotifyPropertyChanged.PropertyChanged"/>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion INotifyPropertyChanged interface

        #region ILogicalKey interface

        /// <see cref="ILogicalKey.DisplayName"/>
        public virtual string DisplayName 
        {
            get { return _displayName; }
            set
            {
                // Raising only on an actual change keeps bound views from redrawing for nothing.
                if (value != _displayName)
                {
                    _displayName = value;
                    OnPropertyChanged("DisplayName");
                }
            }
        }

        /// <see cref="ILogicalKey.Press"/>
        public virtual void Press()
        {
            OnKeyPressed();
        }

        #endregion ILogicalKey interface

        /// <summary>
        /// Raises the <see cref="LogicalKeyPressed"/> event on behalf of sub-classes.
        /// </summary>
        protected void OnKeyPressed()
        {
            // The event is raised after a subclass has done its own work in Press, so listeners
            // see the updated state.
            LogicalKeyPressed?.Invoke(this, new LogicalKeyEventArgs(this));
        }

        /// <summary>
        /// Raises the <see cref="PropertyChanged"/> event (to ensure that
        /// bound events update appropriately when a sub-type property changes)
        /// on behalf of sub-types.
        /// </summary>
        /// <param name="propertyName">Name of the changed property (to inform bound events).</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
