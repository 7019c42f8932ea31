using System;
using System.Threading;
using System.Threading.Tasks;
using LorsaRo.Enums.RustDesk;

namespace SyleTia.Classes.Abstractions
{
    /// <summary>
    /// Cycle de vie du client d'accès à distance RustDesk du poste : installation, processus
    /// portable, configuration, mot de passe, mode d'accès et déclaration au serveur.
    /// </summary>
    public interface IRustDeskService
    {
        /// <summary>Vrai si le client RustDesk du player tourne.</summary>
        bool IsRunning { get; }

        /// <summary>Message d'avancement, pour le journal.</summary>
        event Action<string> OnStatusChanged;

        /// <summary>Installation terminée : (ID RustDesk, mot de passe).</summary>
        event Action<string, string> OnInstallCompleted;

        /// <summary>Erreur rencontrée, sans exception propagée.</summary>
        event Action<string> OnError;

        /// <summary>Mode d'installation retenu.</summary>
        event Action<InstallMode> OnInstallModeDetected;

        /// <summary>Installe le client depuis <paramref name="installerPath"/> puis le configure.</summary>
        Task InstallAsync(string installerPath, string permanentPassword = null, CancellationToken ct = default);

        /// <summary>Démarre le client portable.</summary>
        Task StartPortableAsync();

        /// <summary>Arrête les processus du client portable.</summary>
        Task StopPortableAsync();

        /// <summary>Arrête puis redémarre le client portable.</summary>
        Task RestartPortableAsync();

        /// <summary>Démarre les processus manquants du client portable.</summary>
        Task EnsurePortableRunningAsync();

        /// <summary>Écrit la configuration serveur du client pour <paramref name="accessMode"/> (mode mémorisé si null).</summary>
        Task WriteTomlAsync(RemoteAccessMode? accessMode = null);

        /// <summary>Applique le mot de passe permanent (mot de passe du poste si null).</summary>
        Task ApplyPasswordAsync(string password = null);

        /// <summary>Change le mode d'accès à distance et l'applique.</summary>
        Task SetAccessModeAsync(RemoteAccessMode mode);

        /// <summary>Déclare l'ID RustDesk du poste à l'API du serveur.</summary>
        Task RegisterToApiAsync(string id = null, string password = null);

        /// <summary>Boucle de maintien en ligne jusqu'à l'annulation de <paramref name="ct"/>.</summary>
        Task KeepOnLine(CancellationToken ct = default);
    }
}
