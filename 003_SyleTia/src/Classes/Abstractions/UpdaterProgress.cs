namespace SyleTia.Classes.Abstractions
{
    /// <summary>
    /// Avancement d'une mise à jour : étape, pourcentage et version visée.
    /// </summary>
    public sealed class UpdaterProgress
    {
        public UpdaterProgress(UpdaterPhase phase, int percent, string version)
        {
            Phase = phase;
            Percent = percent;
            Version = version;
        }

        /// <summary>Étape en cours.</summary>
        public UpdaterPhase Phase { get; }

        /// <summary>Pourcentage de l'étape (0 à 100).</summary>
        public int Percent { get; }

        /// <summary>Version visée ; vide tant qu'elle n'est pas connue.</summary>
        public string Version { get; }
    }
}
