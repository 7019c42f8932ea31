using System;

namespace LorveRia.Realtime
{
    /// <summary>
    /// Builds an <see cref="ISignalRConnection"/> for the requested
    /// <see cref="SignalRClientKind"/>.
    /// </summary>
    public static class SignalRConnectionFactory
    {
        public static ISignalRConnection Create(SignalRConnectionOptions options)
        {
            if (options == null) throw new ArgumentNullException(nameof(options));

            // Any Kind other than Core, including undefined enum values, builds a Classic
            // connection.
            switch (options.Kind)
            {
                case SignalRClientKind.Core:
                    return new CoreSignalRConnection(options);
                case SignalRClientKind.Classic:
                default:
                    return new ClassicSignalRConnection(options);
            }
        }

        /// <summary>
        /// Convenience overload overriding <see cref="SignalRConnectionOptions.Kind"/>
        /// before constructing the connection.
        /// </summary>
        public static ISignalRConnection Create(SignalRClientKind kind, SignalRConnectionOptions options)
        {
            if (options == null) throw new ArgumentNullException(nameof(options));
            // This mutates the caller's options object. The chosen Kind stays on it after the
            // call.
            options.Kind = kind;
            return Create(options);
        }
    }
}
