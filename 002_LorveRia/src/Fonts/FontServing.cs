using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace LorveRia.Fonts
{
    /// <summary>
    /// Logique de service des polices : construction du CSS @font-face, des JSON du
    /// catalogue et resolution securisee des fichiers. Seul TryResolveFile lit le
    /// systeme de fichiers ; le reste se teste donc en console sans serveur.
    /// </summary>
    public static class FontServing
    {
        /// <summary>Extensions servies. Le CSS (cf. BuildCss) privilegie le .woff2
        /// quand il existe, sinon le TTF.</summary>
        public static readonly string[] AllowedExtensions = new[] { ".ttf", ".otf", ".woff2" };

        /// <summary>Duree de cache HTTP des fichiers de police : 7 jours.</summary>
        public const int FileCacheSeconds = 60 * 60 * 24 * 7;

        /// <summary>Duree de cache du JSON (liste des polices par compte) : 1 h.</summary>
        public const int CatalogCacheSeconds = 60 * 60;

        /// <summary>Entete CORS pose sur les fichiers de police : ils peuvent etre charges
        /// depuis une autre origine que celle qui les sert.</summary>
        public const string FileCorsHeaderName = "Access-Control-Allow-Origin";
        /// <summary>
        /// A wildcard origin lets the editor page load the fonts from any host; font loads from
        /// another origin need this header.
        /// </summary>
        public const string FileCorsHeaderValue = "*";

        // ---------------------------------------------------------------- CSS

        /// <summary>@font-face pour TOUTES les familles du catalogue (pas seulement celles
        /// de l'editeur en cours). Les noms sont echappes CSS.
        /// `fileUrl(compte, fichier)` renvoie l'URL de telechargement - on n'emballe pas
        /// l'URL ici.</summary>
        public static string BuildCss(FontCatalog catalog, Func<int, string, string> fileUrl, string origine)
        {
            if (catalog == null) throw new ArgumentNullException("catalog");
            if (fileUrl == null) throw new ArgumentNullException("fileUrl");

            StringBuilder css = new StringBuilder(4096);
            // origine is written unescaped inside a CSS comment, so it must not contain the
            // comment terminator.
            css.Append("/* Genere par ").Append(origine).Append(" - ").Append(catalog.Families.Count).Append(" familles */\n");
            foreach (FontFamilyEntry fam in catalog.Families)
            {
                // Each alias gets its own copy of every face, so a document naming the family by
                // alias resolves to the same files. Names differing only by case are emitted once.
                foreach (string nom in new[] { fam.FamilyName }.Concat(fam.Aliases).Distinct(StringComparer.OrdinalIgnoreCase))
                {
                    foreach (FontFaceEntry face in fam.Faces)
                    {
                        // Format prioritaire : woff2 si dispo, sinon ttf.
                        string fichier = face.Woff2File ?? face.TtfFile;
                        // font-display:block hides text until the font is loaded rather than
                        // showing a fallback first.
                        css.Append("@font-face{")
                           .Append("font-family:'").Append(CssEscape(nom)).Append("';")
                           .Append("src:url('").Append(fileUrl(fam.OwnerAccountId, fichier)).Append("') format('").Append(CssFormat(fichier)).Append("');")
                           .Append("font-weight:").Append(face.Weight.ToString(CultureInfo.InvariantCulture)).Append(';')
                           .Append("font-style:").Append(face.IsItalic ? "italic" : "normal").Append(';')
                           .Append("font-display:block;}\n");
                    }
                }
            }
            return css.ToString();
        }

        /// <summary>Le "match-key" attendu par l'editeur (minuscules). Un alias a le meme
        /// effet qu'un FamilyName pour le scanneur de polices de l'editeur.</summary>
        public static string MatchKeys(FontFamilyEntry famille)
        {
            if (famille == null) return string.Empty;
            // Aliases are lowercased before Distinct, so case-only duplicates collapse; FamilyName
            // must not be null here.
            return string.Join("|", new[] { famille.FamilyName.ToLowerInvariant() }
                .Concat(famille.Aliases.Select(a => a.ToLowerInvariant()))
                .Distinct());
        }

        public static string ContentType(string extension)
        {
            switch ((extension ?? string.Empty).ToLowerInvariant())
            {
                case ".woff2": return "font/woff2";
                case ".otf": return "font/otf";
                default: return "font/ttf";
            }
        }

        public static string CssFormat(string fichier)
        {
            if (fichier == null) return "truetype";
            if (fichier.EndsWith(".woff2", StringComparison.OrdinalIgnoreCase)) return "woff2";
            if (fichier.EndsWith(".otf", StringComparison.OrdinalIgnoreCase)) return "opentype";
            return "truetype";
        }

        public static string CssEscape(string s)
        {
            if (string.IsNullOrEmpty(s)) return string.Empty;
            return s.Replace("\\", "\\\\").Replace("'", "\\'");
        }

        /// <summary>JSON exige par le plugin de polices de l'editeur JODIT :
        /// fontsList = { "'Famille','Fallback'":"Libelle affiche", ... }
        /// La premiere cle est la pile par defaut (vide = police systeme).</summary>
        public static string BuildJoditFontListJson(FontCatalog catalog)
        {
            StringBuilder sb = new StringBuilder(2048);
            // The empty key comes first so the editor's default entry maps to the system font.
            sb.Append("{").Append(JsonString(string.Empty)).Append(":").Append(JsonString("Default"));
            if (catalog != null)
            {
                foreach (FontFamilyEntry fam in catalog.Families)
                {
                    sb.Append(',').Append(JsonString(fam.Stack)).Append(':').Append(JsonString(fam.Label));
                }
            }
            sb.Append('}');
            return sb.ToString();
        }

        /// <summary>JSON COMPLET du catalogue :
        /// - families[] : resume utilisable directement par l'editeur (sans parser le @font-face)
        ///   avec family, label, group, stack, aliases, hasBold, hasItalic, compte et faces.
        /// - default : famille servie par defaut, pour pre-remplir le select de l'editeur.
        /// Ne contient PAS le CSS detaille, qui est un endpoint separe.</summary>
        public static string BuildCatalogJson(FontCatalog catalog)
        {
            StringBuilder sb = new StringBuilder(8192);
            // "default" is null when there is no catalog or no default family, and JsonString then
            // emits a bare null.
            sb.Append("{\"default\":").Append(JsonString(catalog != null && catalog.DefaultFamily != null ? catalog.DefaultFamily.FamilyName : null));
            sb.Append(",\"families\":[");
            if (catalog != null)
            {
                bool premiereFamille = true;
                // Families are sorted by group then label with the current culture, so order can
                // differ between server locales; BuildCss and the Jodit list keep catalogue order.
                foreach (FontFamilyEntry fam in catalog.Families.OrderBy(x => x.Group, StringComparer.CurrentCultureIgnoreCase).ThenBy(x => x.Label, StringComparer.CurrentCultureIgnoreCase))
                {
                    if (!premiereFamille) sb.Append(',');
                    premiereFamille = false;
                    sb.Append("{\"family\":").Append(JsonString(fam.FamilyName))
                      .Append(",\"label\":").Append(JsonString(fam.Label))
                      .Append(",\"group\":").Append(JsonString(fam.Group))
                      .Append(",\"stack\":").Append(JsonString(fam.Stack));
                    sb.Append(",\"aliases\":[");
                    bool premierAlias = true;
                    foreach (string alias in fam.Aliases)
                    {
                        if (!premierAlias) sb.Append(',');
                        premierAlias = false;
                        sb.Append(JsonString(alias));
                    }
                    sb.Append(']');
                    // hasBold checks an upright 700 face and hasItalic an italic 400 face; other
                    // weights do not count.
                    sb.Append(",\"hasBold\":").Append(fam.HasWeight(700, false) ? "true" : "false")
                      .Append(",\"hasItalic\":").Append(fam.HasWeight(400, true) ? "true" : "false")
                      .Append(",\"compte\":").Append(fam.OwnerAccountId.ToString(CultureInfo.InvariantCulture));
                    sb.Append(",\"faces\":[");
                    bool premierFace = true;
                    foreach (FontFaceEntry face in fam.Faces)
                    {
                        if (!premierFace) sb.Append(',');
                        premierFace = false;
                        // Only the TTF name is listed per face; the sync client downloads exactly
                        // these names.
                        sb.Append("{\"weight\":").Append(face.Weight.ToString(CultureInfo.InvariantCulture))
                          .Append(",\"italic\":").Append(face.IsItalic ? "true" : "false")
                          .Append(",\"ttf\":").Append(JsonString(face.TtfFile))
                          .Append('}');
                    }
                    sb.Append("]}");
                }
            }
            sb.Append("]}");
            return sb.ToString();
        }

        public static string JsonString(string s)
        {
            if (s == null) return "null";
            StringBuilder sb = new StringBuilder(s.Length + 8);
            sb.Append('"');
            foreach (char c in s)
            {
                // Only quote, backslash and control characters are escaped; everything else,
                // including non-ASCII, is written as is, which JSON allows.
                if (c == '"' || c == '\\') sb.Append('\\').Append(c);
                else if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
                else sb.Append(c);
            }
            sb.Append('"');
            return sb.ToString();
        }

        /// <summary>ETag (If-None-Match) du manifeste des polices d'un compte.
        /// Inclut le compte dans l'etag pour ne pas partager le cache entre comptes.</summary>
        public static string CacheTag(FontCatalog catalog, int compte, string ressource)
        {
            if (catalog == null) throw new ArgumentNullException("catalog");
            // The tag changes when the catalogue stamp or family count changes, and the account id
            // keeps tags distinct across accounts. Example: resource "css", account 12 gives
            // "css-12-<ticks hex>-<count>".
            return "\"" + ressource + "-" + compte.ToString(CultureInfo.InvariantCulture) + "-" + catalog.Stamp.Ticks.ToString("x", CultureInfo.InvariantCulture) + "-" + catalog.Families.Count.ToString(CultureInfo.InvariantCulture) + "\"";
        }

        /// <summary>Version du catalogue (ticks de son horodatage en hexa), "0" sans catalogue.</summary>
        public static string VersionTag(FontCatalog catalog)
        {
            return catalog == null ? "0" : catalog.Stamp.Ticks.ToString("x", CultureInfo.InvariantCulture);
        }

        /// <summary>RESULTAT d'une resolution de fichier de police : fichier valide OU rejet
        /// motive pour le journal. <c>Allowed</c> = FullPath utilisable telle quelle.</summary>
        public sealed class FileVerdict
        {
            public string FullPath { get; internal set; }
            public string Extension { get; internal set; }
            public bool Allowed { get; internal set; }
            public string Reason { get; internal set; }
        }

        /// <summary>Resout une demande de fichier de police : borne a la liste blanche
        /// d'extensions, aux noms simples (pas de traversee), aux fichiers presents dans
        /// le catalogue et au dossier du compte proprietaire.
        /// Appelant : positionne le Content-Type avec ContentType(extension),
        /// envoie le fichier en stream.</summary>
        public static FileVerdict TryResolveFile(FontCatalog catalog, string configFolderData, int compteDemande, string fichierDemande)
        {
            // The verdict starts as refused; only the final step sets Allowed, so every early
            // return is a rejection.
            FileVerdict verdict = new FileVerdict { Allowed = false };
            string demande = (fichierDemande ?? string.Empty).Trim();
            // Rejects any name carrying a directory part or "..", so only bare file names reach
            // the catalogue lookup.
            if (demande.Length == 0 || demande != Path.GetFileName(demande) || demande.IndexOf("..", StringComparison.Ordinal) >= 0)
            {
                // Nom de fichier pas simple : traversee ou sortie du dossier.
                verdict.Reason = "nom de fichier non simple";
                return verdict;
            }

            string extension = Path.GetExtension(demande);
            if (!AllowedExtensions.Contains(extension, StringComparer.OrdinalIgnoreCase))
            {
                verdict.Reason = "extension hors liste blanche";
                return verdict;
            }
            verdict.Extension = extension;

            // The file must appear in the catalogue as a TTF or WOFF2 name of a family owned by
            // the requested account; that family decides which account folder is used.
            FontFamilyEntry famille = catalog == null ? null : catalog.Families.FirstOrDefault(fam => fam.OwnerAccountId == compteDemande && fam.Faces.Any(face => string.Equals(face.TtfFile, demande, StringComparison.OrdinalIgnoreCase) || string.Equals(face.Woff2File, demande, StringComparison.OrdinalIgnoreCase)));
            if (famille == null)
            {
                verdict.Reason = "fichier absent du catalogue";
                return verdict;
            }

            string dossier = FontCatalogService.FontsFolder(configFolderData, famille.OwnerAccountId);
            string candidat = Path.GetFullPath(Path.Combine(dossier, demande));
            // The trailing separator keeps a sibling folder sharing the prefix (for example fonts2
            // beside fonts) from passing the containment test.
            string dossierReel = Path.GetFullPath(dossier).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            if (!candidat.StartsWith(dossierReel, StringComparison.OrdinalIgnoreCase))
            {
                verdict.Reason = "chemin hors du dossier du compte";
                return verdict;
            }

            if (!File.Exists(candidat))
            {
                verdict.Reason = "fichier introuvable sur le disque";
                return verdict;
            }

            verdict.FullPath = candidat;
            verdict.Allowed = true;
            return verdict;
        }
    }
}
