using System;
using System.Collections.Generic;
using System.Diagnostics;
using Avalonia.Threading;

namespace SyleTia.Classes.Diagnostics
{
    /// <summary>
    /// Battement de cœur du thread UI pour le diagnostic des bandeaux : un minuteur de 100 ms
    /// mesure l'écart réel entre deux ticks et journalise (ScrollerDiag) tout blocage du thread UI.
    /// Partagé entre les demandeurs : il tourne tant qu'au moins un propriétaire l'a démarré.
    /// </summary>
    public static class UIThreadHeartbeat
    {
        private static readonly TimeSpan TickInterval = TimeSpan.FromMilliseconds(100);

        /// <summary>Écart au-delà duquel un tick est journalisé comme blocage (ms).</summary>
        private const long StallThresholdMs = 250;

        private static readonly object _lock = new object();
        private static readonly HashSet<string> _owners = new HashSet<string>(StringComparer.Ordinal);
        private static readonly Stopwatch _clock = new Stopwatch();
        private static DispatcherTimer _timer;
        private static long _lastTickMs;

        /// <summary>Démarre le battement pour <paramref name="owner"/> (sans effet s'il l'a déjà démarré).</summary>
        public static void Start(string owner)
        {
            lock (_lock)
            {
                if (!_owners.Add(owner ?? string.Empty)) return;
                if (_owners.Count != 1) return;
            }
            ScrollerDiag.Log($"[UI-HEARTBEAT] start (par {owner})");
            RunOnUi(StartTimer);
        }

        /// <summary>Retire <paramref name="owner"/> ; le minuteur s'arrête avec le dernier propriétaire.</summary>
        public static void Stop(string owner)
        {
            lock (_lock)
            {
                if (!_owners.Remove(owner ?? string.Empty)) return;
                if (_owners.Count != 0) return;
            }
            ScrollerDiag.Log($"[UI-HEARTBEAT] stop (par {owner})");
            RunOnUi(StopTimer);
        }

        private static void RunOnUi(Action action)
        {
            if (Dispatcher.UIThread.CheckAccess())
                action();
            else
                Dispatcher.UIThread.Post(action);
        }

        private static void StartTimer()
        {
            lock (_lock)
            {
                // A Stop posted before this Start ran may already have emptied the owners.
                if (_owners.Count == 0 || _timer != null) return;
            }
            _clock.Restart();
            _lastTickMs = 0;
            _timer = new DispatcherTimer(DispatcherPriority.Normal) { Interval = TickInterval };
            _timer.Tick += OnTick;
            _timer.Start();
        }

        private static void StopTimer()
        {
            lock (_lock)
            {
                if (_owners.Count != 0) return;
            }
            if (_timer == null) return;
            _timer.Stop();
            _timer.Tick -= OnTick;
            _timer = null;
            _clock.Stop();
        }

        private static void OnTick(object sender, EventArgs e)
        {
            long now = _clock.ElapsedMilliseconds;
            long gap = now - _lastTickMs;
            _lastTickMs = now;
            // The expected gap is one interval: only the excess is reported as blocked time.
            if (gap > StallThresholdMs)
            {
                string owners;
                lock (_lock) { owners = string.Join(",", _owners); }
                ScrollerDiag.Log($"[UI-HEARTBEAT] thread UI bloqué ~{gap - (long)TickInterval.TotalMilliseconds} ms (t={now} ms, suivi par {owners})");
            }
        }
    }
}
