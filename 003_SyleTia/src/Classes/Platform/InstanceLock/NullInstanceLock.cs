using SyleTia.Classes.Abstractions;

namespace SyleTia.Classes.Platform.InstanceLock
{
    /// <summary>
    /// No-op lock for platforms with no single-instance primitive (the host itself keeps one
    /// instance, as on Android).
    /// </summary>
    public sealed class NullInstanceLock : IInstanceLock
    {
        public string Description => "No-op (unsupported)";

        /// <summary>Always granted: nothing here can detect another instance.</summary>
        public bool TryAcquire() => true;

        public void Release() { }

        public void Dispose() { }
    }
}
