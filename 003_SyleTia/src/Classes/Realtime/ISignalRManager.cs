using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using LorsaRo.DTO.DevicesCommunication;

namespace SyleTia.Classes.Realtime
{
    /// <summary>
    /// Connexion temps réel du lecteur au hub <c>TicketsLiveHub</c> : reçoit les messages
    /// <c>AfficherMessage</c> du serveur et les applique. Deux implémentations :
    /// <see cref="SignalRManager"/> (SignalR ASP.NET classique) et <see cref="SignalRManagerV2"/>
    /// (hub classique ou ASP.NET Core selon le serveur).
    /// </summary>
    public interface ISignalRManager
    {
        /// <summary>Vrai quand le hub est connecté.</summary>
        bool IsConnected { get; }

        /// <summary>Messages reçus, indexés par leur date d'envoi, pas encore purgés.</summary>
        ConcurrentDictionary<DateTime, DevicesMessage> ListSignalRMessages { get; }

        /// <summary>Ouvre la connexion et réessaie jusqu'à y parvenir (ou annulation).</summary>
        Task StartConnSignalR(CancellationToken cancellationToken = default);

        /// <summary>Ferme la connexion et oublie les messages reçus.</summary>
        void Destroy();
    }
}
