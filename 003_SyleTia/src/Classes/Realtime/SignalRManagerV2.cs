using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using Avalonia.Threading;
using LorsaRo.DTO.DevicesCommunication;
using LorveRia.Realtime;
using LorveRia.Web;
using SyleTia.Classes.Helper;

namespace SyleTia.Classes.Realtime
{
    /// <summary>
    /// Connexion temps réel par l'abstraction <see cref="ISignalRConnection"/> (réglage
    /// <c>UseSignalRV2</c>) : le SDK (hub ASP.NET classique ou ASP.NET Core) est choisi d'après la
    /// réponse du serveur à <c>api/realtime/kind</c> (<see cref="SignalRKindResolver"/>). Les
    /// messages <c>AfficherMessage</c> reçus suivent le même traitement que le client historique
    /// <see cref="SignalRManager"/>.
    /// </summary>
    public sealed class SignalRManagerV2 : ISignalRManager
    {
        private const string HubName = "TicketsLiveHub";

        /// <summary>Attente entre deux tentatives de connexion, comme le client historique (3 s).</summary>
        private static readonly TimeSpan RetryConnSignalR = TimeSpan.FromMilliseconds(3000);

        /// <summary>Nombre de refus 404/405 consécutifs du hub au-delà duquel un mauvais hub est suspecté.</summary>
        private const int WrongHubFailuresBeforeSuspect = 5;

        /// <summary>
        /// Traitement des messages du hub, commun aux deux SDK : celui de <see cref="SignalRManager"/>,
        /// qui ne se connecte pas lui-même ici et tient la liste des messages reçus.
        /// </summary>
        private readonly SignalRManager _messages = new SignalRManager();

        private readonly object _gate = new object();
        private ISignalRConnection _connection;
        private int _consecutiveWrongHubFailures;

        /// <summary>
        /// SDK utilisé à la prochaine connexion. Classic tant que le serveur n'a pas été sondé
        /// (repli de <see cref="SignalRKindResolver"/>).
        /// </summary>
        public SignalRClientKind ClientKind { get; private set; } = SignalRClientKind.Classic;

        /// <summary>
        /// Vrai tant que <see cref="ClientKind"/> vient d'un repli (serveur muet, délai, 5xx…) et non
        /// d'une réponse qui fait foi : l'application re-sonde alors le serveur.
        /// </summary>
        public bool IsClientKindProvisional { get; private set; } = true;

        /// <summary>
        /// Le hub a refusé (404/405) <see cref="WrongHubFailuresBeforeSuspect"/> connexions de suite :
        /// le serveur attend probablement l'autre SDK.
        /// </summary>
        public event Action WrongHubSuspected;

        public bool IsConnected => _connection?.IsConnected ?? false;

        public ConcurrentDictionary<DateTime, DevicesMessage> ListSignalRMessages => _messages.ListSignalRMessages;

        /// <summary>
        /// Sonde le serveur en service (<c>api/realtime/kind</c>) sans rien changer à la connexion.
        /// </summary>
        public Task<SignalRKindResolution> ProbeClientKindAsync(CancellationToken cancellationToken = default)
        {
            return SignalRKindResolver.ResolveDetailedAsync(
                AppContextParams.ServerRoot,
                PlayerErrorHelper.WriteLogInfo,
                cancellationToken: cancellationToken);
        }

        /// <summary>
        /// Sonde le serveur et retient le SDK qu'il annonce pour la prochaine connexion
        /// (appelé connexion fermée, avant <see cref="StartConnSignalR"/>).
        /// </summary>
        public async Task ResolveClientKindFromServerAsync()
        {
            SignalRKindResolution resolution = await ProbeClientKindAsync().ConfigureAwait(false);
            ClientKind = resolution.Kind;
            IsClientKindProvisional = !resolution.IsDefinitive;
        }

        /// <summary>
        /// Une sonde qui fait foi annonce le SDK déjà utilisé : le choix n'est plus provisoire.
        /// </summary>
        public void MarkClientKindConfirmed(SignalRKindResolution resolution)
        {
            if (resolution == null || !resolution.IsDefinitive || resolution.Kind != ClientKind)
                return;
            IsClientKindProvisional = false;
            PlayerErrorHelper.WriteLogInfo($"[SR-KIND] hub {ClientKind} confirmé par le serveur : {resolution}");
        }

        public async Task StartConnSignalR(CancellationToken cancellationToken = default)
        {
            ISignalRConnection connection;
            lock (_gate)
            {
                // La connexion est construite au premier démarrage après Destroy, avec le SDK et
                // l'identité du moment.
                connection = _connection ??= CreateConnection();
            }
            // Ne rend la main qu'une fois connecté : la connexion réessaie toutes les 3 s et se
            // reconnecte seule ensuite. Sans effet si elle est déjà ouverte ou en cours d'ouverture.
            await connection.StartAsync(cancellationToken).ConfigureAwait(false);
        }

        public void Destroy()
        {
            ISignalRConnection connection;
            lock (_gate)
            {
                connection = _connection;
                _connection = null;
            }
            if (connection != null)
            {
                connection.StateChanged -= OnStateChanged;
                // Dispose arrête aussi la boucle de reconnexion et un StartConnSignalR en attente.
                connection.Dispose();
            }
            Interlocked.Exchange(ref _consecutiveWrongHubFailures, 0);
            ListSignalRMessages.Clear();
        }

        private ISignalRConnection CreateConnection()
        {
            var deviceImmat = AppContextParams.DeviceIdentity;
            // Même identification du lecteur auprès du hub que le client historique.
            var ticketID = 0 - Math.Abs(deviceImmat.GetHashCode());
            var options = new SignalRConnectionOptions
            {
                Kind = ClientKind,
                Url = AppContextParams.ServerRoot,
                QueryString = $"ticketid={ticketID}&idcompte={AppContextParams.IDCompte}&idsite={AppContextParams.IDSite}&deviceImmat={deviceImmat}",
                HubName = HubName,
                ReconnectDelay = RetryConnSignalR,
                // Pas de tentative tant que le réseau est coupé (comme le client historique).
                CanConnect = () => AppContextParams.NetWorkConnectionState && HttpConnectionWatcher.Instance.IsHttpConnectionReady(),
                ConnectFailed = OnConnectFailed,
                Log = PlayerErrorHelper.WriteLogDebug,
            };

            PlayerErrorHelper.WriteLogInfo($"SignalRManagerV2: connexion {ClientKind}{(IsClientKindProvisional ? " (provisoire)" : string.Empty)} à {options.Url}");
            ISignalRConnection connection = SignalRConnectionFactory.Create(options);
            connection.On<long, DevicesMessage>("AfficherMessage", _messages.SignalRRefresh);
            connection.StateChanged += OnStateChanged;
            return connection;
        }

        private void OnConnectFailed(Exception ex)
        {
            // Seuls les refus consécutifs comptent : un autre échec (réseau, délai) remet le compte à zéro.
            if (!SignalRHubMismatch.IsWrongHubError(ex))
            {
                Interlocked.Exchange(ref _consecutiveWrongHubFailures, 0);
                return;
            }
            if (Interlocked.Increment(ref _consecutiveWrongHubFailures) < WrongHubFailuresBeforeSuspect)
                return;

            Interlocked.Exchange(ref _consecutiveWrongHubFailures, 0);
            WrongHubSuspected?.Invoke();
        }

        private void OnStateChanged(SignalRConnectionState oldState, SignalRConnectionState newState)
        {
            PlayerErrorHelper.WriteLogDebug($"SignalRManagerV2 {ClientKind}: {oldState} → {newState}");
            if (newState == SignalRConnectionState.Connected)
                Interlocked.Exchange(ref _consecutiveWrongHubFailures, 0);

            var mainView = WindowHelper.GetMainView();
            if (mainView != null)
                Dispatcher.UIThread.Post(() => mainView.SetDebugState());
        }
    }
}
