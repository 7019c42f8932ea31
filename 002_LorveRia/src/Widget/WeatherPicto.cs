using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using LorveRia.Controller;
using LorsaRo.DTO.Weather;

namespace LorveRia.Widget
{
    /// <summary>
    /// Rendering policy for the weather pictograms: which asset to use and how it is
    /// recolored.
    /// </summary>
    public static class WeatherPicto
    {
        public const string AttrPictoSet = "pictoset";
        public const string AttrPictoAnim = "pictoanim";

        /// <summary>
        /// Nombre maximal d'images tintées gardées en cache avant balayage.
        /// </summary>
        private const int TintCacheMax = 256;

        /// <summary>
        /// Cache of the tinted SVG assets (as data URIs), keyed
        /// <c>relativePath + "|" + tintHex</c>.
        /// </summary>
        private static readonly ConcurrentDictionary<string, string> _tintedSvgCache =
            new ConcurrentDictionary<string, string>(StringComparer.Ordinal);

        /// <summary>
        /// True if the pictogram is asked to animate. Absent or empty attribute = static.
        /// Accepted values (case-insensitive): true/1/oui/yes.
        /// </summary>
        public static bool IsAnimationRequested(string rawPictoAnim)
        {
            if (string.IsNullOrEmpty(rawPictoAnim))
            {
                return false;
            }

            string v = rawPictoAnim.Trim().ToLowerInvariant();
            // Any other value, such as "false" or "no", means static.
            return v == "true" || v == "1" || v == "oui" || v == "yes";
        }

        /// <summary>
        /// Resolves the <c>pictoset</c> / <c>pictoanim</c> attributes of an element,
        /// then returns the asset path to display. Empty if there are no conditions.
        /// </summary>
        public static string ResolvePath(IDictionary<string, string> attrs, WeatherConditions conditions)
        {
            if (conditions == null)
            {
                return string.Empty;
            }

            string pictoSet = null;
            string pictoAnim = null;

            if (attrs != null)
            {
                attrs.TryGetValue(AttrPictoSet, out pictoSet);
                attrs.TryGetValue(AttrPictoAnim, out pictoAnim);
            }

            // The asset depends on the set, the animation flag, the condition code and NewImage.
            return WeatherPictoSet.ResolveImagePath(pictoSet, IsAnimationRequested(pictoAnim), conditions.Code, conditions.NewImage);
        }

        /// <summary>
        /// Ink color (hex <c>#rrggbb</c>) to apply to the in-picto shapes, or null for an
        /// untouched asset: when the set has no neutral color, or when the ink is not
        /// readable on the background.
        /// </summary>
        /// <param name="inkR">Ink RED channel.</param>
        /// <param name="inkG">Ink GREEN channel.</param>
        /// <param name="inkB">Ink BLUE channel.</param>
        /// <param name="backColorOrNull">Background RGB; null = white.</param>
        public static string ResolveTintHex(string pictoSet, byte inkR, byte inkG, byte inkB, byte[] backColorOrNull)
        {
            if (WeatherPictoSet.GetNeutralColorTokens(pictoSet) == null)
            {
                return null;
            }

            // With no background, or fewer than three bytes, readability is checked against white.
            byte backR = 255;
            byte backG = 255;
            byte backB = 255;

            if (backColorOrNull != null && backColorOrNull.Length >= 3)
            {
                backR = backColorOrNull[0];
                backG = backColorOrNull[1];
                backB = backColorOrNull[2];
            }

            // Returning null keeps the original asset colours when the ink would not stand out
            // from the background.
            if (!ColorController.IsInkReadableOn(inkR, inkG, inkB, backR, backG, backB))
            {
                return null;
            }

            // Example: ink 255,128,0 gives "#ff8000".
            return string.Format(CultureInfo.InvariantCulture, "#{0:x2}{1:x2}{2:x2}", inkR, inkG, inkB);
        }

        /// <summary>
        /// Read the set from a raw <c>attributes</c> dictionary and resolve the ink color.
        /// </summary>
        public static string ResolveTintHex(IDictionary<string, string> attrs, byte inkR, byte inkG, byte inkB, byte[] backColorOrNull)
        {
            return ResolveTintHex(GetPictoSet(attrs), inkR, inkG, inkB, backColorOrNull);
        }

        /// <summary>
        /// Read the <c>pictoset</c> attribute, or null if absent.
        /// </summary>
        public static string GetPictoSet(IDictionary<string, string> attrs)
        {
            string pictoSet = null;
            if (attrs != null)
            {
                attrs.TryGetValue(AttrPictoSet, out pictoSet);
            }

            return pictoSet;
        }

        /// <summary>
        /// Rewrites the in-picto fill/stroke colors, as string copy.
        /// </summary>
        /// <remarks>
        /// Replaces only the markers of the colors declared neutral by the set (see
        /// <see cref="WeatherPictoSet.GetNeutralColorTokens"/>); an unknown set leaves the
        /// asset untouched.
        /// </remarks>
        /// <returns>The tinted copy, or the original string if not applicable.</returns>
        public static string ApplyTint(string svgText, string pictoSet, string tintHex)
        {
            if (string.IsNullOrEmpty(svgText) || string.IsNullOrEmpty(tintHex))
            {
                return svgText;
            }

            string[] tokens = WeatherPictoSet.GetNeutralColorTokens(pictoSet);
            if (tokens == null)
            {
                return svgText;
            }

            // Tokens are regex-escaped, so a colour such as "#000" matches literally.
            string tokenPattern = string.Join("|", Array.ConvertAll(tokens, Regex.Escape));
            // Only a fill or stroke value in double quotes that equals a neutral token exactly,
            // ignoring case, is replaced. Other colours, single-quoted values and style properties
            // stay as they are.
            return Regex.Replace(
                svgText,
                "(?<attr>\\b(?:fill|stroke)\\s*=\\s*\")(?:" + tokenPattern + ")(?<fin>\")",
                "${attr}" + tintHex + "${fin}",
                RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// ApplyTint variant that reads the set from a raw <c>attributes</c> dictionary.
        /// </summary>
        public static string ApplyTint(string svgText, IDictionary<string, string> attrs, string tintHex)
        {
            return ApplyTint(svgText, GetPictoSet(attrs), tintHex);
        }

        /// <summary>
        /// Déduit le cycle d'animation d'un SVG animé, en millisecondes : ppcm des
        /// durées <c>dur=</c> trouvées.
        /// </summary>
        /// <param name="svgText">Texte SVG de l'animation. Null ou vide → 0.</param>
        /// <returns><c>cycleMs</c> applicable, ou 0 si l'animation n'a aucun <c>dur=</c>.</returns>
        public static int GetAnimationCycleMs(string svgText)
        {
            if (string.IsNullOrEmpty(svgText))
            {
                return 0;
            }

            int cycle = 0;
            // A dur attribute must start the text or follow whitespace, so names such as
            // "data-dur" are skipped. A value with no unit is read as seconds.
            foreach (Match match in Regex.Matches(
                svgText,
                "(?<=^|[\\s])dur\\s*=\\s*\"\\s*(?<v>[0-9]*\\.?[0-9]+)\\s*(?<u>ms|s)?\\s*\"",
                RegexOptions.IgnoreCase))
            {
                if (!double.TryParse(
                        match.Groups["v"].Value,
                        NumberStyles.Float,
                        CultureInfo.InvariantCulture,
                        out double durValue))
                {
                    continue;
                }

                // Example: "0.4s" gives 400 ms, and "250ms" gives 250.
                int durMs = match.Groups["u"].Value.Equals("ms", StringComparison.OrdinalIgnoreCase)
                    ? (int)Math.Round(durValue)
                    : (int)Math.Round(durValue * 1000d);

                // Zero or rounded-to-zero durations are ignored so they cannot make the cycle
                // zero.
                if (durMs <= 0)
                {
                    continue;
                }

                // The cycle is the least common multiple, so every animation restarts together.
                // For example, 1500 and 2000 give 6000 ms.
                cycle = cycle == 0 ? durMs : Ppcm(cycle, durMs);
            }

            return cycle;
        }

        /// <summary>
        /// Combinaison (ppcm) de deux cycles, pour la consommation alignée des animations.
        /// </summary>
        public static int CombineCycles(int a, int b)
        {
            return Ppcm(a, b);
        }

        private static int Ppcm(int a, int b)
        {
            int gcd = Pgcd(a, b);
            // Dividing before multiplying keeps the intermediate value smaller. A zero gcd (both
            // inputs 0) gives 0.
            return gcd == 0 ? 0 : (a / gcd) * b;
        }

        private static int Pgcd(int a, int b)
        {
            while (b != 0)
            {
                int t = b;
                b = a % b;
                a = t;
            }

            return a;
        }

        /// <summary>
        /// Extrait un triplet RGB d'un fragment <c>style="..."</c> (props CSS <c>color</c> /
        /// <c>background-color</c>), hex 3 ou 6 chiffres. Null si absent/illisible.
        /// </summary>
        /// <remarks>
        /// Les propriétés CSS personnalisées (var()) ne sont pas interprétées ici.
        /// </remarks>
        public static byte[] ExtractCssColor(string styleAttribute, string cssProperty)
        {
            if (string.IsNullOrEmpty(styleAttribute) || string.IsNullOrEmpty(cssProperty))
            {
                return null;
            }

            // The property must start the style or follow ';'. This way, asking for "color" does
            // not match the end of "background-color".
            Match m = Regex.Match(
                styleAttribute,
                @"(?:^|;)\s*" + Regex.Escape(cssProperty) + @"\s*:\s*#(?<hex>[0-9a-fA-F]{3}|[0-9a-fA-F]{6})\s*(?:;|$)",
                RegexOptions.IgnoreCase);

            if (!m.Success)
            {
                return null;
            }

            string hex = m.Groups["hex"].Value;
            if (hex.Length == 3)
            {
                // Three-digit hex is doubled per digit, so "#abc" becomes "aabbcc".
                hex = new string(new[]
                {
                    hex[0], hex[0], hex[1], hex[1], hex[2], hex[2]
                });
            }

            return new byte[]
            {
                Convert.ToByte(hex.Substring(0, 2), 16),
                Convert.ToByte(hex.Substring(2, 2), 16),
                Convert.ToByte(hex.Substring(4, 2), 16)
            };
        }

        /// <summary>
        /// SVG → data URI (base64), permettant le recolor sans toucher
        /// aux fichiers source.
        /// </summary>
        public static string BuildSvgDataUri(string svgText)
        {
            if (string.IsNullOrEmpty(svgText))
            {
                return string.Empty;
            }

            byte[] bytes = Encoding.UTF8.GetBytes(svgText);
            return "data:image/svg+xml;base64," + Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// URL du pictogramme à afficher ; si une tint s'applique, data URI du SVG tinté (mis en cache).
        /// </summary>
        /// <param name="relativePath">Chemin relatif au webroot</param>
        /// <param name="pictoSet">Valeur de l'attribut <c>pictoset</c></param>
        /// <param name="containerStyle">Style CSS du conteneur du widget</param>
        /// <param name="webRootPhysicalPath">Chemin physique du webroot</param>
        /// <param name="baseUrlSlash">URL de base (slash terminal inclus)</param>
        public static string BuildWebImageUrl(string relativePath, string pictoSet, string containerStyle, string webRootPhysicalPath, string baseUrlSlash)
        {
            // This plain URL is returned whenever tinting does not apply or fails.
            string rururl = (baseUrlSlash ?? string.Empty) + (relativePath ?? string.Empty).TrimStart('/');
            if (string.IsNullOrEmpty(relativePath) || string.IsNullOrEmpty(webRootPhysicalPath))
            {
                return rururl;
            }

            if (WeatherPictoSet.GetNeutralColorTokens(pictoSet) == null)
            {
                // set inconnu : pas de tint — rendu inchangé
                return rururl;
            }

            // No tint is applied unless the container style gives a hex text colour.
            byte[] color = ExtractCssColor(containerStyle, "color");
            if (color == null)
            {
                return rururl;
            }

            string tintHex = ResolveTintHex(pictoSet, color[0], color[1], color[2],
                ExtractCssColor(containerStyle, "background-color"));
            if (tintHex == null)
            {
                return rururl;
            }

            // The key holds the path and the ink, so each colour of one asset is cached
            // separately.
            string cacheKey = relativePath + "|" + tintHex;
            if (_tintedSvgCache.TryGetValue(cacheKey, out string cachedUri))
            {
                return cachedUri;
            }

            try
            {
                string physicalPath = Path.Combine(webRootPhysicalPath,
                    relativePath.TrimStart('/').Replace('/', Path.DirectorySeparatorChar));

                if (!File.Exists(physicalPath))
                {
                    return rururl;
                }

                string tinted = ApplyTint(File.ReadAllText(physicalPath), pictoSet, tintHex);
                string dataUri = BuildSvgDataUri(tinted);

                // Clearing the whole cache keeps its size bounded without tracking which entries
                // are oldest.
                if (_tintedSvgCache.Count >= TintCacheMax)
                {
                    _tintedSvgCache.Clear(); // balayage grossier
                }

                _tintedSvgCache[cacheKey] = dataUri;
                return dataUri;
            }
            catch (Exception e)
            {
                TracerLog.WriteLogError(e, "WeatherPicto.BuildWebImageUrl : " + relativePath);
                return rururl;
            }
        }
    }
}
