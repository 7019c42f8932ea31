/*
 * Wraps one classic SignalR HubConnection and its single hub proxy behind ISignalRConnection,
 * adding header refresh, retrying connects and logging. The constructor builds the connection and
 * proxy once, and each On registration keeps its handle so Dispose can release it. StartAsync
 * retries TryConnectAsync every ReconnectDelay until it connects, is cancelled or is stopped. When
 * the native connection drops without a stop, OnNativeStateChanged starts ReconnectLoopAsync in
 * the background. _userStopped, _disposed and _reconnectCts are changed under _gate, so StopAsync
 * and Dispose can cancel a pending loop and keep a new one from being scheduled.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR.Client;

namespace LorveRia.Realtime
{
    /// <summary>
    /// SignalR connection for <b>classic ASP.NET SignalR</b> hubs (the
    /// <c>Microsoft.AspNet.SignalR.Client</c> stack).
    ///
    /// Implements <see cref="ISignalRConnection"/> with this reconnect behaviour:
    /// <list type="bullet">
    /// <item>(re)connection through <see cref="SignalRConnectionOptions.CanConnect"/>,</item>
    /// <item>authentication headers re-applied when the transport starts reconnecting
    /// and before each manual start,</item>
    /// <item>a manual reconnect loop after a disconnection, cancelled by
    /// <c>StopAsync</c> / <c>Dispose</c>,</item>
    /// <item>handler exceptions are observed and logged, never swallowed.</item>
    /// </list>
    /// </summary>
    public sealed class ClassicSignalRConnection : ISignalRConnection, IDisposable
    {
        /// <summary>
        /// The constructor rejects null, so this is never null afterwards; it supplies the delay,
        /// gate, headers and log for every path.
        /// </summary>
        private readonly SignalRConnectionOptions _options;
        /// <summary>
        /// Only Dispose sets this to null; State, TryConnectAsync and ApplyHeaders check for null
        /// and then report Disconnected or do nothing.
        /// </summary>
        private HubConnection _connection;
        private IHubProxy _proxy;
        /// <summary>
        /// Cancels the background reconnect loop started after a drop; it is replaced or cleared
        /// only while holding _gate, and is null when no loop is pending.
        /// </summary>
        private CancellationTokenSource _reconnectCts;
        /// <summary>
        /// True after StopAsync or Dispose and cleared again by StartAsync; a Disconnected event
        /// while it is true schedules no reconnect.
        /// </summary>
        private bool _userStopped;
        private bool _disposed;
        private readonly object _gate = new object();
        private readonly List<IDisposable> _subscriptions = new List<IDisposable>();

        public ClassicSignalRConnection(SignalRConnectionOptions options)
        {
            _options = options ?? throw new ArgumentNullException("options");

            if (string.IsNullOrWhiteSpace(_options.QueryString))
            {
                _connection = new HubConnection(_options.Url);
            }
            else
            {
                _connection = new HubConnection(_options.Url, _options.QueryString);
            }

            // Headers go out with the first handshake; later starts and reconnects reapply them
            // only when HeadersFactory is set.
            ApplyHeaders();

            _connection.StateChanged += OnNativeStateChanged;

            // A blank HubName falls back to "TicketsLiveHub"; classic SignalR needs hub proxies
            // created before Start, so the proxy is made here once.
            _proxy = _connection.CreateHubProxy(string.IsNullOrWhiteSpace(_options.HubName)
                ? "TicketsLiveHub"
                : _options.HubName);
        }

        public SignalRConnectionState State
        {
            // After Dispose the connection is null and the state reads Disconnected.
            get { return _connection != null ? Map(_connection.State) : SignalRConnectionState.Disconnected; }
        }

        public bool IsConnected
        {
            get { return State == SignalRConnectionState.Connected; }
        }

        public event Action<SignalRConnectionState, SignalRConnectionState> StateChanged;

        /// <summary>
        /// Registers a typed server handler. The subscription is kept and disposed with
        /// the connection.
        /// </summary>
        public void On<T1, T2>(string methodName, Func<T1, T2, Task> handler)
        {
            // The handler's task goes to Observe, so a faulted async handler is logged instead of
            // going unobserved.
            Track(_proxy.On<T1, T2>(methodName, (a1, a2) => Observe(handler(a1, a2))));
        }

        public void On<T1, T2>(string methodName, Action<T1, T2> handler)
        {
            // Synchronous handlers are registered as given and do not pass through Observe.
            Track(_proxy.On<T1, T2>(methodName, handler));
        }

        public void On<T1>(string methodName, Func<T1, Task> handler)
        {
            Track(_proxy.On<T1>(methodName, a1 => Observe(handler(a1))));
        }

        public void On<T1>(string methodName, Action<T1> handler)
        {
            Track(_proxy.On<T1>(methodName, handler));
        }

        public void On(string methodName, Func<Task> handler)
        {
            Track(_proxy.On(methodName, () => Observe(handler())));
        }

        private void Track(IDisposable subscription)
        {
            if (subscription != null)
            {
                _subscriptions.Add(subscription);
            }
        }

        public async Task StartAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            lock (_gate)
            {
                // Clears a previous StopAsync, so a stopped connection can start again and drops
                // resume scheduling reconnects.
                _userStopped = false;
            }

            // Connecting, Connected or Reconnecting counts as already started; the call returns
            // without waiting for Connected.
            if (_connection != null && _connection.State != ConnectionState.Disconnected)
            {
                return;
            }

            bool ok = await TryConnectAsync().ConfigureAwait(false);
            // Example: with a 5 s delay and CanConnect false for the first 12 s, attempts run at
            // about 0, 5, 10 and 15 s, and the last one connects. A token cancelled during the
            // delay throws OperationCanceledException to the caller.
            while (!ok && !cancellationToken.IsCancellationRequested && !_userStopped)
            {
                await Task.Delay(_options.ReconnectDelay, cancellationToken).ConfigureAwait(false);
                ok = await TryConnectAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Success means the native state is Connected after the attempt; every failure returns
        /// false so the caller can retry.
        /// </summary>
        private async Task<bool> TryConnectAsync()
        {
            try
            {
                if (_connection == null)
                {
                    return false;
                }

                // A false gate counts as a failed attempt and is retried after the next delay;
                // NotifyConnectFailed is not called for it.
                if (_options.CanConnect != null && !_options.CanConnect())
                {
                    Log("StartAsync skipped — CanConnect() == false");
                    return false;
                }

                // Start is skipped when the state is not Disconnected; the result then only
                // reflects whether it is already Connected.
                if (_connection.State == ConnectionState.Disconnected)
                {
                    // Headers may have been (re)resolved since construction.
                    if (_options.HeadersFactory != null)
                    {
                        ApplyHeaders();
                    }

                    await _connection.Start().ConfigureAwait(false);
                }

                return _connection.State == ConnectionState.Connected;
            }
            catch (Exception ex)
            {
                // The exception is logged and passed to NotifyConnectFailed, then becomes false so
                // the retry loop carries on.
                Log("TryConnectAsync error: " + ex.Message);
                _options.NotifyConnectFailed(ex);
                return false;
            }
        }

        public Task StopAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            lock (_gate)
            {
                // The flag is set and the loop cancelled before Stop, so the Disconnected event
                // that Stop raises finds _userStopped true and schedules no reconnect.
                _userStopped = true;
                CancelReconnectLoop();
            }

            try
            {
                if (_connection != null)
                {
                    _connection.Stop();
                }
            }
            catch (Exception ex)
            {
                Log("StopAsync error: " + ex.Message);
            }

            // Stop runs synchronously, so the returned task is already complete and the token is
            // not used.
            return Task.CompletedTask;
        }

        public async Task SendAsync(string methodName, params object[] args)
        {
            // After Dispose the proxy is null and the call returns without sending.
            if (_proxy == null) return;
            await _proxy.Invoke(methodName, args).ConfigureAwait(false);
        }

        // ---- internals -------------------------------------------------

        private void OnNativeStateChanged(StateChange change)
        {
            SignalRConnectionState oldState = Map(change.OldState);
            SignalRConnectionState newState = Map(change.NewState);

            // The library reconnects on its own: refresh the headers here so the
            // automatic reconnect does not go out with the credentials of the first handshake.
            if (change.NewState == ConnectionState.Reconnecting && _options.HeadersFactory != null)
            {
                ApplyHeaders();
            }

            try
            {
                // Subscriber exceptions are logged so they cannot keep the reconnect step below
                // from running.
                var handler = StateChanged;
                if (handler != null) handler(oldState, newState);
            }
            catch (Exception ex)
            {
                Log("StateChanged subscriber threw: " + ex.Message);
            }

            if (change.NewState == ConnectionState.Disconnected)
            {
                bool stopped;
                lock (_gate)
                {
                    stopped = _userStopped || _disposed;
                    // Any older loop is cancelled before the new token source is made, so a new
                    // drop replaces a pending loop instead of adding a second one.
                    if (!stopped)
                    {
                        CancelReconnectLoop();
                        _reconnectCts = new CancellationTokenSource();
                    }
                }

                if (!stopped)
                {
                    // Fire-and-forget : StateChanged cannot await.
                    ReconnectLoopAsync(_reconnectCts.Token);
                }
            }
        }

        /// <summary>
        /// Waits one ReconnectDelay and then hands over to StartAsync, which keeps retrying with
        /// the same token until StopAsync or Dispose cancels it.
        /// </summary>
        private async Task ReconnectLoopAsync(CancellationToken token)
        {
            try
            {
                await Task.Delay(_options.ReconnectDelay, token).ConfigureAwait(false);
                await StartAsync(token).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                Log("Reconnect loop cancelled");
            }
            catch (Exception ex)
            {
                Log("Reconnect loop error: " + ex.Message);
            }
        }

        /// <summary>
        /// Always called while holding _gate; errors from cancelling or disposing are ignored, and
        /// the finally block still clears the field.
        /// </summary>
        private void CancelReconnectLoop()
        {
            try
            {
                if (_reconnectCts != null)
                {
                    _reconnectCts.Cancel();
                    _reconnectCts.Dispose();
                }
            }
            catch { }
            finally
            {
                _reconnectCts = null;
            }
        }

        private void ApplyHeaders()
        {
            // Each resolved pair overwrites the header of the same name, and headers missing from
            // the new set stay as they were; a null dictionary changes nothing.
            IDictionary<string, string> headers = _options.ResolveHeaders();
            if (headers == null || _connection == null) return;

            foreach (var kvp in headers)
            {
                _connection.Headers[kvp.Key] = kvp.Value;
            }
        }

        private static SignalRConnectionState Map(ConnectionState state)
        {
            switch (state)
            {
                case ConnectionState.Connecting: return SignalRConnectionState.Connecting;
                case ConnectionState.Connected: return SignalRConnectionState.Connected;
                case ConnectionState.Reconnecting: return SignalRConnectionState.Reconnecting;
                // Any other native value, including Disconnected, maps to Disconnected.
                default: return SignalRConnectionState.Disconnected;
            }
        }

        private void Observe(Task task)
        {
            if (task == null) return;

            // Together these options let the continuation run only for faulted tasks; reading
            // t.Exception marks the fault as observed, and only the innermost message is logged.
            task.ContinueWith(
                t =>
                {
                    if (t.Exception != null)
                    {
                        Log("Handler exception: " + t.Exception.GetBaseException().Message);
                    }
                },
                TaskContinuationOptions.NotOnRanToCompletion | TaskContinuationOptions.NotOnCanceled | TaskContinuationOptions.ExecuteSynchronously);
        }

        private void Log(string message)
        {
            if (_options.Log != null)
            {
                // Messages are dropped when no Log callback is set.
                _options.Log("[ClassicSignalR] " + message);
            }
        }

        public void Dispose()
        {
            lock (_gate)
            {
                // Repeated calls return here; _userStopped is set as well, so a late Disconnected
                // event finds the connection stopped.
                if (_disposed) return;
                _disposed = true;
                _userStopped = true;
                CancelReconnectLoop();
            }

            foreach (var subscription in _subscriptions)
            {
                try
                {
                    if (subscription != null)
                    {
                        subscription.Dispose();
                    }
                }
                catch { }
            }
            _subscriptions.Clear();

            if (_connection != null)
            {
                try
                {
                    // The handler is detached before Stop, so stopping starts no reconnect;
                    // teardown errors are ignored.
                    _connection.StateChanged -= OnNativeStateChanged;
                    _connection.Stop();
                    _connection.Dispose();
                }
                catch { }
                // With the connection null, State reads Disconnected and TryConnectAsync fails;
                // the null proxy makes SendAsync return without sending.
                _connection = null;
            }

            _proxy = null;
        }
    }
}
