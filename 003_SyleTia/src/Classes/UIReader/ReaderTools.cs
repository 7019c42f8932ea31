/*
 * Builds a style dictionary from an HtmlAgilityPack node: data-cssattr-* attributes come first,
 * then the inline style attribute is parsed into the same dictionary.
 */
using Avalonia.Collections;
using HtmlAgilityPack;
using SyleTia.Classes.Extensions;
using SyleTia.Classes.Helper;
using System;
using System.Collections.Generic;

namespace SyleTia.Classes.UIReader;

/// <summary>
/// Outils utilisés par le lecteur d'interface
/// </summary>
public class ReaderTools
{
    #region Constructors

    public ReaderTools()
    {
    }

    #endregion

    #region Methods
    /// <summary>
    /// Extrait les styles d'une balise HTML (attributs data-cssattr-* et attribut style)
    /// </summary>
    /// <param name="div"></param>
    /// <returns></returns>
    public Dictionary<string, string> ExtractStyleDic(HtmlNode div)
    {
        Dictionary<string, string> curStyleDic = new Dictionary<string, string>();

        try
        {
            if (div != null && div.Attributes.Count > 0)
            {
                HtmlAgilityPack.HtmlAttributeCollection attcol = div.Attributes;

                if (attcol != null)
                {
                    foreach (HtmlAgilityPack.HtmlAttribute at in attcol)
                    {
                        // For example, data-cssattr-font-size="12px" becomes the key font-size
                        // with the decoded value 12px.
                        if (at.Name.StartsWith("data-cssattr-"))
                        {
                            string key = at.Name.Replace("data-cssattr-", string.Empty);
                            // If a key repeats, the first value is kept.
                            if (!curStyleDic.ContainsKey(key))
                                curStyleDic.Add(key, at.DeEntitizeValue);
                        }
                    }
                }

                if (attcol.Contains("style"))
                {
                    // The style text is merged by the CssStyleParser extension after the
                    // data-cssattr-* entries are in place.
                    curStyleDic.CssStyleParser(attcol["style"].DeEntitizeValue);

                }

            }
        }
        catch (Exception ex)
        {
            // On error the entries gathered so far are still returned.
            PlayerErrorHelper.SendError("ExtractStyleDic ERROR:" + ex.Message, ex);
        }

        return curStyleDic;
    }


    #endregion
}
