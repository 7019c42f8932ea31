using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;
using LorveRia.Web;

namespace LorveRia.Fonts
{
    /// <summary>
    /// Synchro des polices depuis le serveur : interroge fonts/list, puis telecharge chaque
    /// fichier absent en local UNE SEULE FOIS. Les fichiers sont immuables (nom horodate),
    /// donc "absent" suffit pour decider - pas besoin de tailles ni de dates.
    /// Dossier local : {LOCAL}/{compte}/fonts/ - fonctionne aussi hors ligne une fois synchro'.
    /// </summary>
    public static class FontSyncService
    {
        /// <summary>
        /// ServerRoot is concatenated directly with relative paths, so it must end with a slash.
        /// </summary>
        public sealed class FontSyncOptions
        {
            public string ServerRoot { get; set; }
            public int IDCompte { get; set; }
            public string LocalConfigDataRoot { get; set; }
            public Action<string> LogInfo { get; set; }
            public Action<string, Exception> LogError { get; set; }

            internal void Info(string m) { if (LogInfo != null) LogInfo(m); }
            internal void Error(string m, Exception e) { if (LogError != null) LogError(m, e); }
        }

        public const string CatalogFileName = "fonts.json";
        private static readonly TimeSpan ListTimeout = TimeSpan.FromSeconds(20);

        /// <summary>Retourne le nombre de fichiers rapatries (0 si rien a faire ou hors ligne).</summary>
        public static async Task<int> SyncAsync(FontSyncOptions options)
        {
            // Without a local root nothing can be written, so the sync is skipped entirely.
            if (options == null || string.IsNullOrEmpty(options.LocalConfigDataRoot)) return 0;

            ListFetch fetch = await FetchListAsync(options).ConfigureAwait(false);
            FontListDto list = fetch == null ? null : fetch.List;
            // An empty or unreachable list leaves local files untouched; nothing is deleted on
            // sync.
            if (list == null || list.families == null || list.families.Count == 0)
            {
                options.Info("[FONTS] catalogue serveur indisponible ou vide - on demarre avec le cache local");
                return 0;
            }
            // Fallback legacy : si le catalogue a ete servi par l'API .ashx historique, on
            // l'utilise aussi pour TOUT le pipeline de fichiers de la synchro.
            bool viaLegacy = fetch.ViaLegacy;

            int downloaded = 0;
            int already = 0;
            int failed = 0;

            // Sauvegarde miroir du catalogue LU en ligne dans {LOCAL}/{ID}/fonts/fonts.json
            // pour chaque compte vu dans la reponse : un registre local des polices
            // disponibles par compte, lisible SANS interroger le serveur.
            await WriteLocalCatalogsAsync(options, list).ConfigureAwait(false);

            foreach (FamilyDto fam in list.families)
            {
                if (fam == null || fam.faces == null) continue;
                foreach (FaceDto face in fam.faces)
                {
                    if (face == null || string.IsNullOrWhiteSpace(face.ttf)) continue;
                    // Un dossier par compte PROPRIETAIRE du fichier : l'endpoint de
                    // telechargement ne sert qu'un compte a la fois.
                    string dossierCompte = LocalFolderForAccount(options, fam.compte);
                    // face.ttf comes from the server; the containment check below rejects names
                    // that would escape the account folder.
                    string localPath = Path.Combine(dossierCompte, face.ttf);
                    if (!IsInsideFolder(dossierCompte, localPath))
                    {
                        options.Info(string.Format(CultureInfo.InvariantCulture, "[FONTS] {0} : nom de fichier hors du dossier du compte", face.ttf));
                        failed++;
                        continue;
                    }

                    // A zero-length file counts as absent and is fetched again, covering an
                    // earlier interrupted write.
                    if (File.Exists(localPath) && new FileInfo(localPath).Length > 0)
                    {
                        already++;
                        continue;
                    }

                    // Downloads run one at a time, in list order.
                    if (await DownloadOneAsync(options, fam.compte, face.ttf, localPath, viaLegacy).ConfigureAwait(false)) downloaded++;
                    else failed++;
                }
            }

            options.Info(string.Format(CultureInfo.InvariantCulture,
                "[FONTS] synchro : {0} rapatriee(s), {1} deja presente(s), {2} en echec", downloaded, already, failed));
            return downloaded;
        }

        private static async Task WriteLocalCatalogsAsync(FontSyncOptions options, FontListDto list)
        {
            // Families are grouped by owning account and each group goes to that account's own
            // fonts.json.
            foreach (var parCompte in list.families.GroupBy(f => f.compte))
            {
                try
                {
                    string compactJson = JsonSerializer.Serialize(
                        new
                        {
                            version = 1,
                            def = parCompte.Key == 0 ? list.def : null,
                            families = parCompte.Select(f => new
                            {
                                family = f.family,
                                label = f.label,
                                group = f.group,
                                stack = f.stack,
                                aliases = f.aliases ?? new List<string>()
                            })
                        },
                        new JsonSerializerOptions { WriteIndented = false, DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull });
                    // Le catalogue serveur nomme ce champ "default" (mot reserve en C#).
                    compactJson = compactJson.Replace("\"def\":", "\"default\":");

                    string folder = LocalFolderForAccount(options, parCompte.Key);
                    string path = Path.Combine(folder, CatalogFileName);
                    // Ecriture dans un fichier temporaire puis deplacement : un lecteur tiers
                    // ne voit jamais un fichier a moitie ecrit.
                    string tmp = path + ".part";
                    using (FileStream fs = new FileStream(tmp, FileMode.Create, FileAccess.Write, FileShare.None, 8192, true))
                    using (StreamWriter sw = new StreamWriter(fs))
                    {
                        await sw.WriteAsync(compactJson).ConfigureAwait(false);
                    }
                    // File.Move does not overwrite here, so the old file is deleted first; between
                    // the two calls the catalogue is briefly absent.
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                    File.Move(tmp, path);
                }
                catch (Exception ex)
                {
                    options.Error(string.Format(CultureInfo.InvariantCulture,
                        "[FONTS] ecriture du catalogue local du compte {0} impossible", parCompte.Key), ex);
                }
            }
        }

        private static async Task<bool> DownloadOneAsync(FontSyncOptions options, int compte, string fileName, string localPath, bool viaLegacy)
        {
            // The download goes to a .part file first; the zero-length check in SyncAsync never
            // sees a half-written font under the final name.
            string tmp = localPath + ".part";
            try
            {
                // L'URL est relative a l'hebergement ServerRoot : l'endpoint attend
                // compte + fichier, rien d'autre.
                string url = (viaLegacy
                    ? options.ServerRoot + "httphandlers/HandlerFonts.ashx?do=file&"
                    : options.ServerRoot + "api/Fonts/file?")
                    + "compte=" + compte.ToString(CultureInfo.InvariantCulture)
                    + "&f=" + Uri.EscapeDataString(fileName);
                using (HttpResponseMessage response = await ConnectionWeb.GetAnHttpClient.GetAsync(url).ConfigureAwait(false))
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        options.Info(string.Format(CultureInfo.InvariantCulture, "[FONTS] {0} : HTTP {1}", fileName, (int)response.StatusCode));
                        return false;
                    }
                    byte[] bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    // An empty body counts as failure so no empty font file is kept.
                    if (bytes == null || bytes.Length == 0) return false;
                    using (FileStream fs = new FileStream(tmp, FileMode.Create, FileAccess.Write, FileShare.None, 81920, true))
                    {
                        await fs.WriteAsync(bytes, 0, bytes.Length).ConfigureAwait(false);
                    }
                    if (File.Exists(localPath)) File.Delete(localPath);
                    File.Move(tmp, localPath);
                    return true;
                }
            }
            catch (Exception ex)
            {
                options.Info(string.Format(CultureInfo.InvariantCulture, "[FONTS] {0} : echec ({1})", fileName, ex.GetType().Name));
                // Cleanup failures are swallowed; the main failure is already logged.
                try { if (File.Exists(tmp)) File.Delete(tmp); } catch { }
                return false;
            }
        }

        /// <summary>Vrai si le chemin designe un fichier situe dans le dossier donne.</summary>
        private static bool IsInsideFolder(string dossier, string chemin)
        {
            try
            {
                string dossierReel = Path.GetFullPath(dossier).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                string cible = Path.GetFullPath(chemin);
                // The length test refuses the folder itself as a target.
                return cible.StartsWith(dossierReel, StringComparison.OrdinalIgnoreCase) && cible.Length > dossierReel.Length;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Dossier local d'un compte, cree au premier besoin.</summary>
        private static string LocalFolderForAccount(FontSyncOptions options, int compte)
        {
            try
            {
                string dossier = Path.Combine(options.LocalConfigDataRoot, compte.ToString(CultureInfo.InvariantCulture), "fonts");
                Directory.CreateDirectory(dossier);
                return dossier;
            }
            catch (Exception ex)
            {
                options.Error("[FONTS] dossier local incalculable", ex);
                // On failure the root folder is returned, so files would land there instead of the
                // per-account folder.
                return options.LocalConfigDataRoot;
            }
        }

        /// <summary>Interroge l'API WebNext d'abord, repasse sur l'URL .ashx legacy si ce
        /// premier appel echoue (reponse HTTP en erreur, exception ou JSON vide). Le document
        /// que retourne le legacy est au format JSON compatible <see cref="FontListDto"/>.</summary>
        private static async Task<ListFetch> FetchListAsync(FontSyncOptions options)
        {
            string compte = options.IDCompte.ToString(CultureInfo.InvariantCulture);
            FontListDto dto = await TryFetchOneAsync(options,
                options.ServerRoot + "api/Fonts/list?compte=" + compte,
                "/api/Fonts/list").ConfigureAwait(false);
            // The legacy endpoint is only tried when the first call returns no DTO, and the flag
            // then routes every file download to legacy too.
            if (dto != null) return new ListFetch { List = dto, ViaLegacy = false };

            dto = await TryFetchOneAsync(options,
                options.ServerRoot + "httphandlers/HandlerFonts.ashx?do=list&compte=" + compte,
                "HandlerFonts.ashx (repli legacy)").ConfigureAwait(false);
            if (dto != null)
            {
                options.Info("[FONTS] catalogue servi par le LEGACY (WebNext absent de ce serveur)");
                return new ListFetch { List = dto, ViaLegacy = true };
            }
            return null;
        }

        /// <summary>Un test d'URL : HTTP 200 + JSON valide => DTO, sinon null.</summary>
        private static async Task<FontListDto> TryFetchOneAsync(FontSyncOptions options, string url, string libelle)
        {
            try
            {
                // The timeout covers only the list request; file downloads use the shared client's
                // own timeout.
                using (CancellationTokenSource cts = new CancellationTokenSource(ListTimeout))
                using (HttpResponseMessage response = await ConnectionWeb.GetAnHttpClient.GetAsync(url, cts.Token).ConfigureAwait(false))
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        options.Info(string.Format(CultureInfo.InvariantCulture, "[FONTS] {0} a repondu {1}", libelle, (int)response.StatusCode));
                        return null;
                    }
                    string json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    // Case-insensitive matching lets server names like "Families" bind to these
                    // lowercase properties; a "null" body deserializes to null and triggers the
                    // fallback.
                    return JsonSerializer.Deserialize<FontListDto>(json, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                }
            }
            catch (Exception ex)
            {
                options.Info("[FONTS] " + libelle + " injoignable (" + ex.GetType().Name + ")");
                return null;
            }
        }

        // ---- DTO locaux, calques sur le JSON du serveur
        private sealed class FontListDto
        {
            /// <summary>
            /// Lowercase names mirror the server JSON; "def" stands in for the reserved word
            /// "default".
            /// </summary>
            public string def { get; set; }
            public List<FamilyDto> families { get; set; }
        }
        private sealed class FamilyDto
        {
            public string family { get; set; }
            public string label { get; set; }
            public string group { get; set; }
            public string stack { get; set; }
            public List<string> aliases { get; set; }
            public int compte { get; set; }
            public List<FaceDto> faces { get; set; }
        }
        private sealed class FaceDto
        {
            public int weight { get; set; }
            public bool italic { get; set; }
            public string ttf { get; set; }
        }

        /// <summary>Tuple interne : le DTO + le flag "etait-ce le fallback legacy ?".</summary>
        private sealed class ListFetch
        {
            public FontListDto List { get; set; }
            public bool ViaLegacy { get; set; }
        }
    }
}
