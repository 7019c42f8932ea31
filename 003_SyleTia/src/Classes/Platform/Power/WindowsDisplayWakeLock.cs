using System.Runtime.Versioning;
using SyleTia.Classes.Abstractions;
using SyleTia.Classes.Helper;
using SyleTia.Classes.Power;

namespace SyleTia.Classes.Platform.Power
{
    /// <summary>
    /// Windows implementation of <see cref="IDisplayWakeLock"/>: SetThreadExecutionState through
    /// <see cref="MonitorPower.DisableScreenSaver"/> / <see cref="MonitorPower.ScreenSaverNormal"/>.
    /// </summary>
    [SupportedOSPlatform("windows")]
    public sealed class WindowsDisplayWakeLock : IDisplayWakeLock
    {
        private readonly object _lock = new();
        private bool _acquired;

        public string Description => "SetThreadExecutionState ES_DISPLAY_REQUIRED (Windows)";

        public void Acquire()
        {
            lock (_lock)
            {
                if (_acquired) return;
                // ES_CONTINUOUS holds on the calling thread; the flags vanish with the process
                // anyway, so a Release from another thread at exit loses nothing.
                MonitorPower.DisableScreenSaver();
                _acquired = true;
                PlayerErrorHelper.WriteLogInfo("WindowsDisplayWakeLock acquired");
            }
        }

        public void Release()
        {
            lock (_lock)
            {
                if (!_acquired) return;
                MonitorPower.ScreenSaverNormal();
                _acquired = false;
                PlayerErrorHelper.WriteLogInfo("WindowsDisplayWakeLock released");
            }
        }
    }
}
