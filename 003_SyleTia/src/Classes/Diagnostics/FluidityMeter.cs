using System;
using System.Globalization;

namespace SyleTia.Classes.Diagnostics
{
    /// <summary>
    /// Mesure de fluidité : reçoit l'intervalle de chaque frame (ms) et en tire, sur une fenêtre
    /// glissante des dernières frames, la cadence, l'intervalle moyen, le pire intervalle et le
    /// nombre de saccades. Alimenté par le bandeau défilant ou par la pompe de rendu de MainView.
    /// </summary>
    public sealed class FluidityMeter
    {
        /// <summary>Taille de la fenêtre glissante (≈ 5 s à 60 Hz).</summary>
        private const int WindowSize = 300;

        /// <summary>
        /// Seuil plancher d'une saccade, comme le seuil "drop" non capé du marquee. Avec un cap de
        /// cadence la période réelle s'allonge : une frame compte alors comme saccade au-delà de
        /// deux fois l'intervalle médian de la fenêtre.
        /// </summary>
        private const double DroppedFrameThresholdMs = 32.0;

        private readonly object _lock = new object();
        private readonly double[] _intervals = new double[WindowSize];
        private int _next;
        private int _count;

        /// <summary>Instantané de la fenêtre courante.</summary>
        public readonly struct Reading
        {
            public Reading(int frames, double fps, double averageMs, double worstMs, int droppedFrames)
            {
                Frames = frames;
                Fps = fps;
                AverageMs = averageMs;
                WorstMs = worstMs;
                DroppedFrames = droppedFrames;
            }

            /// <summary>Nombre de frames dans la fenêtre.</summary>
            public int Frames { get; }
            /// <summary>Cadence moyenne sur la fenêtre (images/s).</summary>
            public double Fps { get; }
            /// <summary>Intervalle moyen entre deux frames (ms).</summary>
            public double AverageMs { get; }
            /// <summary>Plus long intervalle de la fenêtre (ms).</summary>
            public double WorstMs { get; }
            /// <summary>Frames dont l'intervalle dépasse le seuil de saccade.</summary>
            public int DroppedFrames { get; }
        }

        /// <summary>Ajoute l'intervalle d'une frame, en millisecondes. Les valeurs nulles ou négatives sont ignorées.</summary>
        public void Feed(double frameMs)
        {
            if (!(frameMs > 0) || double.IsInfinity(frameMs)) return;
            lock (_lock)
            {
                _intervals[_next] = frameMs;
                _next = (_next + 1) % WindowSize;
                if (_count < WindowSize) _count++;
            }
        }

        /// <summary>Calcule la lecture de la fenêtre courante.</summary>
        public Reading Snapshot()
        {
            double[] values;
            lock (_lock)
            {
                values = new double[_count];
                // The oldest sample sits at _next once the ring is full, at 0 before that.
                int start = _count < WindowSize ? 0 : _next;
                for (int i = 0; i < _count; i++)
                    values[i] = _intervals[(start + i) % WindowSize];
            }

            if (values.Length == 0)
                return new Reading(0, 0, 0, 0, 0);

            double sum = 0, worst = 0;
            foreach (double v in values)
            {
                sum += v;
                if (v > worst) worst = v;
            }

            double[] sorted = (double[])values.Clone();
            Array.Sort(sorted);
            double median = sorted[sorted.Length / 2];
            double threshold = Math.Max(DroppedFrameThresholdMs, median * 2.0);
            int dropped = 0;
            foreach (double v in values)
            {
                if (v > threshold) dropped++;
            }

            double average = sum / values.Length;
            return new Reading(values.Length, 1000.0 / average, average, worst, dropped);
        }

        /// <summary>Vide la fenêtre (nouvelle mesure).</summary>
        public void Reset()
        {
            lock (_lock)
            {
                _next = 0;
                _count = 0;
            }
        }

        /// <summary>
        /// Ligne lisible d'une lecture, précédée du mode de mesure (ex. "pompe raf").
        /// Exemple : "pompe raf — 59.9 fps · moy 16.7 ms · pire 34 ms · saccades 1/300".
        /// </summary>
        public static string Format(in Reading reading, string mode)
        {
            string prefix = string.IsNullOrWhiteSpace(mode) ? string.Empty : mode + " — ";
            if (reading.Frames == 0)
                return prefix + "mesure en attente de frames";
            return string.Format(CultureInfo.InvariantCulture,
                "{0}{1:F1} fps · moy {2:F1} ms · pire {3:F0} ms · saccades {4}/{5}",
                prefix, reading.Fps, reading.AverageMs, reading.WorstMs, reading.DroppedFrames, reading.Frames);
        }
    }
}
