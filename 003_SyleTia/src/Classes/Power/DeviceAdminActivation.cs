using System;
using SyleTia.Classes.Helper;

namespace SyleTia.Classes.Power
{
    /// <summary>
    /// Résultat de la demande d'activation. L'état actuel du droit est une question distincte (<see cref="DeviceAdminActivation.IsActive"/>).
    /// </summary>
    public enum DeviceAdminRequestOutcome
    {
        /// <summary>La fenêtre d'activation a bien été ouverte.</summary>
        Opened,
        /// <summary>Même valeur que <see cref="Opened"/> : la demande est affichée.</summary>
        Shown = Opened,
        /// <summary>La demande a été lancée mais le système a pu la masquer.</summary>
        MaybeHidden,
        /// <summary>L'ouverture a échoué ou n'est pas disponible.</summary>
        Unavailable
    }

    /// <summary>
    /// Droit administrateur de l'appareil (Android). Ce helper ne fait que fournir la lecture de l'état
    /// et l'ouverture de la fenêtre système d'activation.
    /// </summary>
    public static class DeviceAdminActivation
    {
        /// <summary>
        /// Interrogation du droit. Null hors Android : accordé par défaut.
        /// </summary>
        public static Func<bool> IsActiveHook { get; set; }

        /// <summary>
        /// Ouvre la fenêtre système d'activation. Null hors Android.
        /// </summary>
        public static Func<string, DeviceAdminRequestOutcome> RequestHook { get; set; }

        /// <summary>
        /// Droit acquis ? Aucune exception ne remonte : en cas d'échec de
        /// lecture, l'état est considéré accordé.
        /// </summary>
        public static bool IsActive()
        {
            Func<bool> hook = IsActiveHook;
            // With no hook set, the right counts as active, the same as on non-Android platforms.
            if (hook == null) return true;

            try
            {
                return hook();
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.WriteLogError("[DeviceAdmin] lecture du droit impossible — considéré accordé pour ne pas bloquer la configuration", ex);
                return true;
            }
        }

        /// <summary>
        /// Ouvre la fenêtre système d'activation du droit. Retourne le résultat du hook,
        /// sinon <see cref="DeviceAdminRequestOutcome.Unavailable"/>.
        /// Un échec de l'ouverture est remonté via SendError, mais aucune exception ne remonte.
        /// </summary>
        public static DeviceAdminRequestOutcome TryRequest(string explanation)
        {
            Func<string, DeviceAdminRequestOutcome> hook = RequestHook;
            // A missing hook is reported as Unavailable without logging anything.
            if (hook == null) return DeviceAdminRequestOutcome.Unavailable;

            try
            {
                // The hook decides the outcome. Opened does not mean the right was granted.
                return hook(explanation);
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("[DeviceAdmin] la fenêtre d'activation n'a pas pu être ouverte (A-AVA-276) — à poser par adb : dpm set-active-admin", ex);
                return DeviceAdminRequestOutcome.Unavailable;
            }
        }
    }
}
