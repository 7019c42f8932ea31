using System;
using SyleTia.Classes.Abstractions;
using SyleTia.Classes.Helper;

namespace SyleTia.Classes.Platform.Display
{
    /// <summary>
    /// Android implementation of <see cref="IDisplayChangeNotifier"/>.
    /// Hook externally-driven via <see cref="StartHook"/> and <see cref="StopHook"/>, set by the
    /// Android host project which owns the <c>DisplayManager.DisplayListener</c> registration
    /// via Java interop. This keeps <c>SyleTia</c> free of Android-specific
    /// types while still allowing the abstraction to drive a real notifier on Android.
    /// </summary>
    public sealed class AndroidDisplayChangeNotifier : IDisplayChangeNotifier
    {
        /// <summary>
        /// Optional hook set by the Android host to wire the underlying
        /// <c>DisplayManager.RegisterDisplayListener</c> call. Receives a callback the host
        /// invokes on every display change and returns a token to pass to <see cref="StopHook"/>.
        /// </summary>
        public static Func<Action, object?>? StartHook { get; set; }

        /// <summary>Counterpart of <see cref="StartHook"/> used to unregister.</summary>
        public static Action<object>? StopHook { get; set; }

        /// <summary>Android display id principal.</summary>
        public const int DefaultDisplayId = 0;

        /// <summary>
        /// Pure-logic predicate, testable sans Android : display id principal = pertinent.
        /// </summary>
        public static bool IsRelevantDisplay(int displayId) => displayId == DefaultDisplayId;

        /// <summary>
        /// Guards _token so that Start and Stop from different threads cannot register twice or
        /// unregister a token being set.
        /// </summary>
        private readonly object _lock = new();
        /// <summary>
        /// Non-null means registered. A hook that returns null leaves this null, so a later Start
        /// calls the hook again.
        /// </summary>
        private object? _token;

        /// <inheritdoc />
        public event Action? OnDisplayChanged;

        /// <summary>
        /// Read live, so the description changes if the Android host sets the hook after this
        /// object is built.
        /// </summary>
        public string Description => StartHook is null
            ? "No-op (Android hook non injecté)"
            : "DisplayManager.RegisterDisplayListener (Android)";

        /// <inheritdoc />
        public void Start()
        {
            lock (_lock)
            {
                // Start is idempotent while a token is held.
                if (_token is not null) return;
                if (StartHook is null)
                {
                    PlayerErrorHelper.WriteLogInfo("AndroidDisplayChangeNotifier.Start — hook null, no-op silencieux");
                    return;
                }
                try
                {
                    // The host calls RaiseOnDisplayChanged on every display change; the returned
                    // token is what Stop hands back to StopHook.
                    _token = StartHook(RaiseOnDisplayChanged);
                    PlayerErrorHelper.WriteLogInfo("AndroidDisplayChangeNotifier started (token=" + (_token is not null ? "ok" : "null") + ")");
                }
                catch (Exception ex)
                {
                    PlayerErrorHelper.SendError("AndroidDisplayChangeNotifier.Start failed", ex);
                }
            }
        }

        /// <inheritdoc />
        public void Stop()
        {
            lock (_lock)
            {
                // Stop before a successful Start, or a second Stop, does nothing.
                if (_token is null) return;
                try
                {
                    // A missing StopHook or a throwing one still clears the token, so a later
                    // Start registers again.
                    StopHook?.Invoke(_token);
                }
                catch (Exception ex)
                {
                    PlayerErrorHelper.SendError("AndroidDisplayChangeNotifier.Stop failed", ex);
                }
                _token = null;
            }
        }

        /// <summary>
        /// Subscriber exceptions are caught and reported so they never reach the Android listener
        /// callback.
        /// </summary>
        private void RaiseOnDisplayChanged()
        {
            try
            {
                PlayerErrorHelper.WriteLogInfo("[DisplayChange] Android DisplayManager.OnDisplayChanged détecté");
                OnDisplayChanged?.Invoke();
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("AndroidDisplayChangeNotifier.RaiseOnDisplayChanged failed", ex);
            }
        }
    }
}
