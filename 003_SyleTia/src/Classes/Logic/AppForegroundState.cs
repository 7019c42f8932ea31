using System.Threading;

namespace SyleTia.Classes.Logic
{
    // Flag global : l'app est-elle passée en arrière-plan ? Le compteur de
    // transitions permet de savoir si un passage arrière-plan/avant-plan a eu lieu
    // depuis un instantané. Volatile/Interlocked garantissent la visibilité cross-thread.
    public sealed class AppForegroundState
    {
        public static AppForegroundState Shared { get; } = new();

        private int _isInBackground;
        private long _transitions;

        public bool IsInBackground => Volatile.Read(ref _isInBackground) == 1;

        public void MarkBackground()
        {
            Volatile.Write(ref _isInBackground, 1);
            // Each transition bumps the counter, so a background-and-back round trip is still
            // detected even though the flag is false again.
            Interlocked.Increment(ref _transitions);
        }

        public void MarkForeground()
        {
            Volatile.Write(ref _isInBackground, 0);
            Interlocked.Increment(ref _transitions);
        }

        public long Snapshot()
        {
            return Interlocked.Read(ref _transitions);
        }

        /// <summary>
        /// True if the app is in the background now, or went through any transition since the
        /// snapshot was taken.
        /// </summary>
        public bool WasInterruptedSince(long snapshot)
        {
            return IsInBackground || Interlocked.Read(ref _transitions) != snapshot;
        }
    }
}
