using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace LorveRia.Fonts
{
    /// <summary>
    /// Administration des polices d'un compte : validation d'un fichier déposé et suppression de fichiers.
    /// </summary>
    public static class FontAdminService
    {
        /// <summary>Borne de réception d'un fichier de police, en octets : <c>5 &#215; 1024 &#215; 1024</c>.</summary>
        public const long MaxUploadBytes = 5242880;
        /// <summary>Extensions de police acceptées par l'upload.</summary>
        public static readonly string[] UploadExtensions = new[] { ".ttf", ".otf" };

        /// <summary>Rendu de la validation d'un dépôt, après réception du fichier par le serveur HTTP.</summary>
        public sealed class DepositVerdict
        {
            /// <summary>Indique si le fichier est accepté.</summary>
            public bool Accepted { get; internal set; }
            /// <summary>Raison du refus lorsqu'il y en a un.</summary>
            public string Error { get; internal set; }
            /// <summary>Famille CSS annoncée par le fichier.</summary>
            public string FamilyName { get; internal set; }
            /// <summary>Nombre de faces de la famille dans le catalogue du compte.</summary>
            public int Faces { get; internal set; }
            /// <summary>Avertissements à montrer à l'opérateur (graisse absente…).</summary>
            public List<string> Warnings { get; } = new List<string>();
        }

        /// <summary>
        /// Valide un fichier de police déjà reçu. On dépose le <c>.ttf</c> ou <c>.otf</c> natif : c'est ce
        /// que le player peut lire.
        /// Un <c>.woff2</c> ou un <c>.woff</c> déposé tout seul est refusé : le player ne sait pas le lire.
        /// </summary>
        /// <remarks>
        /// Une police variable est refusée : le player ne lit que l'instance par défaut et synthétise les
        /// autres graisses, aux mauvaises métriques. Il faut déposer un fichier statique par graisse.
        /// Un fichier refusé est supprimé.
        /// </remarks>
        public static async Task<DepositVerdict> ValidateDepositAsync(string configRoot, int compte, string fullPath)
        {
            // The verdict starts refused; every early return below leaves Accepted false with
            // Error set.
            var v = new DepositVerdict { Accepted = false };
            var info = FontFileReader.Read(fullPath);
            // A null read covers any unparsable file, including a .woff or .woff2 renamed or
            // uploaded alone; both cases end with the file removed.
            if (info == null || info.IsVariable)
            {
                // The refused file is deleted before returning, ignoring any failure, so it never
                // shows up in the next catalog scan.
                TryDeleteQuiet(fullPath);
                v.Error = info == null
                    ? "Fichier de police illisible (un .woff2 ou un .woff n'est pas lisible par le player : deposer le .ttf)."
                    : "Police VARIABLE refusee : le player n'en lit que l'instance par defaut et synthetise les autres graisses, aux mauvaises metriques. Deposer un fichier statique par graisse.";
                return v;
            }
            v.Accepted = true;
            v.FamilyName = info.FamilyName;

            // The catalog is reloaded after the file is on disk, so the new face is already
            // counted when the folder stamp changed.
            var cat = await FontCatalogService.LoadAsync(configRoot, compte).ConfigureAwait(false);
            var family = cat.Families.FirstOrDefault(f =>
                string.Equals(f.FamilyName, info.FamilyName, System.StringComparison.OrdinalIgnoreCase));
            // If the family is not found (for example the stamp did not move and a cached catalog
            // was returned), the new file is counted as a single face.
            v.Faces = family != null ? family.Faces.Count : 1;
            // Only issues whose File equals the family name are kept, which matches the weight
            // warnings keyed by family, not the per-file read errors.
            v.Warnings.AddRange(cat.Issues
                .Where(i => string.Equals(i.File, info.FamilyName, System.StringComparison.OrdinalIgnoreCase))
                .Select(i => i.Message));
            return v;
        }

        /// <summary>
        /// Supprime des fichiers du dossier de polices du compte, fichier natif et <c>.woff2</c> associé.
        /// Chaque nom est résolu à partir du dossier ; un nom qui en sortirait est refusé en bloc (retour -1).
        /// </summary>
        public static int DeleteFiles(string configRoot, int compte, IEnumerable<string> files, System.Action<string, System.Exception> logWarn)
        {
            var folder = FontCatalogService.FontsFolder(configRoot, compte);
            // A trailing separator is forced so that a sibling folder such as "fonts2" cannot pass
            // the prefix test below.
            var folderFull = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                             + Path.DirectorySeparatorChar;
            var resolved = new List<string>();
            // A null list is treated as empty and returns 0.
            foreach (var name in files ?? Enumerable.Empty<string>())
            {
                if (string.IsNullOrWhiteSpace(name))
                {
                    continue;
                }
                // Blank names are skipped silently, but one bad name rejects the whole batch
                // before anything is deleted.
                var trimmed = name.Trim();
                // Un nom reste un simple nom de fichier : pas d'espace de chemin transmis par le navigateur.
                if (trimmed != Path.GetFileName(trimmed) || trimmed.IndexOf("..", System.StringComparison.Ordinal) >= 0)
                {
                    return -1;
                }
                // Second guard after the name check: the resolved full path must still sit inside
                // the account folder.
                var full = Path.GetFullPath(Path.Combine(folder, trimmed));
                if (!full.StartsWith(folderFull, System.StringComparison.OrdinalIgnoreCase))
                {
                    return -1;
                }
                resolved.Add(full);
            }

            int deleted = 0;
            // Deletion only starts once every name has been validated, so a -1 return means
            // nothing was removed.
            foreach (var full in resolved)
            {
                // Only the native file counts toward the result; a missing native file still lets
                // its .woff2 companion be removed.
                if (File.Exists(full) && TryDelete(full, logWarn))
                {
                    deleted++;
                }
                // For example "Roboto-Bold.ttf" also removes "Roboto-Bold.woff2" if it exists.
                var woff2 = Path.ChangeExtension(full, ".woff2");
                if (File.Exists(woff2))
                {
                    TryDelete(woff2, logWarn);
                }
            }
            return deleted;
        }

        /// <summary>
        /// Returns false and reports through logWarn, which may be null, instead of throwing on IO
        /// or access errors.
        /// </summary>
        private static bool TryDelete(string path, System.Action<string, System.Exception> logWarn)
        {
            try
            {
                File.Delete(path);
                return true;
            }
            catch (IOException ex) { logWarn?.Invoke("[FONTS] suppression impossible : " + path, ex); }
            catch (System.UnauthorizedAccessException ex) { logWarn?.Invoke("[FONTS] acces refuse : " + path, ex); }
            return false;
        }

        private static void TryDeleteQuiet(string path)
        {
            try { if (File.Exists(path)) File.Delete(path); } catch { }
        }
    }
}
