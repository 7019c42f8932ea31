namespace SyleTia.Classes.Platform.Device
{
    /// <summary>
    /// Ce que la surveillance du processus sans fenêtre décide à chaque contrôle.
    /// </summary>
    public enum MissingWindowAction
    {
        /// <summary>Rien à faire : fenêtre présente hors épisode, ou mise en service pas finie.</summary>
        Nothing,

        /// <summary>Processus sans fenêtre : demander sa relance.</summary>
        Relaunch,

        /// <summary>La fenêtre est revenue : l'épisode est clos.</summary>
        Recovered
    }
}
