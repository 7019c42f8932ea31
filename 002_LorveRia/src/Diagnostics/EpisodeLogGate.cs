using System;
using System.Collections.Generic;

namespace LorveRia.Diagnostics
{
    /// <summary>
    /// Lets one failure of a kind through per episode: the first failure of a key is logged, the
    /// identical ones that follow are absorbed and counted. A key quiet for <see cref="QuietGap"/>
    /// starts a new episode; an episode still running is traced again after
    /// <see cref="ReminderInterval"/>, with the number of failures absorbed since the last trace.
    /// </summary>
    public sealed class EpisodeLogGate
    {
        public static readonly TimeSpan QuietGap = TimeSpan.FromMinutes(5);
        public static readonly TimeSpan ReminderInterval = TimeSpan.FromHours(1);

        private sealed class Episode
        {
            public DateTime LastSeenUtc;
            public DateTime LastLoggedUtc;
            public long Absorbed;
        }

        private readonly object _lock = new object();
        private readonly Dictionary<string, Episode> _episodes = new Dictionary<string, Episode>(StringComparer.Ordinal);

        /// <summary>
        /// True when this failure is to be logged; absorbed is then the number of failures of the
        /// same key held back since the previous trace.
        /// </summary>
        public bool ShouldLog(string key, out long absorbed)
        {
            DateTime now = DateTime.UtcNow;
            key ??= string.Empty;
            lock (_lock)
            {
                if (!_episodes.TryGetValue(key, out Episode episode))
                {
                    _episodes[key] = new Episode { LastSeenUtc = now, LastLoggedUtc = now };
                    absorbed = 0;
                    return true;
                }

                bool newEpisode = now - episode.LastSeenUtc > QuietGap;
                episode.LastSeenUtc = now;
                if (newEpisode || now - episode.LastLoggedUtc >= ReminderInterval)
                {
                    absorbed = episode.Absorbed;
                    episode.Absorbed = 0;
                    episode.LastLoggedUtc = now;
                    return true;
                }

                episode.Absorbed++;
                absorbed = episode.Absorbed;
                return false;
            }
        }
    }
}
