/*
 * Converts query-result rows and name-value collections into simpler key-value forms.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace LorsaRo.Extensions
{
    public static class NameValueCollectionExtension
    {
        public static IEnumerable<KeyValuePair<string, string>> ToKVPair(this IEnumerable<IDictionary<string, object>> results)
        {
            List<KeyValuePair<string, string>> kvList = new List<KeyValuePair<string, string>>();
            try
            {
                // Keys come from the first row only. With no rows this line throws, the catch
                // swallows the exception, and an empty list is returned.
                string[] keys = results.FirstOrDefault().Keys.ToArray();
                foreach (var line in results)
                {
                    object lvalue = null;
                    object ldisplay = null;
                    // The first column is the value and the second is the display text;
                    // single-column rows reuse the value as the display text. A null value makes
                    // ToString throw, which ends the loop with the pairs gathered so far.
                    line.TryGetValue(keys[0], out lvalue);
                    if (keys.Length > 1)
                    {
                        line.TryGetValue(keys[1], out ldisplay);
                    }
                    else
                    {
                        ldisplay = lvalue;
                    }
                    KeyValuePair<string, string> kv = new KeyValuePair<string, string>(lvalue.ToString(), ldisplay != null ? Convert.ToString(ldisplay) : null);

                    kvList.Add(kv);
                }
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
            }
            return kvList;
        }

        public static IDictionary<string, string> NVCToDictionary(this NameValueCollection source)
        {
            // Several values under one key arrive comma-joined through the indexer, and a null key
            // makes ToDictionary throw.
            return source.Cast<string>().Select(s => new { Key = s, Value = source[s] }).ToDictionary(p => p.Key, p => p.Value);
        }

        public static string GetParamQueryNS(this NameValueCollection nv, string param)
        {
            if (nv[param] == null)
                return string.Empty;

            return nv[param];
        }
    }
}
