using System;
using SyleTia.Classes.Abstractions;
using SyleTia.Classes.Platform.Updater;

namespace SyleTia.Updater
{
    /// <summary>
    /// Provides a singleton instance of the platform-specific updater: Velopack on Windows,
    /// the APK feed on Android, a no-op updater elsewhere.
    /// </summary>
    public static class UpdaterManager
    {
        private static IUpdater _current;
        private static readonly object _lock = new object();

        /// <summary>
        /// Gets the current platform-specific updater.
        /// </summary>
        public static IUpdater Current
        {
            get
            {
                // Built once: the periodic timer, the progress subscribers of UpdaterView and the
                // restart path must all talk to the same updater.
                if (_current == null)
                {
                    lock (_lock)
                    {
                        if (_current == null)
                            _current = CreatePlatformImpl();
                    }
                }
                return _current;
            }
        }

        private static IUpdater CreatePlatformImpl()
        {
            if (OperatingSystem.IsWindows())
                return new WindowsUpdater();
            if (OperatingSystem.IsAndroid())
                return new AndroidPlayerUpdater();
            // Linux and the other platforms have no updater of their own: the null updater
            // reports that auto-update is not allowed.
            return new NullUpdater();
        }
    }
}
