namespace SyleTia.Classes.Abstractions
{
    /// <summary>
    /// Étape d'une mise à jour de l'application, pour l'affichage de la progression.
    /// </summary>
    public enum UpdaterPhase
    {
        /// <summary>Téléchargement du paquet en cours.</summary>
        Downloading,

        /// <summary>Paquet téléchargé et prêt, en attente d'installation (redémarrage).</summary>
        Staged
    }
}
