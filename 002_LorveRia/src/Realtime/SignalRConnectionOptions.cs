using System;
using System.Collections.Generic;

namespace LorveRia.Realtime
{
    /// <summary>
    /// Configuration passed to <see cref="SignalRConnectionFactory"/> to build an
    /// <see cref="ISignalRConnection"/>: URL, headers and reconnect inputs.
    /// </summary>
    public sealed class SignalRConnectionOptions
    {
        public SignalRClientKind Kind { get; set; }

        /// <summary>Server root (e.g. <c>https://tickets.example</c>, <c>http://host:3000</c>).</summary>
        public string Url { get; set; }

        /// <summary>Optional query string appended to the connection URL.</summary>
        public string QueryString { get; set; }

        /// <summary>
        /// Hub name (default <c>TicketsLiveHub</c>).
        /// </summary>
        public string HubName { get; set; } = "TicketsLiveHub";

        /// <summary>
        /// Path of the hub endpoint, appended to <see cref="Url"/> with a single leading
        /// slash. Default <c>/signalr</c>.
        /// </summary>
        public string HubPath { get; set; } = "/signalr";

        /// <summary>
        /// Static headers added to the connection requests (e.g.
        /// <c>Authorization: Bearer ...</c>). Optional. Used unchanged when
        /// <see cref="HeadersFactory"/> is null.
        /// </summary>
        public IDictionary<string, string> Headers { get; set; }

        /// <summary>
        /// Dynamic headers factory. When non-null it takes PRIORITY over <see cref="Headers"/>
        /// and is invoked at EACH new connection ATTEMPT (initial connect + reconnects), so a
        /// refreshed token is used without recreating the connection. <c>null</c> keeps the
        /// static behaviour.
        ///
        /// <para>A factory that throws is treated as "no header for this attempt" (see
        /// <see cref="ResolveHeaders"/>); the exception is never propagated.</para>
        /// </summary>
        public Func<IDictionary<string, string>> HeadersFactory { get; set; }

        /// <summary>
        /// Resolves the per-attempt headers: <see cref="HeadersFactory"/> when set
        /// (swallowing any exception into a log + <c>null</c>), otherwise the
        /// static <see cref="Headers"/>. Shared by both SDK implementations.
        /// </summary>
        public IDictionary<string, string> ResolveHeaders()
        {
            var factory = HeadersFactory;
            // Without a factory the static dictionary is returned as is, and it may be null.
            if (factory == null) return Headers;
            try
            {
                // A factory that returns null gives the same result as one that throws: no headers
                // for that attempt.
                return factory();
            }
            catch (Exception ex)
            {
                Log?.Invoke("[SignalR] HeadersFactory a levé, tentative sans en-tête : " + ex);
                return null;
            }
        }

        /// <summary>Core-only: automatic reconnect back-off (e.g. 2 s, 5 s, 10 s).</summary>
        public TimeSpan[] CoreAutomaticReconnectDelays { get; set; }

        /// <summary>Base delay used by the manual restart loop after Closed/initial failure.</summary>
        public TimeSpan ReconnectDelay { get; set; } = TimeSpan.FromSeconds(3);

        /// <summary>
        /// Optional gate checked right before each connection attempt (initial connect
        /// and manual reconnects). Returning false skips the attempt without a
        /// <see cref="ConnectFailed"/> notification.
        /// </summary>
        public Func<bool> CanConnect { get; set; }

        /// <summary>
        /// Optional log sink.
        /// </summary>
        public Action<string> Log { get; set; }

        /// <summary>
        /// Invoked once per failed connection attempt (initial connect or manual reconnect).
        /// Use <see cref="NotifyConnectFailed"/> from inside <c>catch</c> blocks: it swallows
        /// any exception thrown by the subscriber (logged via <see cref="Log"/>).
        /// </summary>
        public Action<Exception> ConnectFailed { get; set; }

        /// <summary>
        /// Connect-attempt budget. On the Core connection it bounds each start attempt
        /// (via <c>CancellationTokenSource.CancelAfter</c>) and the <c>negotiate</c> request;
        /// when null, the Core connection uses 15 s.
        /// </summary>
        public TimeSpan? ConnectAttemptTimeout { get; set; }

        /// <summary>
        /// Invokes <see cref="ConnectFailed"/> inside a <c>catch</c> without letting a
        /// faulty subscriber crash the consumer's connection task.
        /// </summary>
        public void NotifyConnectFailed(Exception ex)
        {
            // Copied to a local so a concurrent reassignment cannot leave it null between the
            // check and the call.
            var sink = ConnectFailed;
            if (sink == null) return;
            // Exceptions from the subscriber are logged and never rethrown, so a bad handler
            // cannot abort the retry loop.
            try { sink(ex); }
            catch (Exception handlerError) { Log?.Invoke("[SignalR] ConnectFailed a levé : " + handlerError); }
        }
    }
}
