/*
 * Applies resolved proxy settings to the embedded browser through one externally supplied hook and
 * records the result for later readers. Start calls PlatformConfigurator under _verrou and chains
 * a continuation onto the returned task. The continuation times the call, stores LastOutcome, logs
 * it and reports an error when Custom mode did not end Applied. It keeps the wrapped task in
 * _enCours. WaitAppliedAsync awaits that task with a timeout, and VerifierOrdonnancement flags a
 * browser environment created before Start ran or before the configuration finished. Without a
 * hook, Start only records NotApplicable.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using SyleTia.Classes.Helper;

namespace SyleTia.Classes.Platform.Web
{
    public static class EmbeddedBrowserProxy
    {
        /// <summary>
        /// When null, Start records NotApplicable and VerifierOrdonnancement does nothing.
        /// </summary>
        public static Func<ResolvedProxySettings, Task<EmbeddedBrowserProxyOutcome>>? PlatformConfigurator { get; set; }

        /// <summary>
        /// Written by the continuation in Start on a thread-pool thread, so it can change while
        /// other threads read it; it stays NotApplicable until a configuration task ends.
        /// </summary>
        public static EmbeddedBrowserProxyOutcome LastOutcome { get; private set; } = EmbeddedBrowserProxyOutcome.NotApplicable;

        private static readonly object _verrou = new object();

        /// <summary>
        /// Holds the task from the latest Start, already wrapped by the logging continuation, or
        /// null before any Start. A later Start replaces it; a waiter that copied the earlier task
        /// keeps waiting on that one.
        /// </summary>
        private static Task<EmbeddedBrowserProxyOutcome>? _enCours;

        public static void Start(ResolvedProxySettings? resolved)
        {
            Stopwatch chrono;

            // Null settings leave both LastOutcome and _enCours untouched.
            if (resolved == null)
            {
                return;
            }

            if (PlatformConfigurator == null)
            {
                LastOutcome = EmbeddedBrowserProxyOutcome.NotApplicable;
                return;
            }

            lock (_verrou)
            {
                chrono = Stopwatch.StartNew();

                try
                {
                    // A hook that returns null is treated as Failed, so the continuation below
                    // always has a task to chain onto.
                    _enCours = PlatformConfigurator(resolved) ?? Task.FromResult(EmbeddedBrowserProxyOutcome.Failed);
                }
                catch (Exception ex)
                {
                    PlayerErrorHelper.SendError("EmbeddedBrowserProxy.Start", ex);
                    _enCours = Task.FromResult(EmbeddedBrowserProxyOutcome.Failed);
                }

                // The continuation returns Failed for a faulted or canceled task, so the stored
                // task never faults because the hook failed. TaskScheduler.Default runs it on the
                // thread pool rather than on any captured context.
                _enCours = _enCours.ContinueWith(t =>
                {
                    chrono.Stop();

                    EmbeddedBrowserProxyOutcome issue = t.Status == TaskStatus.RanToCompletion ? t.Result : EmbeddedBrowserProxyOutcome.Failed;

                    LastOutcome = issue;

                    PlayerErrorHelper.WriteLogInfo($"[PROXY-NAV] mode={resolved.Mode} issue={issue} delai={chrono.ElapsedMilliseconds}ms");

                    // Example: Mode Custom with issue NotApplicable or Failed sends an error,
                    // because the browser will then connect without the proxy.
                    if (resolved.Mode == ProxyMode.Custom && issue != EmbeddedBrowserProxyOutcome.Applied)
                    {
                        PlayerErrorHelper.SendError(
                            "EmbeddedBrowserProxy",
                            new Exception(
                                $"mode Custom demande mais NON applique au navigateur (issue={issue}) : " +
                                "le navigateur va sortir en DIRECT"));
                    }

                    return issue;
                }, TaskScheduler.Default);
            }
        }

        public static async Task<EmbeddedBrowserProxyOutcome> WaitAppliedAsync(int timeoutMs = 5000)
        {
            Task<EmbeddedBrowserProxyOutcome>? tache;

            // The task is copied under the lock so that a concurrent Start cannot swap it between
            // the null check and the await.
            lock (_verrou)
            {
                tache = _enCours;
            }

            if (tache == null)
            {
                // With no Start yet, this returns NotApplicable by default, or whatever an earlier
                // Start without a hook stored.
                return LastOutcome;
            }

            try
            {
                // Example: with the default 5000 ms, a hook still running after 5 s yields Failed
                // here. The task keeps running, so it can still set LastOutcome later.
                if (await Task.WhenAny(tache, Task.Delay(timeoutMs)).ConfigureAwait(false) != tache)
                {
                    PlayerErrorHelper.SendError(
                        "EmbeddedBrowserProxy.WaitAppliedAsync",
                        new Exception($"le configurateur n'a pas repondu en {timeoutMs} ms"));

                    return EmbeddedBrowserProxyOutcome.Failed;
                }

                return await tache.ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("EmbeddedBrowserProxy.WaitAppliedAsync", ex);
                return EmbeddedBrowserProxyOutcome.Failed;
            }
        }

        public static void VerifierOrdonnancement(string contexte)
        {
            Task<EmbeddedBrowserProxyOutcome>? tache;

            if (PlatformConfigurator == null)
            {
                return;
            }

            lock (_verrou)
            {
                tache = _enCours;
            }

            // Null means that Start never reached the lock, which is reported as an error; a task
            // still running only gets a log warning.
            if (tache == null)
            {
                PlayerErrorHelper.SendError(
                    "EmbeddedBrowserProxy.VerifierOrdonnancement",
                    new Exception($"WebView cree ({contexte}) alors que le proxy navigateur n'a JAMAIS ete demande — ordre de boot inverse ?"));
            }
            else if (!tache.IsCompleted)
            {
                PlayerErrorHelper.WriteLogInfo($"[PROXY-NAV] ATTENTION : WebView cree ({contexte}) avant la fin de la configuration du proxy");
            }
        }

        /// <summary>
        /// Clears the stored task under the lock; the outcome and the hook are reset afterwards,
        /// without the lock.
        /// </summary>
        internal static void ResetForTests()
        {
            lock (_verrou)
            {
                _enCours = null;
            }

            LastOutcome = EmbeddedBrowserProxyOutcome.NotApplicable;
            PlatformConfigurator = null;
        }
    }
}
