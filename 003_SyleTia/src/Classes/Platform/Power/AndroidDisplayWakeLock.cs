using System;
using SyleTia.Classes.Abstractions;
using SyleTia.Classes.Helper;

namespace SyleTia.Classes.Platform.Power
{
    /// <summary>
    /// Android implementation of <see cref="IDisplayWakeLock"/>. The host project owns the
    /// Android call (FLAG_KEEP_SCREEN_ON on the activity window) and sets
    /// <see cref="AcquireHook"/> / <see cref="ReleaseHook"/>; this class keeps SyleTia free of
    /// Android types.
    /// </summary>
    public sealed class AndroidDisplayWakeLock : IDisplayWakeLock
    {
        /// <summary>Posé par l'hôte Android : garde l'écran allumé.</summary>
        public static Action? AcquireHook { get; set; }

        /// <summary>Posé par l'hôte Android : rend à l'écran sa mise en veille normale.</summary>
        public static Action? ReleaseHook { get; set; }

        private readonly object _lock = new();
        private bool _acquired;

        /// <summary>Read live, so it follows a hook set after this object is built.</summary>
        public string Description => AcquireHook is null
            ? "No-op (Android hook non injecté)"
            : "FLAG_KEEP_SCREEN_ON (Android)";

        public void Acquire()
        {
            lock (_lock)
            {
                if (_acquired) return;
                if (AcquireHook is null)
                {
                    PlayerErrorHelper.WriteLogInfo("AndroidDisplayWakeLock.Acquire — hook null, no-op");
                    return;
                }
                try
                {
                    AcquireHook();
                    _acquired = true;
                    PlayerErrorHelper.WriteLogInfo("AndroidDisplayWakeLock acquired");
                }
                catch (Exception ex)
                {
                    PlayerErrorHelper.SendError("AndroidDisplayWakeLock.Acquire failed", ex);
                }
            }
        }

        public void Release()
        {
            lock (_lock)
            {
                if (!_acquired) return;
                // Cleared even when the hook throws, so a later Acquire asks the host again.
                _acquired = false;
                try
                {
                    ReleaseHook?.Invoke();
                    PlayerErrorHelper.WriteLogInfo("AndroidDisplayWakeLock released");
                }
                catch (Exception ex)
                {
                    PlayerErrorHelper.SendError("AndroidDisplayWakeLock.Release failed", ex);
                }
            }
        }
    }
}
