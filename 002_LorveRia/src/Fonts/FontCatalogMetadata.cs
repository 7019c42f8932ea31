using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;

namespace LorveRia.Fonts
{
    /// <summary>
    /// Métadonnées d'affichage lues depuis <c>fonts.json</c> : étiquette, groupe, pile CSS, alias et
    /// police par défaut. Elles enrichissent ce que la lecture du fichier annonce (le nom de famille de
    /// la table <c>name</c>) sans le remplacer.
    /// </summary>
    /// <remarks>
    /// L'absence du fichier n'est pas une erreur : la police reste utilisable sous le nom qu'elle annonce.
    /// </remarks>
    public sealed class FontCatalogMetadata
    {
        private readonly Dictionary<string, Entry> _byFamily =
            new Dictionary<string, Entry>(StringComparer.OrdinalIgnoreCase);

        private sealed class Entry
        {
            public string Label;
            public string Group;
            public string Stack;
            public List<string> Aliases = new List<string>();
        }

        /// <summary>Famille déclarée par défaut, ou null si le fichier ne l'indique pas.</summary>
        public string DefaultFamilyName { get; private set; }

        private static readonly FontCatalogMetadata _empty = new FontCatalogMetadata();

        /// <summary>
        /// Lit <c>fonts.json</c>. Un fichier absent, une racine JSON mal formée ou un champ inconnu ne
        /// coûtent rien : la police garde ses valeurs dérivées de son fichier.
        /// </summary>
        public static async Task<FontCatalogMetadata> LoadAsync(string jsonPath, IList<FontCatalogIssue> issues)
        {
            // The shared empty instance is returned for a missing file and for any read or parse
            // failure; it has no families and no default.
            if (string.IsNullOrEmpty(jsonPath) || !File.Exists(jsonPath))
            {
                return _empty;
            }
            try
            {
                string text;
                using (var fs = new FileStream(jsonPath, FileMode.Open, FileAccess.Read, FileShare.Read, 8192, true))
                using (var sr = new StreamReader(fs))
                {
                    text = await sr.ReadToEndAsync().ConfigureAwait(false);
                }
                var result = new FontCatalogMetadata();
                using (var doc = JsonDocument.Parse(text))
                {
                    if (doc.RootElement.ValueKind != JsonValueKind.Object)
                    {
                        return result;
                    }
                    // A non-string default is ignored rather than reported.
                    if (doc.RootElement.TryGetProperty("default", out var def)
                        && def.ValueKind == JsonValueKind.String)
                    {
                        result.DefaultFamilyName = def.GetString();
                    }
                    // Without a families array only the default is kept.
                    if (!doc.RootElement.TryGetProperty("families", out var fams)
                        || fams.ValueKind != JsonValueKind.Array)
                    {
                        return result;
                    }
                    foreach (var f in fams.EnumerateArray())
                    {
                        var name = Str(f, "family");
                        // Entries with no usable name cannot be matched to a family and are
                        // dropped.
                        if (string.IsNullOrWhiteSpace(name))
                        {
                            continue;
                        }
                        var e = new Entry
                        {
                            Label = Str(f, "label"),
                            Group = Str(f, "group"),
                            Stack = Str(f, "stack"),
                        };
                        if (f.TryGetProperty("aliases", out var als) && als.ValueKind == JsonValueKind.Array)
                        {
                            foreach (var a in als.EnumerateArray())
                            {
                                var s = a.ValueKind == JsonValueKind.String ? a.GetString() : null;
                                if (!string.IsNullOrWhiteSpace(s))
                                {
                                    // Aliases are stored trimmed and lower-cased because
                                    // FontCatalog.Resolve compares them with List.Contains, which
                                    // is case-sensitive.
                                    e.Aliases.Add(s.Trim().ToLowerInvariant());
                                }
                            }
                        }
                        // Family keys are trimmed and case-insensitive; a later duplicate entry
                        // replaces an earlier one.
                        result._byFamily[name.Trim()] = e;
                    }
                }
                return result;
            }
            catch (JsonException ex)
            {
                // Only malformed JSON is reported to the operator; IO failures fall back silently.
                issues?.Add(new FontCatalogIssue
                {
                    File = Path.GetFileName(jsonPath),
                    Message = "catalogue JSON invalide, ignore (les polices restent utilisables sous leur nom declare) : " + ex.Message,
                });
                return _empty;
            }
            catch (IOException) { return _empty; }
        }

        private static string Str(JsonElement o, string prop)
        {
            return o.ValueKind == JsonValueKind.Object && o.TryGetProperty(prop, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;
        }

        /// <summary>Complète une entrée avec les indications éditoriales du catalogue, si la famille y figure.</summary>
        public void Apply(FontFamilyEntry entry)
        {
            // Lookup uses the name read from the font file, so a fonts.json entry applies only
            // when its name matches that metadata.
            if (entry == null || !_byFamily.TryGetValue(entry.FamilyName, out var e))
            {
                return;
            }
            // Blank fields keep the values derived from the file instead of clearing them.
            if (!string.IsNullOrWhiteSpace(e.Label))
            {
                entry.Label = e.Label;
            }
            if (!string.IsNullOrWhiteSpace(e.Group))
            {
                entry.Group = e.Group;
            }
            if (!string.IsNullOrWhiteSpace(e.Stack))
            {
                entry.Stack = e.Stack;
            }
            foreach (var a in e.Aliases)
            {
                // Aliases are merged without duplicates; existing aliases are never removed.
                if (!entry.Aliases.Contains(a))
                {
                    entry.Aliases.Add(a);
                }
            }
        }
    }
}
