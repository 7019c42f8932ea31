using System;

namespace SyleTia.Classes.Helper
{
    /// <summary>
    /// Échelle de l'interface de configuration et de ses vues outils (réglage <c>ConfigUiScale</c>) :
    /// <c>Compact</c>, <c>Comfort</c> (polices et zones tactiles agrandies) ou <c>Auto</c>.
    /// En <c>Auto</c>, un poste utilisé de près (fenêtre desktop ou écran tactile) reste Compact ;
    /// un écran piloté de loin (télécommande) passe en Comfort.
    /// </summary>
    public static class ConfigUiScalePolicy
    {
        public const string Auto = "Auto";
        public const string Compact = "Compact";
        public const string Comfort = "Comfort";

        /// <summary>
        /// Échelle à appliquer, toujours <see cref="Compact"/> ou <see cref="Comfort"/>. Un réglage
        /// absent ou inconnu vaut <see cref="Auto"/>.
        /// </summary>
        public static string Resolve(string setting, bool operatedUpClose)
        {
            string reglage = Normalize(setting);
            if (reglage != Auto) return reglage;
            return operatedUpClose ? Compact : Comfort;
        }

        /// <summary>Libellé pour les logs : l'échelle retenue et d'où elle vient.</summary>
        public static string Describe(string setting, bool operatedUpClose)
        {
            string echelle = Resolve(setting, operatedUpClose);
            return Normalize(setting) == Auto
                ? $"{echelle} (Auto, {(operatedUpClose ? "utilisé de près" : "utilisé de loin")})"
                : $"{echelle} (réglage)";
        }

        /// <summary>Ramène le réglage à l'un des trois mots, sans tenir compte de la casse ni des espaces.</summary>
        private static string Normalize(string setting)
        {
            string probe = setting?.Trim();
            if (string.Equals(probe, Compact, StringComparison.OrdinalIgnoreCase)) return Compact;
            if (string.Equals(probe, Comfort, StringComparison.OrdinalIgnoreCase)) return Comfort;
            return Auto;
        }
    }
}
