using System.Collections.Generic;
using System.Text.Json;
using LorsaRo.Enums;
using LorsaRo.Extensions;
using static LorsaRo.Enums.TicketingPromptElement;
using LorveRia.Extensions;

namespace LorveRia.Controller
{
    /// <summary>
    /// Sérialise les inputs typés de la prompt d'inscription usager en JSON.
    /// </summary>
    public static class InscriptionUserPromptController
    {
        /// <summary>
        /// Retourne le type correspondant au nom du champ hardcodé.
        /// </summary>
        private static DataType GetTypeByFieldName(string fieldName)
        {
            switch (fieldName)
            {
                case "AK_Mob":
                    return DataType.MOBILE_FR;
                case "AK_Tel":
                    return DataType.TEL_FR;
                case "AK_Email":
                    return DataType.EMAIL;
                default:
                    return DataType.TEXT;
            }
        }

        /// <summary>
        /// Transforme les inputs typés en JSON { ChampType: valeur }, sans Name, Surname ni InterneRef.
        /// </summary>
        public static string InputsToSerializedJson(Dictionary<string, string> typedinputs)
        {
            var dict = new Dictionary<string, object>();
            foreach (var ci in typedinputs)
            {
                // These identity fields are deliberately left out of the serialized JSON.
                if (ci.Key == "Name")
                    continue;
                if (ci.Key == "Surname")
                    continue;
                if (ci.Key == "InterneRef")
                    continue;

                // Keys come from a dictionary and are therefore unique, so Add cannot throw here.
                dict.Add(ci.Key, ci.Value);
            }
            return JsonSerializer.Serialize(dict);
        }

        /// <summary>
        /// Désérialise un JSON d'inscription et en extrait téléphone, mobile, email et indicatif pays.
        /// </summary>
        public static bool ParseJsonMetaInscription(string jsondata, out string tel, out string mob, out string email,out string countrycode)
        {
            bool success = true;
            string tel2 = null;
            email = null;
            countrycode = tel = mob = tel2;
            try
            {
                if (!string.IsNullOrWhiteSpace(jsondata))
                {
                    // The values deserialize as JsonElement; Convert.ToString gives their text,
                    // including the quotes for strings.
                    var dict = JsonSerializer.Deserialize<Dictionary<string, object>>(jsondata);
                    if (dict.TryGetValue("AK_Email", out var emailObj))
                    {
                        string cemail = System.Convert.ToString(emailObj);
                        // An invalid email gives null rather than the raw text.
                        email = cemail.IsValidEmail() ? cemail : null;
                    }

                    if (dict.TryGetValue("AK_Tel", out var telObj))
                    {
                        string cleanNumber = ExtensionString.CleanedPhoneNumber(System.Convert.ToString(telObj),"FR",out string  countrycodetel, out bool isValid);
                        countrycode = string.IsNullOrWhiteSpace(countrycodetel)? null : countrycodetel;
                        tel = cleanNumber;                        
                    }

                    if (dict.TryGetValue("AK_Mob", out var mobObj))
                    {
                        string cleanNumber = ExtensionString.CleanedPhoneNumber(System.Convert.ToString(mobObj), "FR", out string  countrycodemob, out bool isValid);
                        // When both numbers are present, the mobile's country code overwrites the
                        // landline's, unless the mobile's code is empty.
                        countrycode = string.IsNullOrWhiteSpace(countrycodemob) ? countrycode : countrycodemob;
                        mob = cleanNumber;
                    }
                }
            }
            catch (System.Exception ex)
            {
                // On failure, the raw JSON is included in the error mail, and the out values
                // parsed so far are kept.
                ErrorController.ManagedMailError(ex, "InscriptionUserPrompt.ParseJsonMetaInscription ERROR : name:" + jsondata);
                success = false;
            }
            return success;
        }
    }
}
