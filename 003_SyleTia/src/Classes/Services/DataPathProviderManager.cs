using SyleTia.Classes.Abstractions;
using SyleTia.Classes.Platform.DataPath;

namespace SyleTia.Classes.Services
{
    /// <summary>
    /// Provides a singleton instance of the platform-specific data path provider.
    /// </summary>
    public static class DataPathProviderManager
    {
        private static IDataPathProvider _current;
        private static readonly object _lock = new object();

        /// <summary>
        /// Gets or sets the current platform-specific data path provider.
        /// </summary>
        public static IDataPathProvider Current
        {
            get
            {
                // Creates the default lazily unless a setter has installed one first.
                if (_current == null)
                {
                    lock (_lock)
                    {
                        if (_current == null)
                            _current = new DefaultDataPathProvider();
                    }
                }
                return _current;
            }
            set
            {
                lock (_lock)
                {
                    // A value set here replaces the provider for later readers; setting null makes
                    // the next get create the default again.
                    _current = value;
                }
            }
        }
    }
}
