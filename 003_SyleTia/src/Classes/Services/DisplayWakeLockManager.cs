/*
 * Lazily creates one display wake lock and returns it from Current. The implementation is picked
 * once from the OS, checking Windows, then Linux, then Android, and falling back to a null wake
 * lock elsewhere. The null check is repeated under the lock, so concurrent first reads create at
 * most one instance.
 */
using System;
using System.Runtime.InteropServices;
using SyleTia.Classes.Abstractions;

namespace SyleTia.Classes.Services
{
    /// <summary>
    /// Provides a singleton instance of the platform-specific display wake lock.
    /// </summary>
    public static class DisplayWakeLockManager
    {
        private static IDisplayWakeLock _current;
        private static readonly object _lock = new object();

        /// <summary>
        /// Gets the current platform-specific display wake lock.
        /// </summary>
        public static IDisplayWakeLock Current
        {
            get
            {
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

        private static IDisplayWakeLock CreatePlatformImpl()
        {
            // The first matching check wins, and because the result is cached, the platform is
            // tested only once per process.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                return new SyleTia.Classes.Platform.Power.WindowsDisplayWakeLock();
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
                return new SyleTia.Classes.Platform.Power.LinuxDisplayWakeLock();
            if (OperatingSystem.IsAndroid())
                return new SyleTia.Classes.Platform.Power.AndroidDisplayWakeLock();
            return new SyleTia.Classes.Platform.Power.NullDisplayWakeLock();
        }
    }
}
