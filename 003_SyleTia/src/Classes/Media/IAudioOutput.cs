using System;

namespace SyleTia.Classes.Media
{
    /// <summary>
    /// Sortie audio qui joue un fichier à la fois et signale sa fin ou son erreur ;
    /// <see cref="SoundPlayer"/> (LibVLC) l'implémente, <see cref="Logic.AudioAnnouncer"/> l'enchaîne.
    /// </summary>
    public interface IAudioOutput : IDisposable
    {
        /// <summary>La lecture du fichier courant est arrivée à son terme.</summary>
        event Action PlaybackFinished;

        /// <summary>La lecture a échoué (fichier absent, erreur du lecteur) ; porte le message.</summary>
        event Action<string> PlaybackError;

        /// <summary>Joue le fichier audio <paramref name="filePath"/>.</summary>
        void Play(string filePath);

        /// <summary>Arrête la lecture en cours.</summary>
        void Stop();
    }
}
