/*
 * Parses an inline CSS style string into lowercase property/value pairs and merges them into the
 * caller's dictionary without overwriting keys already present.
 */
using System;
using System.Collections.Generic;
using SyleTia.Classes.Helper;

namespace SyleTia.Classes.Extensions;

public static class UiReaderExtension
{
    public static Dictionary<string, string> CssStyleParser(this Dictionary<string, string> retour, string stylestring)
    {
        // Pas besoin de travailler avec des string vides
        if (string.IsNullOrWhiteSpace(stylestring))
        {
            return retour;
        }

        try
        {
            Dictionary<string, string> dico = new Dictionary<string, string>();

            string[] results = stylestring.Split(';');
            foreach (string word in results)
            {
                string[] keyValue = word.Split(new[] { ':' }, 2);
                if (keyValue.Length > 1)
                {
                    string key = keyValue[0].Trim().ToLower();
                    if (!string.IsNullOrWhiteSpace(key))
                    {
                        dico[key] = keyValue[1];
                    }
                }
            }

            foreach (KeyValuePair<string, string> item in dico)
            {
                // Existing entries win over parsed ones, while a later duplicate within the string
                // replaces an earlier one in dico. Errors are logged and the dictionary is
                // returned as it stands.
                if (!retour.ContainsKey(item.Key))
                {
                    retour.Add(item.Key, item.Value);
                }
            }
        }
        catch (Exception error)
        {
            PlayerErrorHelper.SendError("CssStyleParser", error);
        }
        return retour;
    }
}
