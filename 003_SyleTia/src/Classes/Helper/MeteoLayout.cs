using System;

namespace SyleTia.Classes.Helper
{
    /// <summary>Cellule météo (x/y/larg./haut.) calculée headless, sans aucune référence Avalonia.</summary>
    public readonly struct MeteoBox
    {
        /// <summary>
        /// Immutable rectangle in widget coordinates; values are not validated, so negative sizes
        /// pass through.
        /// </summary>
        public MeteoBox(double x, double y, double w, double h)
        {
            X = x;
            Y = y;
            W = w;
            H = h;
        }

        public double X { get; }
        public double Y { get; }
        public double W { get; }
        public double H { get; }
    }

    /// <summary>
    /// Calculs PURS de la mise en page du météo, isolés du rendu Avalonia pour être testés unitairement.
    /// </summary>
    public static class MeteoLayout
    {
        /// <summary>À partir de ce ratio h/l d’une cellule, la cellule est affichée en carte.</summary>
        public const double CardMinRatio = 0.9;
        /// <summary>Sous ce ratio h/l, on passe en mode ligne.</summary>
        public const double SideMinRatio = 0.28;
        /// <summary>Ratio large au‑delà duquel la météo s’expose en bandeau horizontal.</summary>
        public const double BandeauMinRatio = 5.0;
        /// <summary>Nombre de jours à partir duquel le premier jour est affiché en vedette.</summary>
        public const int HeroMinDays = 3;
        /// <summary>Le pictogramme ne peut pas occuper plus que ce ratio de la largeur de la cellule.</summary>
        public const double PictoMaxWidthRatio = 0.85;
        /// <summary>Plafond de ratio pris comme référence pour la taille de police commune à toutes les cellules.</summary>
        public const double CardReferenceMaxRatio = 1.5;
        /// <summary>Taille de police minimale absolue pour la lisibilité (px).</summary>
        public const double MinLegiblePx = 10.0;
        /// <summary>Fraction du corps en deçà de laquelle une ligne de détail n’est plus lisible.</summary>
        public const double MinLegibleRatio = 0.45;

        /// <summary>Ordre d’abandon des lignes de détail sous manque de place (texte descriptif d’abord, pluie ensuite, vent en dernier).</summary>
        public const string DetailText = "text";
        public const string DetailRain = "rain";
        public const string DetailWind = "wind";

        /// <summary>Mode d’affichage d’une cellule selon son ratio hauteur/largeur.</summary>
        public static MeteoCellMode ModeFor(double width, double height)
        {
            // Zero or negative width falls back to Card rather than dividing by zero.
            if (width <= 0) return MeteoCellMode.Card;
            var r = height / width;
            // Example: 100 wide by 90 high gives r = 0.9, so Card; 100 by 40 gives 0.4, Side; 100
            // by 20 gives 0.2, Row.
            if (r >= CardMinRatio) return MeteoCellMode.Card;
            if (r >= SideMinRatio) return MeteoCellMode.Side;
            return MeteoCellMode.Row;
        }

        /// <summary>Le jour <paramref name="index"/> (index 0 = aujourd’hui) est‑il mis en vedette ?</summary>
        public static bool IsHero(int days, int index) => index == 0 && (days == 1 || days >= HeroMinDays);

        /// <summary>Ratio large : météo exposée en bandeau horizontal.</summary>
        public static bool IsBandeau(double width, double height, bool horizontal) =>
            horizontal && height > 0 && width / height >= BandeauMinRatio;

        /// <summary>Hauteur retenue pour le titre de la zone météo. Le titre est une zone à part
        /// (ne vole pas la place des cartes) et scale avec la taille de texte du widget, plafonné à 20 % de la hauteur.</summary>
        public static double TitleHeight(double widgetHeight, double fontSize, bool horizontal)
        {
            // Plancher dépendant de l’orientation.
            var floor = Math.Max(fontSize * 1.6, widgetHeight * (horizontal ? 0.13 : 0.07));
            // The 20 % cap beats the floor: at height 100 with font 16 the floor is 25.6, but 20
            // is returned.
            return Math.Max(0, Math.Min(widgetHeight * 0.2, floor));
        }

        /// <summary>Découpe la zone en <paramref name="days"/> cellules (gaps compris), sans aucune référence
        /// Avalonia. Widget horizontal ⇒ cellules côte à côte sur la largeur ; sinon en pile sur la hauteur.
        /// Avec ≥ <see cref="HeroMinDays"/> jours, le premier est en VEDETTE (deux fois plus large),
        /// les autres se partagent le reste.</summary>
        public static System.Collections.Generic.IReadOnlyList<MeteoBox> SplitCells(MeteoBox area, int days, bool horizontal, double gap)
        {
            var cells = new System.Collections.Generic.List<MeteoBox>();
            // Zero or negative day counts give an empty list, never an exception.
            if (days <= 0) return cells;
            bool hero = days >= HeroMinDays;
            // Example: 4 days over width 500 with gap 10: 5 units, 4 gaps, unit = (500 - 40) / 5 =
            // 92; the hero is 92 * 2 + 10 = 194.
            int units = hero ? days + 1 : days;     // le héros compte double
            // With a hero there is one gap more than days - 1, because the hero absorbs one
            // internal gap in its own width.
            int gaps = hero ? days : days - 1;      // gaps entre les cellules
            double total = horizontal ? area.W : area.H;
            // Clamped at 0 so the gaps alone exceeding the area never yield negative cell sizes.
            double unit = Math.Max(0, (total - gap * gaps) / units);
            double cursor = horizontal ? area.X : area.Y;
            for (int i = 0; i < days; i++)
            {
                // The hero spans two units plus the gap between them, so every later cell stays
                // aligned on the unit grid.
                double size = hero && i == 0 ? unit * 2 + gap : unit;
                cells.Add(horizontal
                    ? new MeteoBox(cursor, area.Y, size, area.H)
                    : new MeteoBox(area.X, cursor, area.W, size));
                cursor += size + gap;
            }
            return cells;
        }

        /// <summary>Facteur d’échelle (0..inf) qui fait tenir un bloc de taille naturelle needWidth×needHeight
        /// dans une boîte boxWidth×boxHeight, sans jamais produire de valeur négative.</summary>
        public static double ScaleFor(double needWidth, double needHeight, double boxWidth, double boxHeight)
        {
            // A zero or negative natural size places no constraint on that axis.
            double sx = needWidth > 0 ? boxWidth / needWidth : double.PositiveInfinity;
            double sy = needHeight > 0 ? boxHeight / needHeight : double.PositiveInfinity;
            // If both axes are unconstrained the result is +Infinity; negative box sizes clamp to
            // 0.
            return Math.Max(0, Math.Min(sx, sy));
        }

        /// <summary>Facteur commun à plusieurs cellules : le plus petit (la plus contrainte dicte la taille), 1 par défaut.</summary>
        public static double CommonScale(System.Collections.Generic.IEnumerable<double> scales)
        {
            var s = double.PositiveInfinity;
            // A null or empty sequence leaves s at +Infinity, which maps to 1.
            if (scales != null) foreach (var v in scales) if (v < s) s = v;
            // NaN compares false with <, so it only lands here if it was the first value and
            // nothing smaller followed.
            return (double.IsPositiveInfinity(s) || double.IsNaN(s)) ? 1.0 : s;
        }

        /// <summary>Taille bornée du pictogramme par cellule : toujours ≤ hauteur dispo ET ≤ largeur de cellule × <see cref="PictoMaxWidthRatio"/>.</summary>
        public static double PictoSize(double cellWidth, double availableHeight) =>
            Math.Max(0, Math.Min(availableHeight, cellWidth * PictoMaxWidthRatio));

        /// <summary>Plancher de lisibilité du corps des détails.</summary>
        public static double MinLegibleDetailSize(double fontSize) => Math.Max(MinLegiblePx, fontSize * MinLegibleRatio);

        /// <summary>Prochaine ligne de détail à abandonner, ou <c>null</c> si plus rien à abandonner.</summary>
        public static string NextDetailToDrop(bool textShown, bool rainShown, bool windShown)
        {
            if (textShown) return DetailText;
            // With text gone, rain is dropped before wind; once rain is gone, wind goes last, then
            // null ends the shedding.
            if (!rainShown) return windShown ? DetailWind : null;
            return DetailRain;
        }

        /// <summary>La jauge de température n’est affichée qu’à partir de <see cref="HeroMinDays"/> jours.</summary>
        public static bool ShowRangeBar(int days) => days >= HeroMinDays;

        /// <summary>Fractions gauche+largeur (dans [0..1]) d’une jauge de température sur la plage globale
        /// [<paramref name="min"/>..<paramref name="max"/>], identique pour toutes les cellules.
        /// Retourne false si la plage ou l’intervalle est invalide.</summary>
        public static bool RangeFractions(double low, double high, double min, double max, out double left, out double width)
        {
            left = 0;
            width = 0;
            // A flat or inverted global range, or high below low, is rejected with both outputs
            // left at 0.
            if (!(max > min) || high < low) return false;
            double span = max - min;
            left = Math.Max(0, Math.Min(1, (low - min) / span));
            // Width is capped at 1 - left so the bar never overflows the track. Example: min 0,
            // max 20, low 5, high 15 gives left 0.25 and width 0.5.
            width = Math.Max(0, Math.Min(1 - left, (high - low) / span));
            return true;
        }
    }
}
