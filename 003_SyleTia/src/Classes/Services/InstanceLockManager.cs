using System.Runtime.InteropServices;
using SyleTia.Classes.Abstractions;

namespace SyleTia.Classes.Services
{
    /// <summary>
    /// Provides a singleton instance of the platform-specific instance lock:
    /// a Windows or Linux implementation, or a no-op lock on other platforms.
    /// </summary>
    public static class InstanceLockManager
    {
        private static IInstanceLock _current;
        private static readonly object _lock = new object();

        /// <summary>
        /// Gets the current platform-specific instance lock.
        /// </summary>
        public static IInstanceLock Current
        {
            get
            {
                // Built once under the lock; every caller then shares the same lock object so
                // single-instance checks agree.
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

        private static IInstanceLock CreatePlatformImpl()
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                return new SyleTia.Classes.Platform.InstanceLock.WindowsInstanceLock();
            // Android is not tested here, so it falls through to whichever implementation the
            // Linux check selects, else the null lock.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
                return new SyleTia.Classes.Platform.InstanceLock.LinuxInstanceLock();
            return new SyleTia.Classes.Platform.InstanceLock.NullInstanceLock();
        }
    }
}
