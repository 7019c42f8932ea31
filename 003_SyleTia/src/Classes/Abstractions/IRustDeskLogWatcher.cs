using System;

namespace SyleTia.Classes.Abstractions
{
    /// <summary>
    /// Suit le journal du client RustDesk pour connaître l'état de sa connexion au serveur
    /// et les sessions de prise en main.
    /// </summary>
    public interface IRustDeskLogWatcher : IDisposable
    {
        /// <summary>Vrai tant que le client est connecté au serveur de rendez-vous.</summary>
        bool IsConnected { get; }

        /// <summary>Connexion au serveur établie.</summary>
        event Action OnConnected;

        /// <summary>Connexion au serveur perdue.</summary>
        event Action OnDisconnected;

        /// <summary>Demande de session entrante (relais demandé).</summary>
        event Action OnIncomingConnection;

        /// <summary>Session de prise en main terminée.</summary>
        event Action OnConnectionClosed;

        /// <summary>Chaque ligne utile lue dans le journal.</summary>
        event Action<string> OnLogLine;

        /// <summary>
        /// Démarre la surveillance ; <paramref name="portableExeDir"/> est le dossier du client portable,
        /// où chercher son journal en dernier recours.
        /// </summary>
        void Start(string portableExeDir = null);

        /// <summary>Arrête la surveillance.</summary>
        void Stop();
    }
}
