using System;
using System.Collections.Generic;
using System.Globalization;

namespace LorveRia.Layout
{
    /// <summary>
    /// Transformation calculée entre le design (largeur/hauteur Conf* du
    /// .cshtml avant adaptation) et la surface réelle.
    /// </summary>
    public sealed class LayoutTransform
    {
        /// <summary>Coefficient horizontal c_x = cibleW / designW.</summary>
        public double CoeffX { get; }

        /// <summary>Coefficient vertical c_y = cibleH / designH.</summary>
        public double CoeffY { get; }

        /// <summary>Décalage horizontal (bandes), 0 en StretchToFill.</summary>
        public double OffsetX { get; }

        /// <summary>Décalage vertical (bandes), 0 en StretchToFill.</summary>
        public double OffsetY { get; }

        /// <summary>Largeur cible (surface dispo.), borne de clampage.</summary>
        public double TargetWidth { get; }

        /// <summary>Hauteur cible (surface dispo.), borne de clampage.</summary>
        public double TargetHeight { get; }

        /// <summary>Vrai si les coefficients X et Y diffèrent (changement de ratio).</summary>
        public bool AspectChanged { get; }

        /// <summary>Vrai si la transformation est l'identité (rien à adapter).</summary>
        public bool IsIdentity { get; }

        /// <summary>Coefficient uniforme appliqué aux grandeurs isotropes (§3.3) =
        /// min(c_x, c_y) — évite qu'un rayon/une bordure se déforme suivant un axe.</summary>
        public double MinCoeff => Math.Min(CoeffX, CoeffY);

        internal LayoutTransform(double coeffX, double coeffY, double offsetX, double offsetY,
            double targetWidth, double targetHeight, bool aspectChanged, bool isIdentity)
        {
            CoeffX = coeffX;
            CoeffY = coeffY;
            OffsetX = offsetX;
            OffsetY = offsetY;
            TargetWidth = targetWidth;
            TargetHeight = targetHeight;
            AspectChanged = aspectChanged;
            IsIdentity = isIdentity;
        }
    }

    /// <summary>
    /// Adaptateur de layout natif AlriTor.
    ///
    /// <para>Calcule c_x = cibleWidth/designWidth, c_y = cibleHeight/designHeight
    /// et transforme les styles d'ÉLÉMENTS RACINE (§3.3) de façon EXPLICITE,
    /// clé à clé — jamais un scale récursif sur les enfants.</para>
    ///
    /// <para>Pur calcul de styles : aucune dépendance UI.</para>
    /// </summary>
    public static class LayoutAdapter
    {
        /// <summary>§3.5 — en-dessous de ce seuil la géométrie est jugée
        /// invalide (Conf* non lus, fenêtre non mesurée ou minimisée) : on
        /// n'adapte PAS un layout invalide.</summary>
        public const double MinValidDip = 32.0;

        /// <summary>Plancher de lisibilité des textes (défaut §3.4 conservateur),
        /// uniquement en mode adapté (non-identité).</summary>
        public const double MinReadableFontDip = 8.0;

        /// <summary>Tag interne d'idempotence : posé sur les styles adaptés pour
        /// qu'une ré-exécution sur les MÊMES styles reste un no-op.</summary>
        public const string AdaptedMarkerKey = "--belvario-adapted";

        /// <summary>
        /// Coefficients within 0.001 count as equal. For example, 1920 to 1921 gives cx ≈ 1.0005,
        /// which is treated as identity.
        /// </summary>
        private const double CoeffEpsilon = 0.001;

        // Bornes min/max de dimension, multipliées par le coefficient de leur axe.
        private static readonly string[] KeysSizeXSecondary = { "max-width", "min-width" };
        private static readonly string[] KeysSizeYSecondary = { "max-height", "min-height" };
        private static readonly string[] KeysUniform =
        {
            "border-radius", "border-width", "margin", "padding", "letter-spacing"
        };

        /// <summary>
        /// Calcule la transformation design → surface. <paramref name="designWidth"/>
        /// et <paramref name="designHeight"/> sont les tailles Conf* d'ORIGINE
        /// (.cshtml) : le calcul se fait toujours depuis les tailles d'origine,
        /// jamais depuis des tailles déjà adaptées.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">si design ou cible
        /// inférieurs à <see cref="MinValidDip"/> (garde §3.5).</exception>
        public static LayoutTransform ComputeTransform(double designWidth, double designHeight,
            double targetWidth, double targetHeight, LayoutFitStrategy strategy)
        {
            // NaN fails every comparison, so it is tested explicitly. Infinity still passes this
            // check.
            if (double.IsNaN(designWidth) || double.IsNaN(designHeight)
                || designWidth < MinValidDip || designHeight < MinValidDip)
            {
                throw new ArgumentOutOfRangeException(nameof(designWidth),
                    string.Format(CultureInfo.InvariantCulture,
                        "Design invalide ({0}x{1}) — minimum {2}.", designWidth, designHeight, MinValidDip));
            }
            // Sizes below 32 are rejected with an exception rather than clamped. Callers must
            // defer adaptation until the surface has real dimensions.
            if (double.IsNaN(targetWidth) || double.IsNaN(targetHeight)
                || targetWidth < MinValidDip || targetHeight < MinValidDip)
            {
                throw new ArgumentOutOfRangeException(nameof(targetWidth),
                    string.Format(CultureInfo.InvariantCulture,
                        "Cible invalide ({0}x{1}) — minimum {2} (garde A-AVA-125 : différer le build, ne pas adapter).",
                        targetWidth, targetHeight, MinValidDip));
            }

            var cx = targetWidth / designWidth;
            var cy = targetHeight / designHeight;
            // Example: design 1920x1080 on 1280x1024 gives cx ≈ 0.667 and cy ≈ 0.948, so
            // aspectChanged is true.
            bool aspectChanged = Math.Abs(cx - cy) > CoeffEpsilon;

            double offsetX = 0;
            double offsetY = 0;

            // Same example in Fit: uniform ≈ 0.667, offsetX = (1280 − 1280) / 2 = 0 and offsetY =
            // (1024 − 720) / 2 = 152. That centers the content with 152 px bands above and below.
            if (strategy == LayoutFitStrategy.Fit && aspectChanged)
            {
                var uniform = Math.Min(cx, cy);
                offsetX = (targetWidth - designWidth * uniform) / 2.0;
                offsetY = (targetHeight - designHeight * uniform) / 2.0;
                cx = uniform;
                cy = uniform;
            }

            // Exact zero offsets are required. A Fit with a tiny ratio difference still counts as
            // non-identity when it produces offsets.
            bool isIdentity = Math.Abs(cx - 1.0) <= CoeffEpsilon && Math.Abs(cy - 1.0) <= CoeffEpsilon
                              && offsetX == 0.0 && offsetY == 0.0;

            return new LayoutTransform(cx, cy, offsetX, offsetY, targetWidth, targetHeight, aspectChanged, isIdentity);
        }

        /// <summary>
        /// Adapte les styles des éléments racine (§3.3) selon la transformation.
        /// Modifie <paramref name="styles"/> en place. <b>No-op si l'entrée porte
        /// déjà le marqueur <see cref="AdaptedMarkerKey"/></b>. En identité,
        /// aucune géométrie changée mais le marqueur est posé pour l'idempotence.
        /// Retourne vrai si le marqueur a été posé.
        /// </summary>
        public static bool AdaptStyles(IDictionary<string, string> styles, LayoutTransform transform)
        {
            if (styles == null || transform == null)
            {
                return false;
            }
            // Any value under the marker key blocks adaptation. Styles must be rebuilt from the
            // original design values before they can be adapted again for a new size.
            if (styles.ContainsKey(AdaptedMarkerKey))
            {
                return false;
            }

            if (!transform.IsIdentity)
            {
                // Positions and sizes use their own axis coefficient. Radii, spacing and fonts use
                // MinCoeff so that they stay isotropic.
                AdaptAxis(styles, "left", "width", transform.CoeffX, transform.OffsetX);
                AdaptAxis(styles, "top", "height", transform.CoeffY, transform.OffsetY);

                ScaleKeys(styles, KeysSizeXSecondary, transform.CoeffX, 0);
                ScaleKeys(styles, KeysSizeYSecondary, transform.CoeffY, 0);

                foreach (var key in KeysUniform)
                {
                    ScaleAllPxTokens(styles, key, transform.MinCoeff);
                }

                ScaleFontSize(styles, transform.MinCoeff);
                // Clamping comes last, so it bounds values that are already scaled and offset.
                ClampToTarget(styles, transform.TargetWidth, transform.TargetHeight);
            }

            // The marker is also set in identity, so a later call with a different transform is
            // still refused.
            styles[AdaptedMarkerKey] = "1";
            return true;
        }

        // left/width (ou top/height) : la position et le bord opposé (pos+taille)
        // sont transformés et arrondis séparément, la taille en est déduite —
        // les bords adaptés restent ainsi cohérents (§3.3). En Fit, l'offset de
        // bande s'ajoute aux positions.
        private static void AdaptAxis(IDictionary<string, string> styles, string posKey, string sizeKey,
            double coeff, double offset)
        {
            bool hasPos = TryGetPx(styles, posKey, out var pos);
            bool hasSize = TryGetPx(styles, sizeKey, out var size);

            if (hasPos && hasSize)
            {
                // Example with coeff 0.5: pos 11 and size 15 give newPos = round(5.5) = 6 and
                // newEnd = round(13) = 13, so size is 7. Scaling the size alone would give 8 and
                // push the right edge to 14.
                var newPos = Round(pos * coeff + offset);
                var newEnd = Round((pos + size) * coeff + offset);
                styles[posKey] = FormatPx(newPos);
                // The width is never negative, even if rounding reverses the two edges.
                styles[sizeKey] = FormatPx(Math.Max(0, newEnd - newPos));
            }
            else
            {
                if (hasPos)
                {
                    styles[posKey] = FormatPx(Round(pos * coeff + offset));
                }
                if (hasSize)
                {
                    // No offset is added to a size. Offsets only shift positions.
                    styles[sizeKey] = FormatPx(Round(size * coeff));
                }
            }
        }

        // Multiplication simple pour les couples max-*/min-*.
        private static void ScaleKeys(IDictionary<string, string> styles, string[] keys, double coeff, double offset)
        {
            foreach (var key in keys)
            {
                if (TryGetPx(styles, key, out var value))
                {
                    styles[key] = FormatPx(Round(value * coeff + offset));
                }
            }
        }

        // font-size avec plancher de lisibilité §3.4 : appliqué seulement en
        // réduction, et seulement si la taille d'origine était au-dessus du plancher.
        private static void ScaleFontSize(IDictionary<string, string> styles, double coeff)
        {
            if (!TryGetPx(styles, "font-size", out var value))
            {
                return;
            }
            var scaled = value * coeff;
            // Example: 12px at 0.5 gives 6, which is raised to 8. A font that was already 6px at
            // 0.5 stays at 3, because the floor only protects text that started out readable.
            if (coeff < 1.0 && scaled < MinReadableFontDip && value >= MinReadableFontDip)
            {
                scaled = MinReadableFontDip;
            }
            // FormatPx rounds to whole pixels, so 10.6 becomes "11px".
            styles["font-size"] = FormatPx(scaled);
        }

        // border-radius/border-width/margin/padding/letter-spacing : chaque
        // composante px est scalée par le coefficient uniforme min(c_x, c_y) (§3.3).
        private static void ScaleAllPxTokens(IDictionary<string, string> styles, string key, double coeff)
        {
            if (!styles.TryGetValue(key, out var raw) || string.IsNullOrWhiteSpace(raw))
            {
                return;
            }
            // Only space separates tokens. A value like "calc(10px + 2px)" splits into pieces that
            // do not parse and are kept as is.
            var tokens = raw.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            bool changed = false;
            for (int i = 0; i < tokens.Length; i++)
            {
                // Tokens without a px value, such as "auto" or "1em", are left unchanged. A bare
                // number like "0" parses and becomes "0px".
                if (TryParsePx(tokens[i], out var value))
                {
                    tokens[i] = FormatPx(value * coeff);
                    changed = true;
                }
            }
            if (changed)
            {
                styles[key] = string.Join(" ", tokens);
            }
        }

        // Clampe les dimensions adaptées à la surface cible (§3.5) : jamais de
        // dimension supérieure à la surface, ni de position hors surface.
        private static void ClampToTarget(IDictionary<string, string> styles, double targetW, double targetH)
        {
            ClampAxis(styles, "left", "width", targetW);
            ClampAxis(styles, "top", "height", targetH);
        }

        private static void ClampAxis(IDictionary<string, string> styles, string posKey, string sizeKey, double bound)
        {
            bool hasSize = TryGetPx(styles, sizeKey, out var size);
            // Example: bound 1280 and width 1400 give width 1280, so any left value is then
            // clamped to 0.
            if (hasSize && size > bound)
            {
                size = bound;
                styles[sizeKey] = FormatPx(size);
            }
            if (TryGetPx(styles, posKey, out var pos))
            {
                // Without a size, the position may reach the bound itself. With a size, the
                // element must fit entirely inside.
                var maxPos = hasSize ? bound - size : bound;
                // Negative positions are pulled up to 0, so elements that start partly off-screen
                // are moved onto the surface.
                var clampedPos = Math.Min(Math.Max(0, pos), Math.Max(0, maxPos));
                if (clampedPos != pos)
                {
                    styles[posKey] = FormatPx(clampedPos);
                }
            }
        }

        private static bool TryGetPx(IDictionary<string, string> styles, string key, out double value)
        {
            value = 0;
            return styles.TryGetValue(key, out var raw) && TryParsePx(raw, out value);
        }

        // Tolère "48.0px", "48px", "48".
        private static bool TryParsePx(string raw, out double value)
        {
            value = 0;
            if (string.IsNullOrWhiteSpace(raw))
            {
                return false;
            }
            var trimmed = raw.Trim();
            if (trimmed.EndsWith("px", StringComparison.OrdinalIgnoreCase))
            {
                trimmed = trimmed.Substring(0, trimmed.Length - 2);
            }
            // Invariant culture, so "48.5" parses the same on any system locale. A comma decimal
            // such as "48,5" fails and the key is left untouched.
            return double.TryParse(trimmed, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        // Arrondi AwayFromZero.
        private static double Round(double value)
        {
            // Midpoint values round away from zero: 5.5 becomes 6 and −5.5 becomes −6. Banker's
            // rounding would give 6 and −6 too, but 4.5 would become 4 here instead of 5.
            return Math.Round(value, MidpointRounding.AwayFromZero);
        }

        private static string FormatPx(double value)
        {
            // All output is whole pixels with a "px" suffix, whatever the input unit was.
            return Round(value).ToString("0", CultureInfo.InvariantCulture) + "px";
        }
    }
}
