using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Text.RegularExpressions;
using PhoneNumbers;

namespace LorsaRo.Extensions
{
    /// <summary>
    /// String helpers shared by the libraries and the player: URL encoding, query strings, file
    /// names, numbers and phone numbers.
    /// </summary>
    public static class ExtensionString
    {
        public static string StrUrlEncode(this string val)
        {
            return val == null ? string.Empty : WebUtility.UrlEncode(val);
        }

        public static string StrUrlDecode(this string val)
        {
            return val == null ? string.Empty : WebUtility.UrlDecode(val);
        }

        /// <summary>
        /// Reads "a=1&amp;b=2" (a leading '?' is skipped) into a collection; a key without '=' gets
        /// an empty value. With urlDecode false, keys and values are kept as written.
        /// </summary>
        public static NameValueCollection ParseQueryString(this string query, bool urlDecode = true)
        {
            NameValueCollection nvc = new NameValueCollection(StringComparer.OrdinalIgnoreCase);
            if (string.IsNullOrEmpty(query))
                return nvc;
            foreach (string part in query.TrimStart('?').Split('&'))
            {
                if (part.Length == 0)
                    continue;
                int eq = part.IndexOf('=');
                string key = eq < 0 ? part : part.Substring(0, eq);
                string value = eq < 0 ? string.Empty : part.Substring(eq + 1);
                nvc.Add(urlDecode ? key.StrUrlDecode() : key, urlDecode ? value.StrUrlDecode() : value);
            }
            return nvc;
        }

        public static string ReplaceInvalidFileNameChars(this string val, string replacement)
        {
            if (val == null)
                return null;
            char[] invalid = Path.GetInvalidFileNameChars().Concat(new[] { '<', '>', ':', '"', '/', '\\', '|', '?', '*' }).ToArray();
            return string.Join(replacement ?? string.Empty, val.Split(invalid));
        }

        public static string RemoveInvalidFileNameChars(this string val)
        {
            return val.ReplaceInvalidFileNameChars(string.Empty);
        }

        public static string StrHTMLDecode(this string val)
        {
            return val == null ? string.Empty : WebUtility.HtmlDecode(val);
        }

        /// <summary>Replaces each doubled backslash by a single one.</summary>
        public static string ReplacDoubleBackbySingle(this string val)
        {
            if (val == null)
                return null;
            while (val.Contains("\\\\"))
                val = val.Replace("\\\\", "\\");
            return val;
        }

        /// <summary>
        /// Makes a relative file path of a server path or URL part: both slashes become the local
        /// separator, characters a file name cannot hold become '_', and leading separators go.
        /// </summary>
        public static string PathCleaning(this string val)
        {
            if (string.IsNullOrEmpty(val))
                return val;
            char sep = Path.DirectorySeparatorChar;
            char[] invalid = Path.GetInvalidFileNameChars().Concat(new[] { '<', '>', ':', '"', '|', '?', '*' }).ToArray();
            var cleaned = new System.Text.StringBuilder(val.Length);
            foreach (char c in val)
            {
                if (c == '/' || c == '\\')
                    cleaned.Append(sep);
                else
                    cleaned.Append(invalid.Contains(c) ? '_' : c);
            }
            return cleaned.ToString().TrimStart(sep);
        }

        /// <summary>Replaces every occurrence of search, whatever its case.</summary>
        public static string ReplaceInsensitive(this string val, string search, string replacement)
        {
            if (string.IsNullOrEmpty(val) || string.IsNullOrEmpty(search))
                return val;
            return val.Replace(search, replacement ?? string.Empty, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A control name made of an id: letters, digits and '_' only, never starting with a digit
        /// ("1-zone" gives "_1_zone").
        /// </summary>
        public static string AsWPFName(this string val)
        {
            if (string.IsNullOrEmpty(val))
                return val;
            string name = new string(val.Select(c => char.IsLetterOrDigit(c) || c == '_' ? c : '_').ToArray());
            return char.IsDigit(name[0]) ? "_" + name : name;
        }

        /// <summary>A MAC address as upper-case pairs joined by '-' (001a2b3c4d5e gives 00-1A-2B-3C-4D-5E).</summary>
        public static string FormatMacAddress(this string val)
        {
            if (string.IsNullOrEmpty(val))
                return val;
            string hex = new string(val.Where(c => c != '-' && c != ':' && c != '.' && !char.IsWhiteSpace(c)).ToArray()).ToUpperInvariant();
            return string.Join("-", Enumerable.Range(0, (hex.Length + 1) / 2).Select(i => hex.Substring(i * 2, Math.Min(2, hex.Length - i * 2))));
        }

        /// <summary>The city of a weather location written "City,CC": what stands before the last comma.</summary>
        public static string MeteoRemoveCountryFromLocation(this string location)
        {
            if (string.IsNullOrEmpty(location))
                return string.Empty;
            int comma = location.LastIndexOf(',');
            return (comma < 0 ? location : location.Substring(0, comma)).Trim();
        }

        /// <summary>Value of a parameter of a URL's query string; empty when absent.</summary>
        public static string GetParamQueryNS(this string url, string param, bool urlDecode)
        {
            if (string.IsNullOrEmpty(url))
                return string.Empty;
            int query = url.IndexOf('?');
            return url.Substring(query + 1).ParseQueryString(urlDecode).GetParamQueryNS(param);
        }

        /// <summary>
        /// A CSS colour: a name, #RGB, #RRGGBB, #RRGGBBAA, rgb(r,g,b) or rgba(r,g,b,a);
        /// Color.Empty (transparent) when it is none of these.
        /// </summary>
        public static System.Drawing.Color GetAsDColor(this string val)
        {
            string css = (val ?? string.Empty).Trim().Replace("!important", string.Empty).Trim();
            try
            {
                if (css.StartsWith("rgb", StringComparison.OrdinalIgnoreCase))
                {
                    string[] parts = css.Substring(css.IndexOf('(') + 1).TrimEnd(')').Split(',');
                    int channel(int i) => (int)Math.Clamp(Math.Round(parts[i].StrToDouble()), 0, 255);
                    int alpha = parts.Length > 3 ? (int)Math.Clamp(Math.Round(parts[3].StrToDouble() * 255), 0, 255) : 255;
                    return System.Drawing.Color.FromArgb(alpha, channel(0), channel(1), channel(2));
                }
                if (css.Equals("transparent", StringComparison.OrdinalIgnoreCase))
                    return System.Drawing.Color.Transparent;
                if (css.StartsWith('#') && css.Length == 9)
                {
                    int rgba = int.Parse(css.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                    return System.Drawing.Color.FromArgb(rgba & 0xFF, (rgba >> 24) & 0xFF, (rgba >> 16) & 0xFF, (rgba >> 8) & 0xFF);
                }
                return System.Drawing.ColorTranslator.FromHtml(css);
            }
            catch (Exception ex) when (ex is FormatException or ArgumentException or IndexOutOfRangeException or OverflowException)
            {
                return System.Drawing.Color.Empty;
            }
        }

        /// <summary>
        /// Cuts a message template ("Ticket {0}, guichet {1}.") into the pieces a voice says one
        /// after the other: the fixed texts between the placeholders and the values put in them,
        /// without HTML, so that each fixed piece is synthesized once and cached. With
        /// forceToEndWithPunctuation the last piece ends with a full stop. sentence is the whole
        /// message as it reads.
        /// </summary>
        public static List<string> TalkerSentenceSplitter(this string template, bool forceToEndWithPunctuation, out string sentence, params string[] values)
        {
            var pieces = new List<string>();
            values ??= Array.Empty<string>();
            string text = template ?? string.Empty;
            int last = 0;
            foreach (Match placeholder in Regex.Matches(text, @"\{(\d+)[^}]*\}"))
            {
                AddPiece(pieces, text.Substring(last, placeholder.Index - last));
                int index = int.Parse(placeholder.Groups[1].Value, CultureInfo.InvariantCulture);
                AddPiece(pieces, index < values.Length ? values[index] : string.Empty);
                last = placeholder.Index + placeholder.Length;
            }
            AddPiece(pieces, text.Substring(last));
            if (forceToEndWithPunctuation && pieces.Count > 0 && !".!?".Contains(pieces[^1][^1]))
                pieces[^1] += ".";
            sentence = string.Join(" ", pieces);
            return pieces;
        }

        private static void AddPiece(List<string> pieces, string piece)
        {
            string spoken = StripHTML(piece).Trim(' ', ',', ';', ':').Trim();
            if (spoken.Length > 0)
                pieces.Add(spoken);
        }

        /// <summary>The object written as JSON (System.Text.Json, default options).</summary>
        public static string ToJson(this object obj)
        {
            return System.Text.Json.JsonSerializer.Serialize(obj, obj?.GetType() ?? typeof(object));
        }

        /// <summary>The object read back from <see cref="ToJson"/>'s text; default for empty text.</summary>
        public static T FromJson<T>(this string json)
        {
            return string.IsNullOrWhiteSpace(json) ? default : System.Text.Json.JsonSerializer.Deserialize<T>(json);
        }

        /// <summary>Removes the tags and decodes the entities of an HTML fragment.</summary>
        public static string StripHTML(this string html)
        {
            if (string.IsNullOrEmpty(html))
                return string.Empty;
            return WebUtility.HtmlDecode(Regex.Replace(html, "<.*?>", string.Empty, RegexOptions.Singleline)).Trim();
        }

        /// <summary>Replaces each line break (\r\n, \n or \r) by the replacement.</summary>
        public static string ReplaceNewLine(this string val, string replacement)
        {
            return val == null ? null : Regex.Replace(val, "\r\n|\n|\r", replacement ?? string.Empty);
        }

        public static string ReplaceFirst(this string val, string search, string replacement)
        {
            int pos = string.IsNullOrEmpty(search) ? -1 : val.IndexOf(search, StringComparison.Ordinal);
            return pos < 0 ? val : val.Substring(0, pos) + replacement + val.Substring(pos + search.Length);
        }

        /// <summary>Removes every leading and trailing occurrence of trimString.</summary>
        public static string Trim(this string val, string trimString)
        {
            return val.TrimStart(trimString).TrimEnd(trimString);
        }

        public static string TrimStart(this string val, string trimString)
        {
            if (string.IsNullOrEmpty(val) || string.IsNullOrEmpty(trimString))
                return val;
            while (val.StartsWith(trimString, StringComparison.Ordinal))
                val = val.Substring(trimString.Length);
            return val;
        }

        public static string TrimEnd(this string val, string trimString)
        {
            if (string.IsNullOrEmpty(val) || string.IsNullOrEmpty(trimString))
                return val;
            while (val.EndsWith(trimString, StringComparison.Ordinal))
                val = val.Substring(0, val.Length - trimString.Length);
            return val;
        }

        /// <summary>Removes the last count characters; a shorter string gives an empty one.</summary>
        public static string CutEnd(this string val, int count)
        {
            if (val == null)
                return null;
            return val.Length <= count ? string.Empty : val.Substring(0, val.Length - count);
        }

        /// <summary>Upper-cases the first letter, in the current culture.</summary>
        public static string Capitalize(this string val)
        {
            if (string.IsNullOrEmpty(val))
                return val;
            return char.ToUpper(val[0], CultureInfo.CurrentCulture) + val.Substring(1);
        }

        // Weather values arrive as invariant text (12.5) and leave as invariant text; a value that
        // is not a number is given back as it is.
        public static string DoubleWeatherValRounded(this string val)
        {
            return ConvertNumber(val, v => Math.Round(v, MidpointRounding.AwayFromZero), "0");
        }

        public static string DoubleWeatherPrecipRounded(this string val)
        {
            return ConvertNumber(val, v => Math.Round(v, 1, MidpointRounding.AwayFromZero), "0.0");
        }

        public static string CelCiusToFarenheight(this string val)
        {
            return ConvertNumber(val, v => v * 9 / 5 + 32, "R");
        }

        public static string MpSToKmH(this string val)
        {
            return ConvertNumber(val, v => v * 3.6, "R");
        }

        public static string KmfToMph(this string val)
        {
            return ConvertNumber(val, v => v / 1.609344, "R");
        }

        public static string MmtoInch(this string val)
        {
            return ConvertNumber(val, v => v / 25.4, "R");
        }

        private static string ConvertNumber(string val, Func<double, double> convert, string format)
        {
            return TryStrToDouble(val, out double v) ? convert(v).ToString(format, CultureInfo.InvariantCulture) : val;
        }

        /// <summary>Reads a number written with a dot or a comma; anything else gives 0.</summary>
        public static double ToDouble(this string val)
        {
            return StrToDouble(val);
        }

        /// <summary>
        /// Reads the number at the start of a value, written with a dot or a comma and followed or
        /// not by a CSS unit ("12.5", " 1920px", "0,8"); false when it holds none.
        /// </summary>
        public static bool TryStrToDouble(this string val, out double result)
        {
            result = 0;
            if (string.IsNullOrWhiteSpace(val))
                return false;
            Match number = LeadingNumber.Match(val);
            return number.Success
                && double.TryParse(number.Value.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out result);
        }

        private static readonly Regex LeadingNumber = new Regex(@"^\s*[-+]?(\d+([.,]\d*)?|[.,]\d+)([eE][-+]?\d+)?", RegexOptions.Compiled);

        /// <summary>The number a value starts with (see <see cref="TryStrToDouble"/>); 0 when none.</summary>
        public static double StrToDouble(this string val)
        {
            return TryStrToDouble(val, out double d) ? d : 0;
        }

        public static bool IsValidEmail(this string val)
        {
            if (string.IsNullOrWhiteSpace(val))
                return false;
            return MailAddress.TryCreate(val.Trim(), out MailAddress address) && address.Address == val.Trim() && address.Host.Contains('.');
        }

        /// <summary>
        /// Gives the number in international form (+33…) when it parses for defaultRegion or for its
        /// own prefix; countryCode is its calling code. An unreadable number comes back with only
        /// its digits and '+' kept, and isValid false.
        /// </summary>
        public static string CleanedPhoneNumber(this string number, string defaultRegion, out string countryCode, out bool isValid)
        {
            countryCode = string.Empty;
            isValid = false;
            if (string.IsNullOrWhiteSpace(number))
                return string.Empty;
            PhoneNumberUtil util = PhoneNumberUtil.GetInstance();
            try
            {
                PhoneNumber parsed = util.Parse(number, defaultRegion);
                isValid = util.IsValidNumber(parsed);
                countryCode = parsed.CountryCode.ToString(CultureInfo.InvariantCulture);
                return util.Format(parsed, PhoneNumberFormat.E164);
            }
            catch (NumberParseException)
            {
                return new string(number.Where(c => char.IsDigit(c) || c == '+').ToArray());
            }
        }
    }
}
