using System;
using System.Linq;
using SyleTia.Classes.Helper;

namespace SyleTia.Classes.Platform.Device
{
    /// <summary>
    /// Politique d'orientation de l'écran, appliquée par la plateforme au travers de <see cref="ApplyHook"/>.
    /// </summary>
    public static class ScreenOrientationPolicy
    {
        /// <summary>Suit le capteur, toute rotation autorisée, paysage et portrait dans les deux sens.</summary>
        public const string Auto = "Auto";
        /// <summary>
        /// Exact, case-sensitive values of the policy; Normalize maps other spellings of the same
        /// words onto them.
        /// </summary>
        public const string Portrait = "Portrait";
        public const string Landscape = "Landscape";

        /// <summary>La même orientation retournée de 180 degrés.</summary>
        public const string ReversePortrait = "ReversePortrait";
        /// <summary>
        /// ReverseLandscape is the landscape orientation turned 180 degrees.
        /// </summary>
        public const string ReverseLandscape = "ReverseLandscape";

        /// <summary>Dans l'ordre d'affichage du sélecteur.</summary>
        public static readonly string[] Choices = { Auto, Portrait, Landscape, ReversePortrait, ReverseLandscape };

        /// <summary>
        /// Branché par la plateforme. Absent, le réglage ne fait rien.
        /// </summary>
        public static Action<string> ApplyHook { get; set; }

        /// <summary>Ramène n'importe quelle valeur saisie au mot de la politique. Inconnue devient <see cref="Auto"/>.</summary>
        public static string Normalize(string setting)
        {
            if (string.IsNullOrWhiteSpace(setting))
            {
                return Auto;
            }
            string probe = setting.Trim();
            // Matching ignores case and surrounding spaces, so " landscape " becomes Landscape and
            // "upside" becomes Auto.
            return Choices.FirstOrDefault(choice => string.Equals(choice, probe, StringComparison.OrdinalIgnoreCase)) ?? Auto;
        }

        /// <summary>Position dans <see cref="Choices"/>, pour amorcer le sélecteur.</summary>
        public static int IndexOf(string setting)
        {
            // Never returns -1, because Normalize always yields a member of Choices.
            return Array.IndexOf(Choices, Normalize(setting));
        }

        /// <summary>
        /// Applique le réglage. Sans plateforme reliée, ou si la plateforme refuse, le réglage est sans effet et
        /// la lecture continue : le réglage améliore, sa panne n'empêche rien.
        /// </summary>
        public static void Apply(string setting)
        {
            Action<string> hook = ApplyHook;
            if (hook is null)
            {
                return;
            }
            try
            {
                // The hook always receives one of the Choices values, never the raw setting.
                hook(Normalize(setting));
            }
            catch (Exception ex)
            {
                // The error is logged and not rethrown, so playback goes on.
                PlayerErrorHelper.WriteLogError("[ORIENTATION] application du reglage", ex);
            }
        }
    }
}
