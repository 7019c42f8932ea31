using System.Collections.Generic;
using Avalonia.Threading;
using SyleTia.Classes.Logic;
using SyleTia.Classes.Media;

namespace SyleTia.Classes.Helper
{
    /// <summary>
    /// File unique des phrases vocalisées (numéro de ticket annoncé après une inscription) :
    /// les fichiers audio sont joués l'un après l'autre par un <see cref="AudioAnnouncer"/>
    /// partagé. À appeler depuis le thread UI.
    /// </summary>
    public static class TalkerQueueExecutor
    {
        private static AudioAnnouncer _announcer;

        /// <summary>
        /// Créé au premier usage ; les rappels du lecteur sont ramenés sur le thread UI.
        /// </summary>
        private static AudioAnnouncer Announcer
            => _announcer ??= new AudioAnnouncer(new SoundPlayer(), a => Dispatcher.UIThread.Post(a));

        /// <summary>Met les fichiers en fin de file et lance la lecture si rien n'est en cours.</summary>
        public static void Enqueue(IEnumerable<string> files)
        {
            Announcer.Enqueue(files);
            Announcer.Start();
        }

        /// <summary>Vide la file et coupe la phrase en cours.</summary>
        public static void CancelExecution()
        {
            _announcer?.Clear();
        }
    }
}
