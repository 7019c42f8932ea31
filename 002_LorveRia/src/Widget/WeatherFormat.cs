using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace LorveRia.Widget
{
    /// <summary>
    /// Pure rendering policy for the weather widget: how a machine value becomes
    /// a display string.
    /// </summary>
    public static class WeatherFormat
    {
        public const string AttrFontGrowMax = "fontgrowmax";
        public const double DefaultFontGrowMax = 2d;
        public const double MinFontGrowMax = 1d;
        public const double MaxFontGrowMax = 4d;

        /// <summary>
        /// Keeps the unit on the same line as its number when the text wraps.
        /// </summary>
        private const string NoBreakSpace = "\u00A0";

        /// <summary>
        /// Leading "number | rest" matcher. Accepts a leading minus sign and both
        /// '.' and ',' as decimal separators (some feeds send comma, e.g. "17,5°C").
        /// </summary>
        private static readonly Regex LeadingNumber =
            new Regex(@"^\s*(-?\d+(?:[.,]\d+)?)\s*(.*)$", RegexOptions.CultureInvariant);

        /// <summary>
        /// Splits a value into its leading numeric part (if any) and the remaining
        /// text, so a DISPLAY string (e.g. <c>"17.5 °C"</c>, <c>"20.3mm"</c>) and a
        /// bare machine value (<c>"17.5"</c>) are both understood uniformly.
        /// </summary>
        public static void SplitValueUnit(string value, out string number, out string unit)
        {
            // When there is no leading number, number stays empty and unit holds the whole input,
            // or empty for null.
            number = string.Empty;
            unit = value ?? string.Empty;

            if (string.IsNullOrWhiteSpace(value))
            {
                return;
            }

            Match m = LeadingNumber.Match(value);
            if (!m.Success)
            {
                return;
            }

            number = m.Groups[1].Value;
            unit = m.Groups[2].Value.Trim();
        }

        /// <summary>
        /// Tries to read the leading number of a (possibly display-formatted) value.
        /// </summary>
        public static bool TryLeadingNumber(string value, out double number)
        {
            SplitValueUnit(value, out string numberPart, out _);
            // A comma separator becomes a dot before the invariant parse, so "17,5" reads as 17.5.
            return double.TryParse(numberPart.Replace(',', '.'), NumberStyles.Float,
                CultureInfo.InvariantCulture, out number);
        }

        /// <summary>
        /// Keeps only the leading number followed by a single <c>°</c>, dropping any
        /// text/unit. A non-numeric value is returned trimmed.
        /// </summary>
        public static string DegreesOnly(string value)
        {
            SplitValueUnit(value, out string numberPart, out _);

            if (!string.IsNullOrEmpty(numberPart))
            {
                // Any unit is dropped, so "17.5 °C" becomes "17.5°".
                return numberPart + "°";
            }

            return (value ?? string.Empty).Trim();
        }

        /// <summary>
        /// Display string made of the leading number and its unit, separated by a
        /// non-breaking space.
        /// </summary>
        /// <remarks>
        /// Accepts both a display string (<c>"17.5 °C"</c>) and a bare number
        /// (<c>"17.5"</c>) thanks to the shared <see cref="SplitValueUnit"/> split.
        /// A non-numeric value is returned trimmed.
        /// </remarks>
        public static string ValueWithUnit(string value)
        {
            SplitValueUnit(value, out string numberPart, out string unitPart);

            if (string.IsNullOrEmpty(numberPart))
            {
                return (value ?? string.Empty).Trim();
            }

            // A bare number such as "17.5" is returned without a trailing space.
            return string.IsNullOrEmpty(unitPart) ? numberPart : numberPart + NoBreakSpace + unitPart;
        }

        /// <summary>
        /// Parses the precipitation amount (machine value, invariant culture) and writes
        /// it as "0.#" in the display culture. An unparseable value is returned as is.
        /// </summary>
        public static string FormatPrecipitation(string machineValue, CultureInfo culture)
        {
            if (double.TryParse(machineValue, NumberStyles.Float,
                CultureInfo.InvariantCulture, out double v))
            {
                // One decimal at most: "2.345" gives "2.3" in English and "2,3" in French, while
                // "0.0" gives "0". A null culture falls back to the current culture.
                return v.ToString("0.#", culture ?? CultureInfo.CurrentCulture);
            }

            return machineValue ?? string.Empty;
        }

        /// <summary>
        /// Parses the <c>fontgrowmax</c> attribute raw string into the clamped
        /// [1..4] value. Invariant culture on purpose: the value comes from HTML
        /// markup (<c>2.5</c>), never from a culture-dependent display string.
        /// Missing/unparseable/NaN/∞ input falls back to the default.
        /// </summary>
        public static double ParseFontGrowMax(string raw)
        {
            if (string.IsNullOrWhiteSpace(raw) ||
                !double.TryParse(raw.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double v) ||
                double.IsNaN(v) || double.IsInfinity(v))
            {
                return DefaultFontGrowMax;
            }

            // Example: 0.5 becomes 1, 9 becomes 4, and 2.5 stays 2.5.
            return Math.Max(MinFontGrowMax, Math.Min(MaxFontGrowMax, v));
        }
    }
}
