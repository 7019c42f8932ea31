using System;
using System.Threading;
using System.Threading.Tasks;

namespace LorveRia.Realtime
{
    /// <summary>
    ///     Abstraction unique de connexion SignalR consommée par le reste de la couche partagée.
    /// </summary>
    /// <remarks>
    ///     Voir L-5 du backlog : remplace les `SignalRConnectionWrapper`/`CoreSignalRConnectionWrapper`
    ///     interchangeables mais divergents par une interface canonique. Les implémentations concrètes
    ///     vivent dans `SignalRClient` (front desktop historique) et `SignalRCoreClient` (SignalR Core
    ///     pour les interfaces mobiles) ; le choix est fait au démarrage via `SignalRClientKind`.
    /// </remarks>
    public interface ISignalRConnection : IDisposable
    {
        /// <summary>
        ///     État courant de la connexion.
        /// </summary>
        SignalRConnectionState State { get; }

        /// <summary>
        ///     Indique si la connexion est actuellement `Connected`.
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        ///     Notification d'un changement d'état (ancien → nouveau).
        /// </summary>
        event Action<SignalRConnectionState, SignalRConnectionState> StateChanged;

        /// <summary>
        ///     Abonne un handler asynchrone à une méthode invocable côté serveur.
        /// </summary>
        void On<T1, T2>(string methodName, Func<T1, T2, Task> handler);

        /// <summary>
        ///     Abonne un handler synchrone à une méthode invocable côté serveur.
        /// </summary>
        void On<T1, T2>(string methodName, Action<T1, T2> handler);

        /// <summary>
        ///     Abonne un handler asynchrone à une méthode invocable côté serveur.
        /// </summary>
        void On<T1>(string methodName, Func<T1, Task> handler);

        /// <summary>
        ///     Abonne un handler synchrone à une méthode invocable côté serveur.
        /// </summary>
        void On<T1>(string methodName, Action<T1> handler);

        /// <summary>
        ///     Abonne un handler asynchrone à une méthode invocable côté serveur.
        /// </summary>
        void On(string methodName, Func<Task> handler);

        /// <summary>
        ///     Démarre la connexion. Idempotent : no-op si déjà Connected/Connecting.
        /// </summary>
        Task StartAsync(CancellationToken cancellationToken = default);

        /// <summary>
        ///     Arrête la connexion. Idempotent.
        /// </summary>
        Task StopAsync(CancellationToken cancellationToken = default);

        /// <summary>
        ///     Envoie une invocation fire-and-forget au serveur.
        /// </summary>
        Task SendAsync(string methodName, params object[] args);
    }

    /// <summary>
    ///     Flavour SignalR à instancier au démarrage.
    /// </summary>
    public enum SignalRClientKind
    {
        /// <summary>
        ///     Client SignalR ASP.NET classique historique : `Microsoft.AspNet.SignalR.Client`.
        /// </summary>
        Classic = 0,

        /// <summary>
        ///     Client SignalR ASP.NET Core : `Microsoft.AspNetCore.SignalR.Client` (utilisé par les
        ///     interfaces mobiles et le runtime .NET moderne).
        /// </summary>
        Core = 1
    }

    /// <summary>
    ///     États de connexion uniformes.
    /// </summary>
    public enum SignalRConnectionState
    {
        /// <summary>
        ///     L'instance n'a jamais été démarrée ou a été arrêtée.
        /// </summary>
        Disconnected = 0,

        /// <summary>
        ///     Tentative de connexion en cours.
        /// </summary>
        Connecting = 1,

        /// <summary>
        ///     Connecté au hub.
        /// </summary>
        Connected = 2,

        /// <summary>
        ///     En rétablissement après un Closed / Reconnecting / Reconnected non complété.
        /// </summary>
        Reconnecting = 3
    }
}
