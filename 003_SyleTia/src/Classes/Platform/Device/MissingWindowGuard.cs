using System;
using System.Threading;
using SyleTia.Classes.Helper;

namespace SyleTia.Classes.Platform.Device
{
    /// <summary>
    /// Décision de la surveillance, et tout son contexte pour le journal.
    /// </summary>
    public readonly struct MissingWindowDecision
    {
        public MissingWindowDecision(MissingWindowAction action, bool isEpisodeStart, int attempt, TimeSpan duration)
        {
            Action = action;
            IsEpisodeStart = isEpisodeStart;
            Attempt = attempt;
            Duration = duration;
        }

        public MissingWindowAction Action { get; }

        /// <summary>Premier constat d'un épisode : le journal le prend au sérieux, les suivants restent discrets.</summary>
        public bool IsEpisodeStart { get; }

        /// <summary>Numéro de relance, ou nombre de relances de l'épisode clos.</summary>
        public int Attempt { get; }

        /// <summary>Ancienneté de l'épisode au moment de l'observation.</summary>
        public TimeSpan Duration { get; }
    }

    /// <summary>
    /// Raisonne sur les observations successives d'un seul processus, sans la moindre plateforme ni la moindre horloge implicite.
    /// </summary>
    public sealed class MissingWindowPolicy
    {
        /// <summary>
        /// Null outside an episode. An episode starts at the first windowless observation after
        /// setup is complete and ends at the next observation with a window.
        /// </summary>
        private DateTime? _episodeStartUtc;
        /// <summary>
        /// Number of relaunches asked for in the current episode, reset to 0 when the window
        /// returns.
        /// </summary>
        private int _attempts;

        public bool IsInEpisode => _episodeStartUtc.HasValue;

        /// <param name="hasWindow">La fenêtre est-elle en place et véritablement affichée.</param>
        /// <param name="isDeviceSetupComplete">L'opérateur a-t-il fini la mise en service de l'appareil.</param>
        public MissingWindowDecision Observe(bool hasWindow, bool isDeviceSetupComplete, DateTime nowUtc)
        {
            if (hasWindow)
            {
                if (!_episodeStartUtc.HasValue)
                {
                    return new MissingWindowDecision(MissingWindowAction.Nothing, false, 0, TimeSpan.Zero);
                }
                // Measured up to the observation that found the window, so the true gap can be up
                // to one check period shorter.
                TimeSpan duration = nowUtc - _episodeStartUtc.Value;
                int attemptsUsed = _attempts;
                // The episode is closed before returning, so the next windowless check starts a
                // new episode at attempt 1.
                _episodeStartUtc = null;
                _attempts = 0;
                return new MissingWindowDecision(MissingWindowAction.Recovered, false, attemptsUsed, duration);
            }
            if (!isDeviceSetupComplete)
            {
                // Before setup completes, no episode is opened and nothing is relaunched; an
                // episode already open keeps its start and its count.
                return new MissingWindowDecision(MissingWindowAction.Nothing, false, _attempts, TimeSpan.Zero);
            }
            bool episodeStart = !_episodeStartUtc.HasValue;
            if (episodeStart)
            {
                _episodeStartUtc = nowUtc;
            }
            // Every windowless check asks for another relaunch without limit. For example, with 60
            // s checks, the third check of an episode gives Attempt 3 and Duration 120 s.
            _attempts++;
            return new MissingWindowDecision(
                MissingWindowAction.Relaunch,
                episodeStart,
                _attempts,
                nowUtc - _episodeStartUtc.Value);
        }
    }

    /// <summary>
    /// Surveille le cas où le processus du player tourne sans fenêtre, et demande alors sa relance.
    /// </summary>
    public static class MissingWindowGuard
    {
        /// <summary>Délai avant le premier contrôle, qui laisse à la fenêtre le temps de s'établir après le démarrage.</summary>
        public static readonly TimeSpan FirstCheckDelay = TimeSpan.FromSeconds(10);

        /// <summary>Attente entre deux contrôles.</summary>
        public static readonly TimeSpan CheckPeriod = TimeSpan.FromSeconds(60);

        private static readonly object Gate = new();
        private static readonly MissingWindowPolicy Policy = new();
        private static System.Threading.Timer _timer;

        /// <summary>Rend vrai quand l'application affiche réellement une fenêtre.</summary>
        public static Func<bool> HasWindowHook { get; set; }

        /// <summary>Rend vrai une fois la mise en service de l'appareil terminée. Absente, la relance est permise.</summary>
        public static Func<bool> IsDeviceSetupCompleteHook { get; set; }

        /// <summary>Relance le processus. Reçoit le motif à journaliser, rend vrai si la relance a bien été demandée.</summary>
        public static Func<string, bool> RelaunchWindowHook { get; set; }

        /// <summary>
        /// Démarre la surveillance du processus en cours. Sans moyen d'observer la fenêtre ou de relancer, ne fait rien.
        /// </summary>
        public static void Start()
        {
            // Without the window probe or the relaunch hook, no timer is created and Check would
            // only return Nothing.
            if (HasWindowHook is null || RelaunchWindowHook is null)
            {
                return;
            }
            lock (Gate)
            {
                if (_timer is null)
                {
                    // The timer fires on thread-pool threads, so the hooks must tolerate being
                    // called off the UI thread.
                    _timer = new System.Threading.Timer(_ => CheckSafe(), null, FirstCheckDelay, CheckPeriod);
                }
            }
        }

        private static void CheckSafe()
        {
            try
            {
                // Exceptions are caught so a failing hook only logs and the timer keeps running.
                Check(DateTime.UtcNow);
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.WriteLogError("[NO-ACTIVITY] contrôle de la fenêtre en échec", ex);
            }
        }

        /// <summary>Effectue un contrôle et rend ce qu'il a décidé. Point d'entrée unique, testable de bout en bout.</summary>
        public static MissingWindowDecision Check(DateTime nowUtc)
        {
            // The hooks are read into locals once so one check uses a consistent pair even if they
            // are swapped at the same time.
            Func<bool> hasWindow = HasWindowHook;
            Func<string, bool> relaunch = RelaunchWindowHook;
            if (hasWindow is null || relaunch is null)
            {
                return new MissingWindowDecision(MissingWindowAction.Nothing, false, 0, TimeSpan.Zero);
            }
            // A missing setup hook counts as setup complete, so relaunch is allowed.
            bool setupComplete = IsDeviceSetupCompleteHook?.Invoke() ?? true;
            MissingWindowDecision decision;
            lock (Gate)
            {
                // The policy runs under Gate because timer callbacks and direct Check calls may
                // overlap. The relaunch hook is called outside the lock.
                decision = Policy.Observe(hasWindow(), setupComplete, nowUtc);
            }
            switch (decision.Action)
            {
                case MissingWindowAction.Relaunch:
                    bool requested = relaunch($"processus sans fenêtre (tentative {decision.Attempt})");
                    string message =
                        $"[NO-ACTIVITY] processus sans fenêtre constaté (épisode observé depuis {decision.Duration.TotalSeconds:0} s) — " +
                        $"relance tentative {decision.Attempt} : {(requested ? "demandée" : "IMPOSSIBLE")}";
                    if (decision.IsEpisodeStart)
                    {
                        // Only the first relaunch of an episode is reported as an error; later
                        // attempts are logged as info.
                        PlayerErrorHelper.SendError(message, new InvalidOperationException("Le processus du player tourne sans fenêtre (A-AVA-262)."));
                    }
                    else
                    {
                        // Une relance impossible revient à chaque contrôle : pas de flux d'exceptions.
                        PlayerErrorHelper.WriteLogInfo(message);
                    }
                    break;
                case MissingWindowAction.Recovered:
                    PlayerErrorHelper.WriteLogInfo(
                        $"[NO-ACTIVITY] fenêtre de nouveau présente, constatée au passage suivant " +
                        $"(épisode observé {decision.Duration.TotalSeconds:0} s au plus, {decision.Attempt} relance(s))");
                    break;
            }
            return decision;
        }

        /// <summary>Remet tout à plat. Utilisé par les tests, jamais par le produit.</summary>
        internal static void ResetForTests()
        {
            lock (Gate)
            {
                _timer?.Dispose();
                _timer = null;
                // An observation with a window closes any open episode, which resets the policy's
                // private state.
                Policy.Observe(true, true, DateTime.UtcNow);
                HasWindowHook = null;
                IsDeviceSetupCompleteHook = null;
                RelaunchWindowHook = null;
            }
        }
    }
}
