/*
 * Helpers that rewrite URL strings and Uri query strings: unescaping a query, serializing a
 * collection, setting one parameter, and trimming the last path segment.
 */
using System;
using System.Collections.Specialized;
using System.Linq;

namespace LorsaRo.Extensions
{
    public static class UrlExtensions
    {
        public static string CorrectedEncryptURLAfterPost(this string val)
        {
            string newURL = "";
            try
            {
                // Splits at the first '?', so "p.aspx?a%3D1" becomes "p.aspx?a=1". Without a '?',
                // pos is -1 and Substring(0, -1) throws, so the catch returns the input unchanged,
                // as it does for null.
                int pos = val.IndexOf('?');
                string toEncode = val.Substring(pos + 1);
                string toLet = val.Substring(0, pos);
                string toNotEnc = Uri.UnescapeDataString(toEncode);
                newURL = toLet.Trim() + "?" + toNotEnc;
            }
            catch
            {
                newURL = val;
            }
            return newURL;
        }

        /// <summary>Converts collection to "query" string e.g.:
        /// param1=value1&amp;param2=value2</summary>
        public static string ToQueryString(this NameValueCollection nvc)
        {
            return string.Join("&",
                nvc.AllKeys.Select(key => string.Format("{0}={1}", key.StrUrlEncode(), nvc[key].StrUrlEncode())));
        }

        /// <summary>Sets value to parameter. If parameter does not exist, it will
        /// be added.</summary>
        public static Uri SetQueryVal(this Uri uri, string name, object value)
        {
            // A null value is stored as an empty string, so the parameter stays present with no
            // value.
            NameValueCollection nvc = uri.Query.ParseQueryString(true);

            // replaces `value` for specified `name`
            nvc[name] = (value ?? "").ToString();

            // `value` for `name` newly set (or updated).
            // Return the whole thing as the URI
            var ub = new UriBuilder(uri);
            // UriBuilder keeps the scheme, host, path and fragment, and adds the leading '?' to
            // the joined query.
            ub.Query = nvc.ToQueryString();
            return ub.Uri;
        }
        //https://stackoverflow.com/questions/2969319/how-to-add-a-url-parameter-to-the-current-url
        public static string SetUrlParameter(this string url, string paramName, string value)
        {
            // Throws UriFormatException when url is not an absolute URI.
            Uri uri = new Uri(url);
            Uri newUri = uri.SetParameter(paramName, value);
            return newUri.ToString();
        }
        //https://stackoverflow.com/questions/2969319/how-to-add-a-url-parameter-to-the-current-url
        public static Uri SetParameter(this Uri url, string paramName, string value)
        {
            NameValueCollection query = url.Query.ParseQueryString(true);
            query[paramName] = value;
            string newQueryString = query.ToQueryString();
            var excludingQuery = url.AbsoluteUriExcludingQuery();

            // The URI is rebuilt from the text before the first '?', so the updated collection
            // replaces the whole query.
            return new Uri(excludingQuery + "?" + newQueryString);
        }
        //https://stackoverflow.com/questions/14131610/how-can-i-check-that-two-uri-are-the-same-except-for-the-query-string
        public static string AbsoluteUriExcludingQuery(this Uri url)
        {
            return url.AbsoluteUri.Split('?').FirstOrDefault() ?? string.Empty;
        }


        /// <summary>
        /// Permet de récuper l'Uri parent
        /// http://localhost:2060/Board/Content/SubContent/ -> http://localhost:2060/Board/Content/
        /// </summary>
        public static string GetParentUriString(this System.Uri uri)
        {
            string parentStr = uri.AbsoluteUri.Remove(uri.AbsoluteUri.Length - uri.Segments[uri.Segments.Length - 1].Length - uri.Query.Length).Trim();
            if (!parentStr.EndsWith("/")) parentStr = parentStr + "/";
            return parentStr;
        }
    }
}
