using System;
using System.Runtime.Versioning;
using System.Threading;
using LorveRia;
using SyleTia.Classes.Abstractions;
using SyleTia.Classes.Helper;
namespace SyleTia.Classes.Platform.InstanceLock
{
    /// <summary>
    /// Windows implementation of <see cref="IInstanceLock"/> : named Mutex in the session-local namespace.
    /// Mutex name derived from a stable assembly id so two builds don't collide ;
    /// prefixed `Local\` so two simultaneous users on the same box can both run.
    /// </summary>
    [SupportedOSPlatform("windows")]
    public sealed class WindowsInstanceLock : IInstanceLock
    {
        private Mutex? _mutex;
        private int? _ownerThreadId;
        private readonly string _mutexName;

        public WindowsInstanceLock()
        {
            _mutexName = "Local\\" + AssemblyInfoHelper.GetStableAssemblyId(typeof(WindowsInstanceLock).Assembly);
        }

        public string Description => "Mutex " + _mutexName;

        public bool TryAcquire()
        {
            try
            {
                // With initiallyOwned true, the constructor takes ownership only when it creates
                // the mutex, so "created" alone decides whether this process holds the lock.
                _mutex = new Mutex(true, _mutexName, out bool created);
                if (!created)
                {
                    // Another process already holds the name, so this handle is closed right away
                    // and a later Release finds nothing to release.
                    _mutex.Close();
                    _mutex = null;
                    PlayerErrorHelper.WriteLogInfo("WindowsInstanceLock REFUSED — autre instance détient " + _mutexName);
                    return false;
                }

                // `Mutex(true, ...)` + `created=true` → acquis CE thread → Environment.CurrentManagedThreadId est l'owner
                _ownerThreadId = Environment.CurrentManagedThreadId;
                // The owner thread id is kept because ReleaseMutex only succeeds on the thread
                // that acquired the mutex.
                PlayerErrorHelper.WriteLogInfo($"WindowsInstanceLock acquired — name={_mutexName} ownerThread={_ownerThreadId}");
                return true;
            }
            catch (Exception ex)
            {
                // Mutex échoue (rare) → fail-open pour ne pas bloquer le démarrage
                PlayerErrorHelper.SendError("WindowsInstanceLock.TryAcquire EXCEPTION", ex);
                // Returning true here lets startup go on without a lock, so two copies may run
                // when mutex creation throws.
                return true;
            }
        }

        public void Release()
        {
            // The fields are cleared before the release attempt, so a second Release or Dispose
            // returns at the null check and never closes the handle twice.
            var m = _mutex;
            if (m == null) return;
            var ownerTid = _ownerThreadId;
            _mutex = null;
            _ownerThreadId = null;
            try
            {
                // ReleaseMutex DOIT être appelé depuis le thread owner sinon ApplicationException
                // "Object synchronization method was called from an unsynchronized block".
                if (ownerTid == Environment.CurrentManagedThreadId)
                {
                    // Only reached on the acquiring thread; on any other thread the ownership is
                    // left to the OS, which frees it when the process ends.
                    m.ReleaseMutex();
                }
                else
                {
                    PlayerErrorHelper.WriteLogInfo($"WindowsInstanceLock.Release skip ReleaseMutex — owner={ownerTid} currentThread={Environment.CurrentManagedThreadId}");
                }
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("WindowsInstanceLock.Release ReleaseMutex failed", ex);
            }
            finally
            {
                // The handle is always closed, even when ReleaseMutex was skipped or threw.
                m.Close();
            }
        }

        public void Dispose()
        {
            Release();
        }
    }
}
