using SyleTia.Classes.Abstractions;
using SyleTia.Classes.Helper;

namespace SyleTia.Updater
{
    /// <summary>
    /// Unattended (silent) Velopack update of the running player: the periodic check of
    /// <see cref="UpdaterManager.Current"/> downloads and stages updates in the background, and
    /// Velopack applies a staged update at the next start. The static flags are set by
    /// <see cref="SquirrelHelper.DoAsyncUpdate"/>; <see cref="SilentUpdaterKill"/> ends the cycle
    /// when the process exits.
    /// </summary>
    public sealed class SilentUpdater
    {
        /// <summary>Vrai dès qu'une mise à jour a été trouvée et que son téléchargement a commencé.</summary>
        public static bool ProcessingUpdate { get; set; }

        /// <summary>Vrai une fois le paquet téléchargé : la mise à jour attend un redémarrage.</summary>
        public static bool UpdateDeployed { get; set; }

        /// <summary>Updater whose periodic check drives the silent updates of this process.</summary>
        private readonly IUpdater _updater;

        public SilentUpdater()
        {
            _updater = UpdaterManager.Current;
        }

        /// <summary>
        /// Stops the silent update cycle at process exit: no new check or download starts, and a
        /// download cut short is no longer reported as in progress.
        /// </summary>
        public void SilentUpdaterKill()
        {
            _updater.Stop();

            if (UpdateDeployed)
            {
                // The staged package stays on disk; Velopack installs it at the next start.
                PlayerErrorHelper.WriteLogInfo("SilentUpdaterKill — mise à jour téléchargée en attente, appliquée au prochain démarrage");
            }
            else if (ProcessingUpdate)
            {
                ProcessingUpdate = false;
                PlayerErrorHelper.WriteLogInfo("SilentUpdaterKill — téléchargement de mise à jour interrompu par l'arrêt du player");
            }
        }
    }
}
