/*
 * Turns registration templates into prompt field descriptions and converts entered values to and
 * from JSON. Fields come either from <i> tags carrying the prompttagcmd class, read through their
 * data- attributes, or from {$TB_label:name} tokens found by a regular expression. Both routes
 * build PromptElm objects and keep the raw markup in AllStr. GetDefaultLbl supplies a label from
 * the registration resources when none is set. The JSON helpers serialize answers and pull back
 * email, phone, mobile and country code.
 */
using HtmlAgilityPack;
using LorveRia.Extensions;
using LorsaRo.DTO.Inscription;
using LorsaRo.Enums;
using LorsaRo.Extensions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace LorveRia.Controller
{
    public static class PromptElmController
    {
        public static string GetDefaultLbl(this PromptElm el, CultureInfo ci)
        {
            var lib = el.FieldLabel;

            // FieldLabel vide ou '{Auto}' : le libelle vient des ressources d'inscription.
            if (string.IsNullOrWhiteSpace(lib) || lib.Equals("{Auto}", StringComparison.InvariantCultureIgnoreCase))
                lib = UsefullCommon.GetResourcesInscription(el.FieldName, ci);

            return lib;
        }

        public static List<PromptElm> GetByHtmlTag(string reg)
        {
            List<PromptElm> ret = new List<PromptElm>();

            HtmlDocument html = new HtmlDocument();
            html.LoadHtml(reg);

            // Contains is run on the whole class attribute, ignoring case, so an element with
            // several classes, or a class name that only contains prompttagcmd, is picked up too.
            var tInput = html.DocumentNode.Descendants("i")
            .Where(d => d.Attributes["class"] != null && d.Attributes["class"].Value.Contains("prompttagcmd", StringComparison.InvariantCultureIgnoreCase));

            foreach (var item in tInput)
            {
                string FieldLabel = item.Attributes["data-FieldLabel"]?.Value.StrHTMLDecode();
                string FieldName = item.Attributes["data-FieldName"]?.Value;
                string Type = item.Attributes["data-Type"]?.Value;
                string TypeInput = item.Attributes["data-TypeInput"]?.Value;
                // Required is true only when data-Required reads "true" in any case; a missing
                // attribute leaves its field null, or Required false.
                string required = item.Attributes["data-Required"]?.Value;

                PromptElm elm = new PromptElm
                {
                    TypeInput = TypeInput,
                    FieldLabel = FieldLabel,
                    FieldName = FieldName,
                    Type = Type,
                    Required = string.Equals(required, "true", StringComparison.InvariantCultureIgnoreCase),
                    AllStr = item.InnerHtml
                };

                ret.Add(elm);

            }
            return ret;
        }

        public static List<PromptElm> GetByRegEx(string reg)
        {
            List<PromptElm> ret = new List<PromptElm>();

            // Lazy match of {$…} tokens; only those beginning with "{$TB_" are kept, and that
            // prefix test is case-sensitive whatever the regex options say. Example:
            // "{$TB_Email*:AK_Email}" gives label "Email*", name "AK_Email", type Email and
            // Required true because the star sits past index 0.
            string pattern = @"\{\$(.*?)\}";
            RegexOptions options = RegexOptions.Multiline | RegexOptions.IgnoreCase | RegexOptions.Compiled;
            var m = Regex.Matches(reg, pattern, options);

            foreach (Match match in m)
            {
                if (match.Groups.Count <= 1) continue;
                string fullstr = match.Value.ToString();

                if (!fullstr.StartsWith("{$TB_")) continue;
                // The label runs from the prefix to the last colon, so a token needs a colon after
                // the prefix or Substring throws out of this method.
                string FieldLabel = fullstr.Substring("{$TB_".Length, fullstr.LastIndexOf(":") - "{$TB_".Length);                
                string FieldName = fullstr.Substring(fullstr.LastIndexOf(":") + 1).Trim('}');

                PromptElm elm = new PromptElm
                {
                    TypeInput = TicketingPromptElement.InputType.Text.ToString(),
                    FieldLabel = FieldLabel,
                    FieldName = FieldName,
                    Type = GetTypeByFieldName(FieldName).ToString(),
                    Required = FieldLabel.IndexOf("*") > 0,
                    AllStr = fullstr
                };

                ret.Add(elm);
            }

            return ret;
        }
        static TicketingPromptElement.DataType GetTypeByFieldName(string fieldName)
        {
            // Names must match exactly, case included; any other name maps to plain text.
            if (fieldName == "AK_Mob") return TicketingPromptElement.DataType.Mobile;
            if (fieldName == "AK_Tel") return TicketingPromptElement.DataType.Phone; 
            if (fieldName == "AK_Email") return TicketingPromptElement.DataType.Email;
            return TicketingPromptElement.DataType.Text;
        }

        /// <summary>
        /// Copies every entry except Name, Surname and InterneRef and serializes them as a JSON
        /// object of strings, e.g. Name "A" and AK_Tel "x" give {"AK_Tel":"x"}.
        /// </summary>
        public static string InputsToSerializedJson(Dictionary<string, string> typedinputs)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            foreach (var item in typedinputs)
            {
                if (item.Key != "Name" && item.Key != "Surname" && item.Key != "InterneRef")
                {
                    dict.Add(item.Key, item.Value);
                }
            }

            return System.Text.Json.JsonSerializer.Serialize(dict);
        }

        public static bool ParseJsonMetaInscription(string jsondata, out string tel, out string mob,
            out string email, out string countrycode)
        {
            bool retb = true;
            // All outputs start null, so empty or whitespace input returns true with nothing set;
            // on an exception it returns false, and outputs set before the failure keep their
            // values.
            tel = mob = countrycode = email = null;
            try
            {
                if (!string.IsNullOrWhiteSpace(jsondata))
                {
                    // Values come back as JsonElement objects, and Convert.ToString on them yields
                    // their text.
                    var meta = JsonSerializer.Deserialize<Dictionary<string, object>>(jsondata);

                    if (meta.TryGetValue("AK_Email", out object emajk))
                    {
                        string emaili = Convert.ToString(emajk);
                        // An address failing IsValidEmail becomes null instead of failing the
                        // parse.
                        email = emaili.IsValidEmail() ? emaili : null;
                    }

                    if (meta.TryGetValue("AK_Tel", out object telJk))
                    {
                        // Numbers are cleaned with FR as the default region.
                        tel = ExtensionString.CleanedPhoneNumber(Convert.ToString(telJk), "FR", out string countryCodeTelj, out bool isValidPhoneNumber);
                        // Store the country code resolved for this number.
                        countrycode = !string.IsNullOrWhiteSpace(countryCodeTelj) ? countryCodeTelj : null;
                    }

                    if (meta.TryGetValue("AK_Mob", out object mobJk))
                    {
                        mob = ExtensionString.CleanedPhoneNumber(Convert.ToString(mobJk), "FR", out string countryCodeMobj, out bool isValidPhoneNumber);
                        // Idem for AK_Mob; an empty code keeps the landline's.
                        countrycode = !string.IsNullOrWhiteSpace(countryCodeMobj) ? countryCodeMobj : countrycode;
                    }

                }


            }
            catch (Exception exc)
            {
                ErrorController.ManagedMailError(exc, "InscriptionUserPrompt.ParseJsonMetaInscription ERROR : name:" + jsondata);
                retb = false;
            }

            return retb;
        }

    }
}
