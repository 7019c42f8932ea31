using System;
using SyleTia.Classes.Helper;

namespace SyleTia.Classes.Power
{
    /// <summary>
    /// A-PLR-005 — exemption d'optimisation de batterie. Miroir de <see cref="DeviceAdminActivation"/> :
    /// ce helper ne fait que lire l'état et ouvrir la demande système.
    /// </summary>
    public static class BatteryOptimizationExemption
    {
        /// <summary>
        /// Interrogation de l'état d'exemption. Null hors Android : accordé par défaut.
        /// </summary>
        public static Func<bool> IsExemptedHook { get; set; }

        /// <summary>
        /// Ouvre la fenêtre système d'exemption. Null hors Android.
        /// </summary>
        public static Action RequestHook { get; set; }

        /// <summary>
        /// Exemption accordée ? Aucune exception ne remonte : en cas d'échec de
        /// lecture, l'état est considéré accordé.
        /// </summary>
        public static bool IsExempted()
        {
            Func<bool> hook = IsExemptedHook;
            // With no hook there is nothing to ask, so the exemption counts as granted and
            // configuration is never blocked.
            if (hook == null) return true;

            try
            {
                return hook();
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.WriteLogError("[Doze] lecture de l'exemption impossible — considérée accordée pour ne pas bloquer la configuration", ex);
                // A failed read also counts as granted, so a broken hook cannot block
                // configuration.
                return true;
            }
        }

        /// <summary>
        /// Tente l'ouverture de la fenêtre système d'exemption. Retour true si le
        /// hook a été invoqué sans exception. Aucune exception ne remonte ;
        /// un échec est remonté via SendError.
        /// </summary>
        public static bool TryRequest()
        {
            Action hook = RequestHook;
            // Returns false without logging, because a null hook only means the platform has no
            // system window to open.
            if (hook == null) return false;

            try
            {
                hook();
                // True only means the window was opened. It says nothing about whether the user
                // granted the exemption, so call IsExempted again to find out.
                return true;
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("[Doze] la demande système d'exemption n'a pas pu être ouverte (A-PLR-005) — à poser par adb", ex);
                return false;
            }
        }
    }
}
