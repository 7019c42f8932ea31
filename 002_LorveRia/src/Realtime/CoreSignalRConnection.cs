using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;

namespace LorveRia.Realtime
{
    /// <summary>
    /// Implémentation de <see cref="ISignalRConnection"/> basée sur le SDK « core »
    /// (Microsoft.AspNetCore.SignalR.Client). La sélection du kind avant une connexion
    /// réelle est portée par <see cref="SignalRKindResolver"/>.
    /// </summary>
    public sealed class CoreSignalRConnection : ISignalRConnection
    {
        /// <summary>
        /// Borne par défaut de chaque tentative de démarrage. Elle est portée par
        /// `TryConnectAsync` via un `CancellationTokenSource.CancelAfter` (composé avec
        /// le token de l'appelant) et, pour la seule requête `negotiate`, par
        /// <see cref="NegotiateTimeoutHandler"/>.
        /// </summary>
        private static readonly TimeSpan DefaultConnectAttemptTimeout = TimeSpan.FromSeconds(15);

        /// <summary>
        /// Built from the options once; the same instance is read by the header callbacks for every
        /// later attempt, so later changes to HeadersFactory or Log on that object are seen on the
        /// next attempt.
        /// </summary>
        private readonly SignalRConnectionOptions _options;
        /// <summary>
        /// Guards _userStopped, _disposed and _published. Subscriptions and the connection calls
        /// themselves are not taken under it.
        /// </summary>
        private readonly object _gate = new object();
        private readonly List<IDisposable> _subscriptions = new List<IDisposable>();

        private HubConnection _connection;
        /// <summary>
        /// Last state sent through StateChanged. It starts as the enum default, and Publish skips
        /// any repeat of the stored value.
        /// </summary>
        private SignalRConnectionState _published;
        private bool _userStopped;
        private bool _disposed;
        // Borne fixée à la construction à partir de l'option résolue (défaut 15 s).
        private readonly TimeSpan _connectAttemptTimeout;

        public CoreSignalRConnection(SignalRConnectionOptions options)
        {
            _options = options ?? throw new ArgumentNullException(nameof(options));
            // A null option falls back to 15 s. The same value bounds both the whole start attempt
            // and the negotiate request, so negotiate alone can use up the whole budget.
            _connectAttemptTimeout = _options.ConnectAttemptTimeout ?? DefaultConnectAttemptTimeout;

            // The URL is fixed here. Changing Url, HubPath or QueryString after construction has
            // no effect on this connection.
            var url = BuildUrl(_options);

            var builder = new HubConnectionBuilder()
                .WithUrl(url, httpOptions =>
                {
                    // En-têtes dynamiques (HeadersFactory) : re-résolus à CHAQUE
                    // tentative de connexion/reconnexion via WebSocketConfiguration,
                    // donc le WebSocket porte le jeton à jour après un rafraîchissement.
                    // Option statique (Headers) : comportement historique.
                    bool stampPerAttempt = _options.HeadersFactory != null;
                    // Static headers are copied once into the HTTP options and are never re-read.
                    // A token refreshed in Headers only takes effect on a new connection.
                    if (!stampPerAttempt && _options.Headers != null)
                    {
                        foreach (var header in _options.Headers)
                            httpOptions.Headers[header.Key] = header.Value;
                    }
                    if (stampPerAttempt)
                    {
                        // WebSocket upgrade requests do not go through HttpMessageHandlerFactory,
                        // so dynamic headers must also be stamped here for that transport.
                        httpOptions.WebSocketConfiguration = ws =>
                        {
                            var perAttempt = _options.ResolveHeaders();
                            // A null result means the factory threw or returned nothing. The
                            // attempt then goes out without these headers instead of failing.
                            if (perAttempt == null) return;
                            foreach (var header in perAttempt)
                                ws.SetRequestHeader(header.Key, header.Value);
                        };
                    }
                    // Borne la requête `negotiate` du handshake SignalR via un
                    // CancellationTokenSource local, sans toucher au reste du transport.
                    // Avec des en-têtes dynamiques, le HeaderStampHandler les ré-impose
                    // aussi sur chaque requête HTTP sortante.
                    httpOptions.HttpMessageHandlerFactory = inner =>
                    {
                        var bounded = new NegotiateTimeoutHandler(inner, _connectAttemptTimeout, _options.Log);
                        // Order matters: HeaderStampHandler wraps the timeout handler, so the
                        // stamped headers are already on the request when the negotiate bound
                        // starts.
                        if (!stampPerAttempt) return bounded;
                        return new HeaderStampHandler(bounded, _options.ResolveHeaders);
                    };
                });

            // Escalade de délais fournie par l'appelant si présente, sinon celle par défaut du SDK.
            builder = _options.CoreAutomaticReconnectDelays != null
                && _options.CoreAutomaticReconnectDelays.Length > 0
                ? builder.WithAutomaticReconnect(_options.CoreAutomaticReconnectDelays)
                : builder.WithAutomaticReconnect();

            // Handlers are attached right after Build, so no state change from the first
            // StartAsync is missed.
            _connection = builder.Build();
            _connection.Closed += OnClosed;
            _connection.Reconnecting += OnReconnecting;
            _connection.Reconnected += OnReconnected;
        }

        public SignalRConnectionState State
        {
            get
            {
                // After Dispose the field is null, so the state reads as Disconnected.
                if (_connection == null) return SignalRConnectionState.Disconnected;
                switch (_connection.State)
                {
                    case HubConnectionState.Connected: return SignalRConnectionState.Connected;
                    case HubConnectionState.Connecting: return SignalRConnectionState.Connecting;
                    case HubConnectionState.Reconnecting: return SignalRConnectionState.Reconnecting;
                    // Any SDK state not listed here, including Disconnected, maps to Disconnected.
                    default: return SignalRConnectionState.Disconnected;
                }
            }
        }

        public bool IsConnected => State == SignalRConnectionState.Connected;

        // Paramètres du handler : ancien état, nouvel état.
        public event Action<SignalRConnectionState, SignalRConnectionState> StateChanged;

        public void On<T1, T2>(string methodName, Func<T1, T2, Task> handler)
            => Track(_connection.On(methodName, handler));

        public void On<T1, T2>(string methodName, Action<T1, T2> handler)
            => Track(_connection.On(methodName, handler));

        public void On<T1>(string methodName, Func<T1, Task> handler)
            => Track(_connection.On(methodName, handler));

        public void On<T1>(string methodName, Action<T1> handler)
            => Track(_connection.On(methodName, handler));

        public void On(string methodName, Func<Task> handler)
            => Track(_connection.On(methodName, handler));

        /// <summary>
        /// Subscriptions are kept only so Dispose can release them. Calling On after Dispose would
        /// dereference the nulled connection.
        /// </summary>
        private void Track(IDisposable subscription)
        {
            if (subscription != null) _subscriptions.Add(subscription);
        }

        public async Task StartAsync(CancellationToken cancellationToken = default)
        {
            // A new StartAsync cancels an earlier StopAsync, so the retry loop and the restart
            // from OnClosed are allowed again.
            lock (_gate) _userStopped = false;

            // Already connecting/connected/reconnecting: nothing to do.
            if (_connection == null || _connection.State != HubConnectionState.Disconnected)
                return;

            bool connected = await TryConnectAsync(cancellationToken).ConfigureAwait(false);
            // The loop retries without limit until it connects, the caller's token is cancelled,
            // or StopAsync/Dispose sets _userStopped. Each failure waits ReconnectDelay, for
            // example every 3 s by default.
            while (!connected && !cancellationToken.IsCancellationRequested && !_userStopped)
            {
                // When the token is cancelled during this delay, Task.Delay throws
                // OperationCanceledException to the caller instead of returning normally.
                await Task.Delay(_options.ReconnectDelay, cancellationToken).ConfigureAwait(false);
                connected = await TryConnectAsync(cancellationToken).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Tries to open the connection, honouring the caller's <see cref="SignalRConnectionOptions.CanConnect"/>
        /// policy. Returns true only on an actual established connection; failures return false and are
        /// forwarded to <see cref="SignalRConnectionOptions.NotifyConnectFailed"/>.
        /// </summary>
        /// <remarks>
        /// Each attempt is bounded by <see cref="SignalRConnectionOptions.ConnectAttemptTimeout"/>
        /// (15 s by default).
        /// </remarks>
        private async Task<bool> TryConnectAsync(CancellationToken cancellationToken)
        {
            try
            {
                if (_connection == null) return false;
                // A refused gate returns false without publishing a state and without
                // NotifyConnectFailed. StartAsync still keeps looping and asks the gate again
                // after each delay.
                if (_options.CanConnect != null && !_options.CanConnect())
                {
                    Log("StartAsync skipped — CanConnect() == false");
                    return false;
                }

                // When the SDK is already in Connecting or Reconnecting, no new start is issued.
                // The result then depends only on whether the state is Connected at this point.
                if (_connection.State == HubConnectionState.Disconnected)
                {
                    // Annonce l'état intermédiaire AVANT `StartAsync` pour que l'UI puisse
                    // afficher la phase de connexion sans attendre la fin du handshake.
                    Publish(SignalRConnectionState.Connecting);
                    // CancellationTokenSource lié au token de l'appelant + CancelAfter :
                    // borne la tentative entière.
                    using (var attemptCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
                    {
                        // The linked source cancels on whichever comes first, the caller's token
                        // or the attempt timeout. Either way StartAsync throws, and the catch
                        // below turns that into a false result.
                        attemptCts.CancelAfter(_connectAttemptTimeout);
                        await _connection.StartAsync(attemptCts.Token).ConfigureAwait(false);
                    }
                }

                bool connected = _connection.State == HubConnectionState.Connected;
                if (connected) Publish(SignalRConnectionState.Connected);
                return connected;
            }
            catch (Exception ex)
            {
                Log("TryConnectAsync error: " + ex.Message);
                // Every failure, including a timeout or caller cancellation, reaches
                // ConnectFailed. A subscriber that throws cannot break the loop.
                _options.NotifyConnectFailed(ex);
                // Publishing Disconnected after the Connecting published above lets the UI see
                // each failed attempt as a Connecting → Disconnected pair.
                Publish(SignalRConnectionState.Disconnected);
                return false;
            }
        }

        public async Task StopAsync(CancellationToken cancellationToken = default)
        {
            // The flag is set before stopping so that the Closed event raised by the stop finds it
            // already true.
            lock (_gate) _userStopped = true;
            try
            {
                if (_connection != null)
                {
                    // StopAsync returns once the transport is closed. The Closed
                    // handler then sees _userStopped=true and skips its restart.
                    await _connection.StopAsync(cancellationToken).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                // Stop errors are only logged. The flag stays set, so no restart follows.
                Log("StopAsync error: " + ex.Message);
            }
        }

        public async Task SendAsync(string methodName, params object[] args)
        {
            // After Dispose the connection is null and sends are dropped without error. Before a
            // connection is established, the SDK call itself can throw.
            if (_connection == null) return;
            await _connection.SendCoreAsync(methodName, args ?? Array.Empty<object>(), default).ConfigureAwait(false);
        }

        // ------------------------------------------------------------------
        // Internals
        // ------------------------------------------------------------------

        private Task OnReconnecting(Exception error)
        {
            // Raised by the SDK automatic reconnect. The manual loop is not involved until Closed
            // fires.
            Publish(SignalRConnectionState.Reconnecting);
            return Task.CompletedTask;
        }

        private Task OnReconnected(string connectionId)
        {
            Publish(SignalRConnectionState.Connected);
            return Task.CompletedTask;
        }

        private async Task OnClosed(Exception error)
        {
            // Published before the stop check, so a user stop also reports Disconnected.
            Publish(SignalRConnectionState.Disconnected);

            bool userStopped;
            // The automatic reconnect gives up by raising Closed. This manual restart then takes
            // over and keeps trying, unless a stop or dispose happened.
            lock (_gate) userStopped = _userStopped || _disposed;
            if (userStopped) return;

            try
            {
                // No token here, so the wait cannot be cut short. A StopAsync issued meanwhile is
                // seen right after the wait, and no restart follows.
                await Task.Delay(_options.ReconnectDelay).ConfigureAwait(false);
                lock (_gate) userStopped = _userStopped || _disposed;
                if (userStopped) return;
                await StartAsync().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Log("Restart after Closed error: " + ex.Message);
            }
        }

        private static string BuildUrl(SignalRConnectionOptions o)
        {
            string root = (o.Url ?? string.Empty).TrimEnd('/');
            string path = o.HubPath ?? string.Empty;
            if (path.Length > 0 && !path.StartsWith("/"))
                path = "/" + path;
            string url = root + path;
            if (!string.IsNullOrWhiteSpace(o.QueryString))
                url += (url.Contains("?") ? "&" : "?") + o.QueryString.TrimStart('?', '&');
            return url;
        }

        private void Publish(SignalRConnectionState newState)
        {
            SignalRConnectionState oldState;
            // The check and the update happen in one lock, so two threads publishing the same new
            // state raise the event only once.
            lock (_gate)
            {
                // Dedupe only repeated values; each distinct transition is published.
                if (_published == newState) return;
                oldState = _published;
                _published = newState;
            }
            try
            {
                // Raised outside the lock, so a handler that calls back into this object cannot
                // deadlock on _gate.
                StateChanged?.Invoke(oldState, newState);
            }
            catch (Exception ex)
            {
                Log("StateChanged subscriber threw: " + ex.Message);
            }
        }

        private void Log(string message)
        {
            _options.Log?.Invoke("[CoreSignalR] " + message);
        }

        public void Dispose()
        {
            HubConnection toStop;
            lock (_gate)
            {
                // A second Dispose call does nothing.
                if (_disposed) return;
                _disposed = true;
                _userStopped = true;
                toStop = _connection;
                _connection = null;
            }

            // Releasing the handler registrations before the connection is torn down keeps late
            // messages from reaching handlers.
            foreach (var sub in _subscriptions)
            {
                try { if (sub != null) sub.Dispose(); }
                catch { }
            }
            _subscriptions.Clear();

            // Do NOT await StopAsync here. We detach the handlers and dispose the
            // connection in the background. The _disposed flag prevents OnClosed from restarting.
            if (toStop != null)
            {
                // Handlers are detached before DisposeAsync, so closing the native connection
                // publishes no Disconnected and never reaches OnClosed.
                toStop.Closed -= OnClosed;
                toStop.Reconnecting -= OnReconnecting;
                toStop.Reconnected -= OnReconnected;
                // Fire-and-forget. Dispose returns before the native connection has actually
                // closed.
                _ = DisposeNativeAsync(toStop);
            }
        }

        private static async Task DisposeNativeAsync(HubConnection connection)
        {
            // Errors during background disposal are dropped, because nothing is awaiting this
            // task.
            try { await connection.DisposeAsync().ConfigureAwait(false); }
            catch { }
        }

        /// <summary>
        /// Ré-applique les en-têtes dynamiques sur chaque requête HTTP sortante (dont
        /// `negotiate`), en remplaçant toute valeur existante. Posé en avant du
        /// `NegotiateTimeoutHandler` pour conserver la borne sur ce même appel.
        /// </summary>
        public sealed class HeaderStampHandler : DelegatingHandler
        {
            private readonly Func<IDictionary<string, string>> _headers;
            public HeaderStampHandler(HttpMessageHandler inner, Func<IDictionary<string, string>> headers) : base(inner)
            {
                _headers = headers ?? throw new ArgumentNullException(nameof(headers));
            }
            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                // Called on every outgoing HTTP request, so a token refreshed between requests is
                // picked up without rebuilding anything.
                var current = _headers();
                if (current != null)
                {
                    foreach (var h in current)
                    {
                        // Remove before add replaces any value already set.
                        // TryAddWithoutValidation alone would append a second value to the same
                        // header.
                        request.Headers.Remove(h.Key);
                        request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                }
                return base.SendAsync(request, cancellationToken);
            }
        }

        /// <summary>
        /// Handler interne : borne la requête `negotiate` du handshake SignalR via un
        /// `CancellationTokenSource` local. Sur timeout, lève une `TimeoutException`
        /// claire ; les annulations venues de l'appelant sont propagées telles quelles.
        /// Les autres requêtes passent sans borne.
        /// </summary>
        private sealed class NegotiateTimeoutHandler : DelegatingHandler
        {
            private readonly TimeSpan _timeout;
            private readonly Action<string> _log;

            public NegotiateTimeoutHandler(HttpMessageHandler inner, TimeSpan timeout, Action<string> log) : base(inner)
            {
                _timeout = timeout;
                _log = log;
            }

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                // Matched on the path suffix only. Other transport requests, such as long polling,
                // are passed through unbounded.
                bool isNegotiate = request.RequestUri != null
                    && request.RequestUri.AbsolutePath.EndsWith("/negotiate", StringComparison.OrdinalIgnoreCase);
                if (!isNegotiate)
                {
                    return await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
                }

                using (var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
                {
                    cts.CancelAfter(_timeout);
                    try
                    {
                        return await base.SendAsync(request, cts.Token).ConfigureAwait(false);
                    }
                    catch (OperationCanceledException) when (!cancellationToken.IsCancellationRequested)
                    {
                        // Timeout de NOTRE CTS (les annulations amont restent propagées telles quelles).
                        _log?.Invoke($"[CoreSignalR] negotiate timeout ({_timeout.TotalSeconds:0}s) — attempt abandoned (A-AVA-100)");
                        throw new TimeoutException($"SignalR negotiate exceeded {_timeout.TotalSeconds:0}s (A-AVA-100 bounded).");
                    }
                }
            }
        }
    }
}
