namespace SyleTia.Classes.Logic
{
    // Pure C# state machine for media player error accounting.
    // Extracted so unit tests can pin down exact thresholds without bootstrapping any UI.
    public sealed class MediaErrorPolicy
    {
        /// <summary>
        /// With the strict comparison below, fallback starts at the 11th consecutive error, not the
        /// 10th.
        /// </summary>
        public const int FallbackPlaylistThreshold = 10;

        public int ConsecutiveErrors { get; private set; }

        public void Reset()
        {
            ConsecutiveErrors = 0;
        }

        public void RegisterError()
        {
            ConsecutiveErrors++;
        }

        public bool ShouldReloadScreen(int maxConsecutiveErrors)
        {
            // Inclusive: a limit of 10 triggers on the 10th consecutive error.
            return ConsecutiveErrors >= maxConsecutiveErrors;
        }

        public bool ShouldForceFallbackPlaylist()
        {
            return ConsecutiveErrors > FallbackPlaylistThreshold;
        }
    }
}
