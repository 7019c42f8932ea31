using System;

namespace SyleTia.Classes.Logic
{
    // Anti-hammering policy for retrying playback when no playable next item is available.
    //
    // Behaviour:
    //   cycle 0 → wait 5  s
    //   cycle 1 → wait 30 s
    //   cycle 2 → wait 120 s
    //   cycle 3..n → wait 300 s and the caller is asked to ReloadScreen()
    //
    //   Reset() is invoked by the caller on any genuine movement.
    //
    // The class is intentionally pure C# (no Avalonia, no I/O) so it can be unit-tested.
    public sealed class MediaFailureBackoff
    {
        private readonly object _lock = new object();
        /// <summary>
        /// Counts calls to Next since the last Reset; the lock allows callers on several threads.
        /// </summary>
        private int _failedCycles;

        public static readonly TimeSpan[] PauseSteps =
        {
            TimeSpan.FromSeconds(5),
            TimeSpan.FromSeconds(30),
            TimeSpan.FromMinutes(2),
        };
        public static readonly TimeSpan ReloadDelay = TimeSpan.FromMinutes(5);

        public int FailedCycles
        {
            get { lock (_lock) { return _failedCycles; } }
        }

        // Returns the delay the caller should honour BEFORE the next retry attempt.
        // Sets `reloadScreen=true` when the policy has exhausted its escalation ladder and
        // the caller should invoke ReloadScreen() instead of retrying.
        public TimeSpan Next(out bool reloadScreen)
        {
            lock (_lock)
            {
                // The old value selects the step, so the first call after Reset returns 5 s: calls
                // 1, 2, 3 give 5 s, 30 s, 2 min.
                int cycle = _failedCycles;
                _failedCycles++;

                // From the 4th call on, every call returns 5 min with reloadScreen set, until
                // Reset.
                if (cycle >= PauseSteps.Length)
                {
                    reloadScreen = true;
                    return ReloadDelay;
                }

                reloadScreen = false;
                return PauseSteps[cycle];
            }
        }

        public void Reset()
        {
            lock (_lock) { _failedCycles = 0; }
        }
    }
}
