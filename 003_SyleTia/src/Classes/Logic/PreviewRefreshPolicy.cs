using System;

namespace SyleTia.Classes.Logic
{
    // Décide si un aperçu local doit être re-téléchargé à partir de la date de
    // modification annoncée par le serveur. Une date trop proche de l'heure de la
    // requête est considérée comme générée à la volée (pas une vraie date de modification).
    public static class PreviewRefreshPolicy
    {
        public static readonly TimeSpan GeneratedDateTolerance = TimeSpan.FromMinutes(3);
        public static readonly TimeSpan StampTolerance = TimeSpan.FromSeconds(2);

        public static bool ShouldRedownload(DateTime onlineUtc, DateTime localUtc, DateTime requestUtc)
        {
            if (!IsServerModificationDate(onlineUtc, requestUtc)) return false;
            // Example: online 12:00:03 and local 12:00:00 differ by 3 s, above 2 s, so the file is
            // downloaded again. Either direction counts.
            return (onlineUtc - localUtc).Duration() > StampTolerance;
        }

        public static bool IsServerModificationDate(DateTime onlineUtc, DateTime requestUtc)
        {
            // MaxValue marks an unknown date and never triggers a download.
            if (onlineUtc == DateTime.MaxValue) return false;
            // Example: request at 12:00, only dates before 11:57 count as real modification dates.
            return onlineUtc < requestUtc - GeneratedDateTolerance;
        }
    }
}
