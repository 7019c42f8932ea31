/*
 * Turns Windows display-settings changes into the shared OnDisplayChanged event. Start and Stop
 * run under one lock and subscribe or unsubscribe a single handler on the static SystemEvents
 * event, while the _started flag makes repeated calls harmless. The handler logs each change and
 * relays it, reporting listener failures instead of letting them escape.
 */
using System;
using System.Runtime.Versioning;
using Microsoft.Win32;
using SyleTia.Classes.Abstractions;
using SyleTia.Classes.Helper;

namespace SyleTia.Classes.Platform.Display
{
    /// <summary>
    /// Windows implementation of <see cref="IDisplayChangeNotifier"/>. Subscribes to
    /// <see cref="SystemEvents.DisplaySettingsChanged"/> which fires on any change of the
    /// physical screen configuration (resolution, orientation, hot-plug) ; used as a coarse
    /// "screen changed ⇒ window may have moved off-screen" signal.
    /// </summary>
    [SupportedOSPlatform("windows")]
    public sealed class WindowsDisplayChangeNotifier : IDisplayChangeNotifier
    {
        private readonly object _lock = new();
        /// <summary>
        /// Set only after the subscription succeeds, so a failed Start can be retried.
        /// </summary>
        private bool _started;

        /// <inheritdoc />
        public event Action? OnDisplayChanged;

        public string Description => "Microsoft.Win32.SystemEvents.DisplaySettingsChanged (Windows)";

        /// <inheritdoc />
        public void Start()
        {
            lock (_lock)
            {
                if (_started) return;
                try
                {
                    SystemEvents.DisplaySettingsChanged += OnSystemEventsDisplayChanged;
                    _started = true;
                    PlayerErrorHelper.WriteLogInfo("WindowsDisplayChangeNotifier started");
                }
                catch (Exception ex)
                {
                    PlayerErrorHelper.SendError("WindowsDisplayChangeNotifier.Start failed", ex);
                }
            }
        }

        /// <inheritdoc />
        public void Stop()
        {
            lock (_lock)
            {
                if (!_started) return;
                // Unsubscription errors are ignored and the flag is still cleared, so Stop always
                // ends in the stopped state.
                try { SystemEvents.DisplaySettingsChanged -= OnSystemEventsDisplayChanged; }
                catch { /* best-effort */ }
                _started = false;
            }
        }

        /// <summary>
        /// Exceptions from listeners are caught and reported here, so they never propagate back
        /// into SystemEvents.
        /// </summary>
        private void OnSystemEventsDisplayChanged(object? sender, EventArgs e)
        {
            try
            {
                PlayerErrorHelper.WriteLogInfo("[DisplayChange] Windows DisplaySettingsChanged détecté");
                OnDisplayChanged?.Invoke();
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("WindowsDisplayChangeNotifier.OnSystemEventsDisplayChanged failed", ex);
            }
        }
    }
}
