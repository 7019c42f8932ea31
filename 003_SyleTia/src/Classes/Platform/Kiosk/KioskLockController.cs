using System;
using SyleTia.Classes.Helper;

namespace SyleTia.Classes.Platform.Kiosk
{
    /// <summary>
    /// Verrou kiosque Android (épinglage de la Task, « lock task mode ») : l'hôte Android pose
    /// les hooks ; le verrou n'est piloté sans demande à l'écran que si l'application est
    /// Device Owner.
    /// </summary>
    public static class KioskLockController
    {
        /// <summary>Le verrou kiosque n'existe que sur Android.</summary>
        public static bool EstSupporte => OperatingSystem.IsAndroid();

        /// <summary>Posé par l'hôte Android : vrai si l'application peut piloter le verrou (Device Owner).</summary>
        public static Func<bool>? EstDisponible { get; set; }

        /// <summary>Posé par l'hôte Android : vrai si la Task est actuellement verrouillée.</summary>
        public static Func<bool>? EstVerrouille { get; set; }

        /// <summary>Posé par l'hôte Android : démarre (true) ou arrête (false) le verrouillage de la Task.</summary>
        public static Action<bool>? AppliquerHook { get; set; }

        /// <summary>
        /// Applique le réglage <paramref name="verrouiller"/> : verrouille ou libère la Task. Sans
        /// support, sans Device Owner ou sans hook, ne fait rien et le trace.
        /// </summary>
        public static void Appliquer(bool verrouiller)
        {
            if (!EstSupporte)
            {
                return;
            }
            try
            {
                // Sans Device Owner, Android afficherait une demande de confirmation : le réglage
                // n'est alors pas appliqué.
                if (!(EstDisponible?.Invoke() ?? false))
                {
                    PlayerErrorHelper.WriteLogInfo($"KioskLockController.Appliquer({verrouiller}) ignoré — application non Device Owner");
                    return;
                }
                if (AppliquerHook is null)
                {
                    PlayerErrorHelper.WriteLogInfo($"KioskLockController.Appliquer({verrouiller}) ignoré — hook Android non injecté");
                    return;
                }
                bool avant = EstVerrouille?.Invoke() ?? false;
                if (avant == verrouiller)
                {
                    return;
                }
                AppliquerHook(verrouiller);
                PlayerErrorHelper.WriteLogInfo($"KioskLockController.Appliquer — verrouillage {(verrouiller ? "activé" : "désactivé")}");
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("KioskLockController.Appliquer", ex);
            }
        }
    }
}
