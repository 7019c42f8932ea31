namespace LorsaRo.DTO.Weather
{
    /// <summary>How the weather block resolves its condition icon.
    /// One allow-list shared by the page that edits the layout and the page
    /// that renders it: both read from here so the two can never disagree
    /// about what a picto set is.</summary>
    public static class WeatherPictoSet
    {
        /// <summary>The generic static PNG per weather condition
        /// (<i>Images/weather/sunny.png</i> ...), selected by the empty value.</summary>
        public const string Legacy = "";

        /// <summary>Picto set given to newly created weather blocks.</summary>
        public const string CreationDefault = "fill";

        /// <summary>Root of the Meteocons tree:
        /// <i>Images/weather/meteocons/{set}/{static|anim}/{Meteocons name}.svg</i>.</summary>
        private const string MeteoconsRoot = "Images/weather/meteocons";

        /// <summary>One picto set option: its value and the resource key of its
        /// label in the editing page.</summary>
        public sealed class PictoSetOption
        {
            internal PictoSetOption(string value, string labelKey)
            {
                Value = value;
                LabelKey = labelKey;
            }

            /// <summary>The picto set value.</summary>
            public string Value { get; private set; }

            /// <summary>The writing page resource key of the combo label.</summary>
            public string LabelKey { get; private set; }
        }

        /// <summary>
        /// Order here is the order the choices appear in the editing page; each Value must also be
        /// in KnownSets or it normalizes to Legacy.
        /// </summary>
        public static readonly PictoSetOption[] Options = new[]
        {
            new PictoSetOption(Legacy, "PictoSetLegacy"),
            new PictoSetOption(CreationDefault, "PictoSetFill"),
            new PictoSetOption("flat", "PictoSetFlat"),
            new PictoSetOption("line", "PictoSetLine"),
            new PictoSetOption("mono", "PictoSetMono"),
        };

        /// <summary>The known picto sets: the empty value (= Legacy), + the
        /// Meteocons sets. Anything outside renders as the Legacy png.</summary>
        public static readonly string[] KnownSets = new[] { Legacy, CreationDefault, "flat", "line", "mono" };

        /// <summary>Relative image path the rendering page hands to <c>&lt;img src&gt;</c>
        /// for one weather condition.
        /// <list type="bullet">
        /// <item><see cref="Legacy"/> (or any unknown value) → <paramref name="legacyImagePath"/>
        /// unchanged.</item>
        /// <item>A Meteocons picto set → the .svg matching the condition, in the
        /// <i>static</i> or <i>anim</i> subfolder depending on <paramref name="animated"/>.</item>
        /// </list></summary>
        public static string ResolveImagePath(string pictoSet, bool animated, string code, string legacyImagePath)
        {
            // Normalizing first means a null, blank or misspelled set always takes the PNG path
            // rather than building a missing SVG path.
            string chosen = Normalize(pictoSet);
            if (chosen == Legacy)
            {
                return legacyImagePath ?? string.Empty;
            }

            // An animatable set serves its "anim" animated-SVG subfolder when the
            // page wants animation; every other combination falls back to "static".
            string variant = animated && IsAnimatable(chosen) ? "anim" : "static";
            // Example: set "Fill", animated, code "804" gives
            // "Images/weather/meteocons/fill/anim/overcast.svg".
            return $"{MeteoconsRoot}/{chosen}/{variant}/{GetMeteoconsName(code)}.svg";
        }

        /// <summary>Whether <paramref name="pictoSet"/> offers an animated
        /// subfolder for ResolveImagePath to pick: any non-empty set.</summary>
        public static bool IsAnimatable(string pictoSet)
        {
            // Callers pass a normalized value, so every Meteocons set counts as animatable and
            // only Legacy does not.
            return !string.IsNullOrEmpty(pictoSet);
        }

        /// <summary>Tint tokens the mono set's SVGs carry. Null for any other
        /// picto set.</summary>
        public static string[] GetNeutralColorTokens(string pictoSet)
        {
            // Returns a new array on each call, so callers may alter it.
            return Normalize(pictoSet) == "mono"
                ? new[] { "currentColor", "black" }
                : null;
        }

        /// <summary>The known set <paramref name="pictoSet"/> resolves to: a case-
        /// insensitive member of <see cref="KnownSets"/>, or <see cref="Legacy"/>
        /// for the empty value and anything unknown. Shared by both pages so no
        /// caller compares space-insensitively or case-sensitively on its own.</summary>
        public static string Normalize(string pictoSet)
        {
            if (string.IsNullOrEmpty(pictoSet))
            {
                return Legacy;
            }

            // Trimming and lowering make " Mono " and "MONO" resolve to "mono". The returned
            // string is always the KnownSets instance, never the caller's.
            string candidate = pictoSet.Trim().ToLowerInvariant();
            for (int i = 0; i < KnownSets.Length; i++)
            {
                if (string.Equals(KnownSets[i], candidate, System.StringComparison.Ordinal))
                {
                    return KnownSets[i];
                }
            }

            return Legacy;
        }

        /// <summary>The Meteocons file name (without .svg) for the
        /// OpenWeatherMap code shown in <c>WeatherConditions.Code</c>;
        /// "clear-day" when the code is not a number or not mapped.</summary>
        public static string GetMeteoconsName(string code)
        {
            int owmCode;
            // Null, empty or non-numeric codes fall back to "clear-day".
            if (!int.TryParse(code, out owmCode))
            {
                return "clear-day";
            }

            if (owmCode >= 200 && owmCode < 300) return "thunderstorms-rain";
            if (owmCode >= 300 && owmCode < 500) return "drizzle";
            if (owmCode >= 500 && owmCode < 600) return "rain";
            if (owmCode >= 600 && owmCode < 700) return "snow";
            if (owmCode >= 700 && owmCode < 800) return "fog";
            if (owmCode == 800) return "clear-day";
            if (owmCode == 801) return "partly-cloudy-day";                      // artistic liberty: cloudy + sun
            if (owmCode == 802 || owmCode == 803) return "cloudy";
            if (owmCode == 804) return "overcast";
            // Tested before the 900 to 903 band; the two tests do not overlap, so their order
            // changes nothing.
            if (owmCode == 905 || owmCode >= 951) return "wind";
            if (owmCode >= 900 && owmCode <= 903) return "wind";                 // extreme-weather band
            if (owmCode == 904) return "clear-day";
            // 906 maps to "snow" here but to "rainsun" in the PNG mapping, so the two icon styles
            // differ for this id.
            if (owmCode == 906) return "snow";
            return "clear-day";
        }
    }
}
