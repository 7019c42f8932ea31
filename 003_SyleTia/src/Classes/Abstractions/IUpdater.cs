using System;
using System.Threading.Tasks;

namespace SyleTia.Classes.Abstractions
{
    /// <summary>
    /// Mise à jour de l'application propre à la plateforme : vérification, téléchargement,
    /// installation et vérification périodique.
    /// </summary>
    public interface IUpdater
    {
        /// <summary>Libellé du mécanisme utilisé, pour le journal.</summary>
        string Description { get; }

        /// <summary>Avancement d'une mise à jour lancée par <see cref="ApplyUpdatesAsync"/>.</summary>
        event Action<UpdaterProgress> ProgressChanged;

        /// <summary>Faux quand la mise à jour automatique est impossible ou désactivée sur ce poste.</summary>
        bool IsAutoUpdateAllowed { get; }

        /// <summary>Vrai si une version plus récente est disponible ; pose <see cref="AvailableVersion"/>.</summary>
        Task<bool> CheckForUpdatesAsync();

        /// <summary>Version annoncée par le dernier <see cref="CheckForUpdatesAsync"/>, null sinon.</summary>
        string AvailableVersion { get; }

        /// <summary>Télécharge et prépare la mise à jour disponible ; vrai si elle l'a été.</summary>
        Task<bool> ApplyUpdatesAsync();

        /// <summary>Installe une mise à jour déjà préparée ; vrai si l'installation a été lancée.</summary>
        Task<bool> TryInstallStagedUpdateAsync();

        /// <summary>Démarre la vérification périodique (idempotent).</summary>
        void StartPeriodicCheck(TimeSpan interval);

        /// <summary>Arrête la vérification périodique.</summary>
        void Stop();
    }
}
