using System;
using SyleTia.Classes.Helper;

namespace SyleTia.Classes.Printer
{
    /// <summary>
    /// Source unique des metriques papier thermique : largeur d'impression en dots derivee de la largeur papier (mm),
    /// largeur CSS correspondante et pourcentage de remplissage du contenu (borne 50-100).
    /// </summary>
    public static class ThermalTicketMetrics
    {
        public const int DefaultFillPercent = 95;
        public const int MinFillPercent = 50;
        public const int MaxFillPercent = 100;

        /// <summary>
        /// Résolution de la tête d'impression thermique (dots par pouce).
        /// </summary>
        public const double ThermalHeadDpi = 203d;

        /// <summary>
        /// Largeur d'impression en dots : 576 au-delà de 64 mm de papier, sinon 384.
        /// </summary>
        public static int WidthDotsFromMm(int widthMm)
        {
            // Anything over 64 mm gives 576 dots. For example, 80 mm maps to 576 and 58 mm maps to
            // 384. Zero or a negative value also maps to 384.
            return widthMm > 64 ? 576 : 384;
        }

        /// <summary>Largeur CSS (96 px/in) du body correspondant à la largeur en dots.</summary>
        public static int CssBodyWidthPx(int targetWidthDots) => (int)Math.Round(targetWidthDots * 96d / ThermalHeadDpi);

        public static int ClampFillPercent(int pct)
        {
            if (pct < MinFillPercent) return MinFillPercent;
            if (pct > MaxFillPercent) return MaxFillPercent;
            return pct;
        }

        /// <summary>
        /// A setting of 40 is clamped to 50 and gives 0.5. A missing setting gives 95, which is
        /// 0.95.
        /// </summary>
        public static double FillFactor() => ClampFillPercent(SettingsHelper.AppSettings?.PrinterContentFillPercent ?? DefaultFillPercent) / 100d;
    }
}
