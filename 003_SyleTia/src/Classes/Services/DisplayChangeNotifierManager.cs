/*
 * Lazily builds a single display change notifier and returns it from Current on every later read.
 * The implementation is chosen once from the OS: Windows first, then Android, with a null notifier
 * on any other platform. The check is repeated inside the lock, so two threads that find the field
 * unset cannot each create an instance.
 */
using System;
using System.Runtime.InteropServices;
using SyleTia.Classes.Abstractions;

namespace SyleTia.Classes.Services
{
    /// <summary>
    /// Provides a singleton instance of the platform-specific display change notifier.
    /// </summary>
    public static class DisplayChangeNotifierManager
    {
        private static IDisplayChangeNotifier _current;
        private static readonly object _lock = new object();

        /// <summary>
        /// Gets the current platform-specific display change notifier.
        /// </summary>
        public static IDisplayChangeNotifier Current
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

        private static IDisplayChangeNotifier CreatePlatformImpl()
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                return new SyleTia.Classes.Platform.Display.WindowsDisplayChangeNotifier();
            if (OperatingSystem.IsAndroid())
                return new SyleTia.Classes.Platform.Display.AndroidDisplayChangeNotifier();
            // This fallback means Current never returns null, whatever the platform.
            return new SyleTia.Classes.Platform.Display.NullDisplayChangeNotifier();
        }
    }
}
