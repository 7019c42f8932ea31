using System;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace LorveRia.RestCaller
{
    /// <summary>
    /// Masquage des mots de passe avant envoi au serveur.
    ///
    /// Le fichier de réglages de la borne (settings.json) contient des mots de passe en clair :
    /// le serveur distant ne doit jamais les recevoir en clair. On les masque côté borne avant l'envoi.
    /// </summary>
    public static class DeviceSettingsMasker
    {
        /// <summary>Marqueur utilisé pour masquer une valeur secrète simple (valeur scalaire).</summary>
        public const string Mask = "***";

        /// <summary>Clé dont la valeur est une chaîne composite dont les champs sont séparés par
        /// <see cref="ProxyDataSeparator"/> : les champs à partir de l'indice 2 sont masqués.</summary>
        public const string ProxyKey = "serverProxy";
        /// <summary>
        /// The separator is matched as a whole multi-character string, so a field may hold any of
        /// its single characters without being split.
        /// </summary>
        public const string ProxyDataSeparator = "[!AK!]";

        /// <summary>Fragments de nom de clé considérés comme contenant un mot de passe / secret.</summary>
        private static readonly string[] SecretKeyFragments =
            { "pass", "pwd", "secret", "token", "apikey", "api_key", "serialkey", "licencekey", "licensekey" };

        private static readonly JsonSerializerOptions WriteOptions = new JsonSerializerOptions { WriteIndented = true };

        /// <summary>
        /// Désérialise un JSON de réglages et remplace chaque valeur dont la clé désigne un secret par
        /// <see cref="Mask"/>, ou masque les champs sensibles de la chaîne "proxy".
        /// Tout le reste est conservé tel quel.
        /// </summary>
        public static string MaskSettingsJson(string json)
        {
            // A null input parses as an empty string, which makes JsonNode.Parse throw a
            // JsonException rather than return null.
            JsonObject? root = JsonNode.Parse(json ?? string.Empty) as JsonObject;
            if (root == null)
            {
                // A top-level array or scalar is refused, so the caller never gets back a document
                // that was not walked for secrets.
                throw new JsonException("Le fichier de réglages n'est pas un objet JSON.");
            }

            MaskNode(root);
            // The output is re-serialised indented, so key order is kept but the original
            // whitespace is not.
            return root.ToJsonString(WriteOptions);
        }

        /// <summary>Masque les champs non vides à partir de l'indice 2 d'une chaîne composite "proxy".
        /// Non-destructif si le format n'a pas au moins 3 champs séparés par
        /// <see cref="ProxyDataSeparator"/>.</summary>
        public static string MaskProxyValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                // A null or empty value is returned unchanged; only a non-empty string reaches the
                // split.
                return value;
            }
            string[] parts = value.Split(new[] { ProxyDataSeparator }, StringSplitOptions.None);
            // With fewer than three fields there is no field at index 2 to hide, so the value is
            // returned exactly as received.
            if (parts.Length < 3)
            {
                return value;
            }
            for (int i = 2; i < parts.Length; i++)
            {
                // Empty fields stay empty, so "a[!AK!]b[!AK!][!AK!]d" becomes
                // "a[!AK!]b[!AK!][!AK!]***" and the field count is kept.
                parts[i] = string.IsNullOrEmpty(parts[i]) ? parts[i] : Mask;
            }
            return string.Join(ProxyDataSeparator, parts);
        }

        /// <summary>Vrai si le nom de la clé laisse penser qu'elle contient un secret.</summary>
        public static bool IsSecretKey(string key)
        {
            // The match is a case-insensitive substring, so "UserPassword" or "bearerToken" count
            // as secrets, and so does any key that merely contains "pass".
            return !string.IsNullOrEmpty(key)
                && SecretKeyFragments.Any(f => key.IndexOf(f, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        private static void MaskNode(JsonNode node)
        {
            if (node is JsonObject obj)
            {
                // The keys are copied into a list first because assigning obj[propertyName] while
                // enumerating the object would break the enumeration.
                foreach (string propertyName in obj.Select(p => p.Key).ToList())
                {
                    JsonNode? child = obj[propertyName];
                    // Only string values are masked; a numeric or boolean value under a
                    // secret-looking key is left as it is.
                    if (child is JsonValue jv && jv.TryGetValue<string>(out string? s))
                    {
                        // The proxy key is checked before the secret-fragment test, so it gets
                        // per-field masking and is never replaced whole by the mask.
                        if (string.Equals(propertyName, ProxyKey, StringComparison.OrdinalIgnoreCase))
                        {
                            obj[propertyName] = MaskProxyValue(s);
                        }
                        else if (IsSecretKey(propertyName) && !string.IsNullOrEmpty(s))
                        {
                            // An empty secret stays empty so the receiver can still tell that no
                            // value was set.
                            obj[propertyName] = Mask;
                        }
                    }
                    else if (child != null)
                    {
                        // A nested object or array under a secret-looking key is walked rather
                        // than replaced, so only its own matching string leaves get masked.
                        MaskNode(child);
                    }
                }
            }
            else if (node is JsonArray arr)
            {
                foreach (JsonNode? item in arr)
                {
                    if (item != null)
                    {
                        MaskNode(item);
                    }
                }
            }
        }
    }
}
