using System;
using System.IO;
using LorveRia.Controller;

namespace LorveRia.Voice
{
    /// <summary>
    /// Reconnaissance d'un fichier de voix TELECHARGE : un cache peut contenir
    /// une reponse serveur entiere (page HTML 200, fichier corrompu) sous le
    /// nom d'un .wav, et SoundPlayer echoue alors sans repli possible.
    /// </summary>
    public static class VoiceWavFile
    {
        /// <summary>
        /// Taille minimale d'un .wav credible : l'en-tete PCM pese 44 octets ;
        /// aucun fichier legitime n'est plus leger.
        /// </summary>
        public const int MinLength = 44;

        /// <summary>
        /// Checks the size first, then "RIFF" at offset 0 and "WAVE" at offset 8. The chunk size at
        /// bytes 4-7 is not checked. Only I/O and access errors become false; other exceptions,
        /// such as a null path, propagate.
        /// </summary>
        public static bool LooksLikeWav(string path)
        {
            try
            {
                // ReadWrite sharing lets a file that another process is still writing be opened.
                using(var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    if(fs.Length < MinLength)
                        return false;
                    var bytes = new byte[12];
                    if(fs.Read(bytes, 0, bytes.Length) != bytes.Length)
                        return false;
                    return StartsWithAscii(bytes, 0, "RIFF") && StartsWithAscii(bytes, 8, "WAVE");
                }
            }
            catch(Exception ex) when(ex is IOException || ex is UnauthorizedAccessException)
            {
                TracerLog.WriteLogWarn("VoiceWavFile.LooksLikeWav : lecture impossible de " + path, ex);
                return false;
            }
        }

        /// <summary>
        /// The caller must make sure offset plus text length fits in bytes. Each char is compared
        /// as one byte, so text must be ASCII.
        /// </summary>
        private static bool StartsWithAscii(byte[] bytes, int offset, string text)
        {
            for(var i = 0; i < text.Length; i++)
                if(bytes[offset + i] != (byte)text[i])
                    return false;
            return true;
        }
    }
}
