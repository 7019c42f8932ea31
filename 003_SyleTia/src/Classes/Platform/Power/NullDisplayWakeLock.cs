using SyleTia.Classes.Abstractions;

namespace SyleTia.Classes.Platform.Power
{
    /// <summary>No-op: no display wake lock API on this platform.</summary>
    public sealed class NullDisplayWakeLock : IDisplayWakeLock
    {
        /// <summary>
        /// Acquire and Release do nothing, so the screen keeps the system's own power settings.
        /// </summary>
        public string Description => "No-op (unsupported)";

        public void Acquire() { }

        public void Release() { }
    }
}
