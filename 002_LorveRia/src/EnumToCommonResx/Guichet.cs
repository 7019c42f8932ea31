using System;
using System.Globalization;
using LorsaRo.Enums.Guichet;
using LorveRia.CommonResources;

namespace LorveRia.EnumToCommonResx
{
    /// <summary>Libellés des ressources communes pour les états de guichet.</summary>
    public static class Guichet
    {
        /// <summary>
        /// Libellé de l'état (valeur numérique de <see cref="GuichetState"/>) dans la culture
        /// courante ; une valeur qui n'est pas un nombre est rendue telle quelle.
        /// </summary>
        public static string GetStateGuichetString(object value)
        {
            string text = Convert.ToString(value, CultureInfo.InvariantCulture);
            if (!int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int state))
                return text;
            return ResourcePublicCaller.ResourceManager.GetString(((GuichetState)state).ToString(), CultureInfo.CurrentUICulture) ?? text;
        }
    }
}
