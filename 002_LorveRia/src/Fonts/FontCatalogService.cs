/*
 * Builds the font catalog of an account by scanning the shared folder (account 0) and then the
 * account's own folder, reading each .ttf or .otf with FontFileReader and grouping faces under the
 * family name found inside the file. Each folder's fonts.json is loaded before its fonts, so
 * display hints apply as each family is created. Unreadable files, variable fonts and .woff2 files
 * without a native twin become issues rather than failures. Results are cached per root and
 * account against the newest write time of the scanned folders and their files, so an unchanged
 * folder returns the same catalog instance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace LorveRia.Fonts
{
    /// <summary>
    /// Dépôt et inventaire des polices d'un compte.
    /// </summary>
    /// <remarks>
    /// Une police se résout à partir de ses métadonnées binaires (<see cref="FontFileReader"/>), jamais
    /// à partir du nom du fichier. Les polices partagées sont sous le compte <c>0</c> ; celles du compte
    /// passent devant.
    /// </remarks>
    public static class FontCatalogService
    {
        /// <summary>Sous-dossier des polices, sous le dossier du compte.</summary>
        public const string FontsFolderName = "fonts";

        /// <summary>Identifiant réservé aux polices partagées entre comptes.</summary>
        public const int SharedAccountId = 0;

        /// <summary>Groupe d'affichage repris quand le fichier n'en propose pas.</summary>
        private const string DefaultGroup = "Polices";

        /// <summary>
        /// Fichier des indications éditoriales, dans le dossier des polices.
        /// </summary>
        private const string CatalogFileName = "fonts.json";

        // Extensions des fichiers de police natifs.
        private static readonly string[] NativeExtensions = new[] { ".ttf", ".otf" };

        /// <summary>
        /// Guards only the cache dictionary; the scan runs outside the lock, so callers that see
        /// the same outdated stamp each build a catalog and the last one written stays in the
        /// cache.
        /// </summary>
        private static readonly object _sync = new object();
        /// <summary>
        /// Maps "root|account" to the stamp the catalog was built against and the catalog itself,
        /// which is handed out as is to every caller with a matching stamp.
        /// </summary>
        private static readonly Dictionary<string, Tuple<DateTime, FontCatalog>> _cache
            = new Dictionary<string, Tuple<DateTime, FontCatalog>>();

        /// <summary>Charge le catalogue, partagé puis propre. La faute d'un fichier isole ce fichier.</summary>
        public static async Task<FontCatalog> LoadAsync(string configFolderData, int idCompte)
        {
            // A zero or negative account reads only the shared folder; account 12 gives {0, 12},
            // scanned in that order so the account can displace shared families.
            var ids = idCompte > 0 ? new[] { SharedAccountId, idCompte } : new[] { SharedAccountId };
            var key = configFolderData + "|" + idCompte.ToString(CultureInfo.InvariantCulture);
            // Takes the latest stamp across the folders, starting from MinValue; calling
            // EnsureFontsFolder here creates any missing folder as a side effect.
            var stamp = ids.Select(a => FolderStamp(EnsureFontsFolder(configFolderData, a)))
                           .Aggregate(DateTime.MinValue, (a, b) => b > a ? b : a);
            lock (_sync)
            {
                // Only an exactly equal stamp counts as a hit; any newer file or folder time
                // forces a full rescan.
                if (_cache.TryGetValue(key, out var hit) && hit.Item1 == stamp)
                {
                    return hit.Item2;
                }
            }

            // The stamp is the one computed before scanning, so a file written during the scan has
            // a later time and triggers another rebuild on the next call.
            var catalog = new FontCatalog { Stamp = stamp };
            foreach (var id in ids)
            {
                await ScanAccountAsync(configFolderData, id, catalog).ConfigureAwait(false);
            }

            // Runs after every folder is scanned, so the weight check sees families as merged
            // across shared and account folders.
            CheckWeights(catalog);
            lock (_sync)
            {
                _cache[key] = Tuple.Create(stamp, catalog);
            }
            return catalog;
        }

        /// <summary>Dossier des polices d'un compte ; 0 désigne le dossier partagé.</summary>
        public static string FontsFolder(string configFolderData, int idCompte)
        {
            // Root "/data" and account 12 give "/data/12/fonts"; account 0 gives "/data/0/fonts".
            return Path.Combine(configFolderData,
                idCompte.ToString(CultureInfo.InvariantCulture), FontsFolderName);
        }

        /// <summary>
        /// Crée le dossier des polices s'il manque, sans rien y écrire.
        /// </summary>
        public static string EnsureFontsFolder(string configFolderData, int idCompte)
        {
            var fontsFolder = FontsFolder(configFolderData, idCompte);
            // Creation errors are swallowed and the path is returned anyway; a folder that still
            // does not exist then yields MinValue in FolderStamp and is skipped by the scan.
            try
            {
                if (!Directory.Exists(fontsFolder))
                {
                    Directory.CreateDirectory(fontsFolder);
                }
            }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
            return fontsFolder;
        }

        private static DateTime FolderStamp(string folder)
        {
            try
            {
                if (!Directory.Exists(folder))
                {
                    return DateTime.MinValue;
                }
                // Le dossier ET ses fichiers : un remplacement de police garde la même date de dossier.
                var dir = new DirectoryInfo(folder);
                // Only top-level files are compared; subfolders are not read.
                DateTime latest = dir.LastWriteTimeUtc;
                foreach (var f in dir.GetFiles())
                {
                    if (f.LastWriteTimeUtc > latest)
                    {
                        latest = f.LastWriteTimeUtc;
                    }
                }
                return latest;
            }
            catch (IOException) { return DateTime.MinValue; }
            catch (UnauthorizedAccessException) { return DateTime.MinValue; }
        }

        private static async Task ScanAccountAsync(string configFolderData, int idCompte, FontCatalog catalog)
        {
            var folder = FontsFolder(configFolderData, idCompte);
            if (!Directory.Exists(folder))
            {
                return;
            }
            string[] files;
            try { files = Directory.GetFiles(folder); }
            catch (IOException) { return; }
            catch (UnauthorizedAccessException) { return; }

            // Stems of .woff2 files, compared without case, so "Roboto-Bold.WOFF2" pairs with
            // "roboto-bold.ttf".
            var woff2 = new HashSet<string>(files.Where(f => HasExtension(f, ".woff2"))
                                                 .Select(Path.GetFileNameWithoutExtension),
                                            StringComparer.OrdinalIgnoreCase);
            // Noms des fichiers natifs vus, pour signaler les .woff2 orphelins.
            var seenNative = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            // fonts.json avant les fichiers : ses indications s'appliquent à la création de chaque famille.
            var meta = await FontCatalogMetadata.LoadAsync(
                Path.Combine(folder, CatalogFileName), catalog.Issues).ConfigureAwait(false);
            // A later folder's default replaces an earlier one only when it is non-blank, so the
            // shared default survives an account without its own.
            if (!string.IsNullOrWhiteSpace(meta.DefaultFamilyName))
            {
                catalog.DeclaredDefault = meta.DefaultFamilyName;
            }

            // Sorting without case fixes the order in which families are first created, which is
            // the menu order.
            foreach (var file in files.OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
            {
                if (!NativeExtensions.Any(e => HasExtension(file, e)))
                {
                    continue;
                }
                var stem = Path.GetFileNameWithoutExtension(file);
                // The stem is recorded before the file is read, so an unreadable .ttf still keeps
                // its .woff2 from being reported as an orphan.
                seenNative.Add(stem);

                byte[] head;
                try { head = await ReadAllBytesAsync(file).ConfigureAwait(false); }
                catch (IOException) { head = null; }
                catch (UnauthorizedAccessException) { head = null; }
                // A null buffer, from an I/O error or a short read, is reported the same way as a
                // file the reader rejects.
                var info = head == null ? null : FontFileReader.Read(head);
                if (info == null)
                {
                    catalog.Issues.Add(new FontCatalogIssue
                    {
                        File = Path.GetFileName(file),
                        Message = "fichier de police illisible ou corrompu, ignore",
                    });
                    continue;
                }
                // Variable : refusée.
                if (info.IsVariable)
                {
                    catalog.Issues.Add(new FontCatalogIssue
                    {
                        File = Path.GetFileName(file),
                        Message = "police VARIABLE refusee (le player n'en lit que l'instance par defaut et synthetise les autres graisses) - fournir des fichiers statiques par graisse",
                    });
                    continue;
                }

                // A face with no usable weight (zero or negative) is filed as 400.
                var family = FindOrCreate(catalog, info.FamilyName, idCompte, meta);
                family.Faces.Add(new FontFaceEntry
                {
                    Weight = info.Weight > 0 ? info.Weight : 400,
                    IsItalic = info.IsItalic,
                    TtfFile = Path.GetFileName(file),
                    Woff2File = woff2.Contains(stem) ? stem + ".woff2" : null,
                });
            }

            // Un woff2 seul : affiché sur le web, absent sur borne. Signalé.
            foreach (var f in files.Where(x => HasExtension(x, ".woff2")))
            {
                if (!seenNative.Contains(Path.GetFileNameWithoutExtension(f)))
                {
                    catalog.Issues.Add(new FontCatalogIssue
                    {
                        File = Path.GetFileName(f),
                        Message = "woff2 sans .ttf correspondant : la police sera ABSENTE sur borne alors qu'elle s'affichera sur le web - deposer le .ttf",
                    });
                }
            }
        }

        private static bool HasExtension(string path, string ext)
        {
            return string.Equals(Path.GetExtension(path), ext, StringComparison.OrdinalIgnoreCase);
        }

        private static async Task<byte[]> ReadAllBytesAsync(string path)
        {
            using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read, 65536, FileOptions.Asynchronous))
            {
                // The whole file is loaded into memory; if the file is shorter than its reported
                // length, the short read returns null instead of a partial buffer.
                var buffer = new byte[fs.Length];
                int read = 0;
                while (read < buffer.Length)
                {
                    int n = await fs.ReadAsync(buffer, read, buffer.Length - read).ConfigureAwait(false);
                    if (n <= 0)
                    {
                        break;
                    }
                    read += n;
                }
                return read == buffer.Length ? buffer : null;
            }
        }

        private static FontFamilyEntry FindOrCreate(FontCatalog catalog, string familyName, int idCompte, FontCatalogMetadata meta)
        {
            // The family match ignores case, so "roboto" from one folder and "Roboto" from another
            // land in the same entry.
            var existing = catalog.Families.FirstOrDefault(f =>
                string.Equals(f.FamilyName, familyName, StringComparison.OrdinalIgnoreCase));
            if (existing != null)
            {
                // Le compte passe devant le partagé.
                if (existing.OwnerAccountId == idCompte)
                {
                    return existing;
                }
                // An account family with the same name as a shared one removes the shared entry
                // with all its faces instead of merging them; the new entry is appended, so it
                // moves to the end of the menu.
                if (idCompte > 0)
                {
                    catalog.Families.Remove(existing);
                }
                else
                {
                    return existing;
                }
            }

            // Defaults are the family name as label, the default group and "Name, sans-serif" as
            // stack; Apply then overwrites only the non-blank values from fonts.json and adds its
            // aliases.
            var fam = new FontFamilyEntry { FamilyName = familyName, OwnerAccountId = idCompte, Label = familyName, Group = DefaultGroup };
            fam.Stack = familyName + ", sans-serif";
            meta.Apply(fam);
            catalog.Families.Add(fam);
            return fam;
        }

        /// <summary>
        /// Signale une famille livrée en 400 sans graisse 700 : le player synthétiserait un faux gras
        /// aux mauvaises métriques.
        /// </summary>
        private static void CheckWeights(FontCatalog catalog)
        {
            foreach (var f in catalog.Families)
            {
                // A family with a single face is never flagged; faces 400 and 400 italic without
                // 700 are. The issue carries the family name rather than a file name, which is
                // what FontAdminService matches its warnings on.
                if (f.Faces.Count > 1 && f.HasWeight(400, false) && !f.HasWeight(700, false))
                {
                    catalog.Issues.Add(new FontCatalogIssue
                    {
                        File = f.FamilyName,
                        Message = "graisse 700 (gras) absente : le player SYNTHETISERA un faux gras aux mauvaises metriques, le web appliquera le vrai",
                    });
                }
            }
        }
    }
}
