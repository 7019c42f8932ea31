using System;

namespace LorveRia.Web
{
    /// <summary>
    /// Process-wide singleton that records HTTP outcomes. Its state lives in static fields, so
    /// every instance shares it. Lazy creation has no lock, so two threads could each build an
    /// instance, but both would still share the same static state.
    /// </summary>
    public class HttpConnectionWatcher
    {
        static HttpConnectionWatcher instance = null;

        private HttpConnectionWatcher()
        {

        }

        /// <summary>
        /// Starts far in the past so the connection counts as ready at start-up.
        /// </summary>
        private static DateTime _failedConnection = new DateTime(2000, 1, 1);
        public DateTime FailedConnection
        {
            get { return _failedConnection; }
            set { _failedConnection = value; }
        }

        // ---------------- Re-bind réseau (A-AVA-050) ----------------
        // Hook enregistré par l'host pour re-binder le socket du process sur le bon interface réseau
        // après une série d'échecs HTTP consécutifs.
        private const int ConsecutiveFailuresBeforeRecovery = 3;
        private const int RecoveryCooldownSeconds = 20;
        private static readonly object _recoveryLock = new object();
        private static int _consecutiveFailures = 0;
        private static DateTime _lastRecoveryInvokeUtc = DateTime.MinValue;

        /// <summary>Hook injecté par l'host : re-bind du process sur l'interface courante. Null tant qu'aucun host n'est chargé.</summary>
        public static Action NetworkRecoveryHook { get; set; }

        /// <summary>
        /// Not synchronized, but duplicate instances would share the static state.
        /// </summary>
        public static HttpConnectionWatcher Instance
        {
            get
            {
                if (instance == null)
                    instance = new HttpConnectionWatcher();

                return instance;
            }
        }

        public event EventHandler<HttpConnectionWatcherProcessEventArgs> ConnectionStateChanged;
        public void TriggerHttpEvent(HttpConnectionWatcherProcessEventArgs data)
        {
            if (data.IsSuccessful == false)
                FailedConnection = DateTime.UtcNow;

            TrackNetworkRecovery(data.IsSuccessful);
            OnHttpConnectionStatechanged(data);
        }

        /****A-AVA-050 : re-bind réseau quand les connexions repassent en échec****/
        private static void TrackNetworkRecovery(bool isSuccessful)
        {
            Action hook = NetworkRecoveryHook;
            if (hook == null) return; // pas d'host chargé : no-op

            bool shouldInvoke = false;
            lock (_recoveryLock)
            {
                if (isSuccessful)
                {
                    _consecutiveFailures = 0; // connexions OK : on re-arme le compteur
                    return;
                }

                _consecutiveFailures++;

                // Rafale d'échecs consécutifs : on re-bind le process sur l'interface courante.
                // Cooldown pour ne pas marteler le socket si la route reste instable.
                if (_consecutiveFailures >= ConsecutiveFailuresBeforeRecovery
                    && _lastRecoveryInvokeUtc.AddSeconds(RecoveryCooldownSeconds) < DateTime.UtcNow)
                {
                    _lastRecoveryInvokeUtc = DateTime.UtcNow;
                    _consecutiveFailures = 0;
                    shouldInvoke = true;
                }
            }

            // The hook runs outside the lock, so a slow rebind does not block threads reporting
            // other results.
            if (shouldInvoke)
            {
                try
                {
                    LorveRia.Controller.TracerLog.WriteLogInfo($"HttpConnectionWatcher : {ConsecutiveFailuresBeforeRecovery} échecs HTTP consécutifs → invocation NetworkRecoveryHook (re-bind réseau process, A-AVA-050).");
                    hook();
                }
                catch (Exception ex)
                {
                    LorveRia.Controller.TracerLog.WriteLogDebug("NetworkRecoveryHook a échoué : " + ex.Message);
                }
            }
        }

        protected virtual void OnHttpConnectionStatechanged(HttpConnectionWatcherProcessEventArgs e)
        {
            try
            {
                if (ConnectionStateChanged != null)
                    ConnectionStateChanged(this, e);
            }
            catch (Exception ex)
            {
                LorveRia.Controller.TracerLog.WriteLogDebug("OnHttpConnectionStatechanged has failed we probably just start: " + ex.Message);
            }
        }

        /// <summary>
        /// The url argument is ignored. Readiness means no failure was reported in the last 2
        /// seconds.
        /// </summary>
        public bool IsHttpConnectionReady(string url = "")
        {
            return Instance.FailedConnection.AddSeconds(2) < DateTime.UtcNow;
        }
    }


    public class HttpConnectionWatcherProcessEventArgs : EventArgs
    {
        public bool IsSuccessful { get; set; }
        public string Url { get; set; }

        public DateTime CompletionTime { get; set; }    
    }
}
