/*
 * Implements the updater contract with no effect: auto-update is reported as not allowed, no
 * version is ever available, and every check, apply or install call completes at once with false.
 */
using System;
using System.Threading.Tasks;
using SyleTia.Classes.Abstractions;

namespace SyleTia.Classes.Platform.Updater
{
    /// <summary>
    /// No-op fallback used when no real implementation can be loaded.
    /// </summary>
    public sealed class NullUpdater : IUpdater
    {
        public string Description => "No-op (unsupported)";

        /// <summary>
        /// Empty accessors drop every handler, so subscribing is harmless and no progress is ever
        /// reported.
        /// </summary>
        public event Action<UpdaterProgress>? ProgressChanged
        {
            add { }
            remove { }
        }

        public bool IsAutoUpdateAllowed => false;

        public Task<bool> CheckForUpdatesAsync()
        {
            return Task.FromResult(false);
        }

        public string? AvailableVersion => null;

        public Task<bool> ApplyUpdatesAsync()
        {
            return Task.FromResult(false);
        }

        public Task<bool> TryInstallStagedUpdateAsync()
        {
            return Task.FromResult(false);
        }

        public void StartPeriodicCheck(TimeSpan interval)
        {
            // no-op
        }

        public void Stop()
        {
            // no-op
        }
    }
}
