using System;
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
            return TryStrToDouble(val, out double d) ? d : 0;
        }

        public static bool TryStrToDouble(this string val, out double result)
        {
            result = 0;
            if (string.IsNullOrWhiteSpace(val))
                return false;
            return double.TryParse(val.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out result);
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
        public static string CleanedPhoneNumber(string number, string defaultRegion, out string countryCode, out bool isValid)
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
