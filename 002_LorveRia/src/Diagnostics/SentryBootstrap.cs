using System;
using System.Net;
using System.Threading.Tasks;
using Sentry;

namespace LorveRia.Diagnostics
{
    /// <summary>
    /// Starts the Sentry SDK (a GlitchTip server speaks its protocol) when a DSN is configured,
    /// and registers it as the <see cref="ExceptionReportingHub"/> reporter. Without a DSN nothing
    /// is started and nothing is sent.
    /// </summary>
    public static class SentryBootstrap
    {
        private sealed class SentryReporter : IExceptionReporter
        {
            public void CaptureException(Exception exception, string comment)
            {
                SentrySdk.CaptureException(exception, scope => scope.SetExtra("comment", comment));
            }

            public void CaptureMessage(string comment)
            {
                SentrySdk.CaptureMessage(comment);
            }
        }

        public static void Init(string dsn, string environment, IWebProxy proxy)
        {
            if (string.IsNullOrWhiteSpace(dsn))
                return;
            SentrySdk.Init(options =>
            {
                options.Dsn = dsn;
                options.Release = AssemblyInfoHelper.GetAppVersion;
                if (!string.IsNullOrWhiteSpace(environment))
                    options.Environment = environment;
                if (proxy != null)
                    options.HttpProxy = proxy;
            });
            ExceptionReportingHub.Reporter = new SentryReporter();
        }

        /// <summary>
        /// "development" for a server on this machine, "staging" for a test or staging host,
        /// "production" otherwise.
        /// </summary>
        public static string ResolvePlayerEnvironment(string serverRoot)
        {
            if (!Uri.TryCreate(serverRoot ?? string.Empty, UriKind.Absolute, out Uri uri))
                return "production";
            string host = uri.Host.ToLowerInvariant();
            if (uri.IsLoopback || host == "localhost")
                return "development";
            if (host.Contains("test") || host.Contains("staging") || host.Contains("recette") || host.Contains("preprod"))
                return "staging";
            return "production";
        }

        public static void SetEnvironment(string environment)
        {
            if (SentrySdk.IsEnabled)
                SentrySdk.ConfigureScope(scope => scope.Environment = environment);
        }

        /// <summary>Sends a test message and waits for it to leave; null when the SDK is not started.</summary>
        public static async Task<string> SendTestEventAsync(string message, TimeSpan timeout)
        {
            if (!SentrySdk.IsEnabled)
                return null;
            SentryId id = SentrySdk.CaptureMessage(message);
            await SentrySdk.FlushAsync(timeout).ConfigureAwait(false);
            return id.ToString();
        }
    }
}
