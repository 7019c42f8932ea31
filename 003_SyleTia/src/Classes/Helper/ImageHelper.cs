using Avalonia.Media.Imaging;
using Avalonia.Platform;
using Avalonia.Rendering.SceneGraph;
using System;
using System.Collections.Concurrent;
using Avalonia;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.IO;

using LorveRia.Web;
 

namespace SyleTia.Classes.Helper
{
    public static class ImageHelper
    {
        // Taille maximale des dictionnaires de diagnostic avant purge.
        private const int MaxLastErrors = 64;

        // Nombre d'octets de tête lus pour la sonde de signature.
        private const int SignatureProbeBytes = 65536;

        // Taille de rasterisation des ressources SVG.
        private const int SvgResourceRasterSize = 256;

        /// <summary>
        /// Backslashes become forward slashes, so the same file reached with either separator
        /// shares one diagnostic key.
        /// </summary>
        private static string NormalizeKey(string path) => path.Replace('\\', '/');

        internal static bool TryGetLastDecodeError(string localPath, out Exception? ex)
        {
            ex = null;
            if (string.IsNullOrEmpty(localPath)) return false;
            // TryRemove makes each stored error consumable only once.
            return _lastDecodeError.TryRemove(NormalizeKey(localPath), out ex) && ex != null;
        }

        // Compteur d'échecs par (chemin|raison), borné.
        private static readonly ConcurrentDictionary<string, int> _decodeFailCounts = new();

        // Dernière exception de décodage par fichier, consommée par
        // `TryGetLastDecodeError`.
        private static readonly ConcurrentDictionary<string, Exception> _lastDecodeError = new();

        // Dernière ligne de log émise PAR (fichier|raison) + durée de silence
        // minimale avant épisode suivant — sans ça, un fichier qui échoue en
        // boucle inonde le journal alors qu'une ligne suffit.
        private static readonly ConcurrentDictionary<string, DateTime> _lastLogUtc = new();
        private static readonly TimeSpan NewEpisodeAfter = TimeSpan.FromMinutes(5);

        /// <summary>
        /// Never throws. Counts failures per path and reason, remembers the last exception, and
        /// logs only the first occurrence, every hundredth, and the first after five quiet minutes.
        /// </summary>
        private static void LogDecodeFailure(string localPath, string reason, Exception? ex = null,
            double widthmax = double.NaN, double heightmax = double.NaN)
        {
            try
            {
                var key = NormalizeKey(localPath ?? string.Empty);
                if (ex != null)
                {
                    // When a dictionary passes its limit it is cleared outright rather than
                    // trimmed, which resets all counts and episodes together.
                    if (_lastDecodeError.Count > MaxLastErrors) _lastDecodeError.Clear();
                    _lastDecodeError[key] = ex;
                }

                // With an exception the key uses the exception type instead of the reason text, so
                // reasons that embed a varying fileLen still group under one key.
                var failKey = key + "|" + (ex?.GetType().Name ?? reason);
                if (_decodeFailCounts.Count > MaxLastErrors) _decodeFailCounts.Clear();
                var count = _decodeFailCounts.AddOrUpdate(failKey, 1, (_, c) => c + 1);

                // Occurrence 1 toujours tracée ; ensuite 1x/100 occurrences, ou
                // 1ʳᵉ occurrence après >5 min de silence = NOUVEL ÉPISODE,
                // loggée avec compteur cumulé.
                var nowUtc = DateTime.UtcNow;
                // The quiet gap is measured from the last logged line, not the last failure, so
                // steady failures are reported again every five minutes.
                bool newEpisode = !_lastLogUtc.TryGetValue(failKey, out var prev)
                    || nowUtc - prev > NewEpisodeAfter;
                if (!(count == 1 || count % 100 == 0 || newEpisode))
                    return;
                if (_lastLogUtc.Count > MaxLastErrors) _lastLogUtc.Clear();
                _lastLogUtc[failKey] = nowUtc;

                // Contexte mémoire et signature du fichier joints à chaque épisode loggé.
                var fmt = reason;
                // The new-episode marker is added only when this is not the very first occurrence.
                var detail = newEpisode && count > 1 ? ", NOUVEL ÉPISODE" : string.Empty;
                var msg = $"[IMG-DECODE] échec chargement image locale (occurrence n°{count}{detail}) : {fmt} — path='{localPath}' — cible w={Fmt(widthmax)} h={Fmt(heightmax)}"
                        + (ex != null ? $" — {ex.GetType().Name}: {ex.Message}" : " — AUCUNE exception (le décodeur a renvoyé null)")
                        + " | " + SnapshotMemory() + " | " + ProbeImageSignature(localPath);
                if (ex != null) PlayerErrorHelper.WriteLogError(msg, ex);
                else PlayerErrorHelper.WriteLogInfo(msg);
            }
            catch { }
        }

        private static string Fmt(double d) => double.IsNaN(d) ? "NaN" : d.ToString("0.##", CultureInfo.InvariantCulture);

        /// <summary>
        /// Photographie mémoire attachée à chaque épisode d'échec de décodage
        /// d'image (voir <see cref="LogDecodeFailure"/>) : mémoire managée, heap
        /// natif si une sonde est disponible, et état du cache de bitmaps.
        /// </summary>
        private static string SnapshotMemory()
        {
            try
            {
                // Integer division floors to whole megabytes, so values under 1 Mo show as 0.
                long managedMb = GC.GetTotalMemory(false) / (1024 * 1024);
                string nativeMb = "n/a";
                try
                {
                    // A throwing native probe only drops that one field; the rest of the snapshot
                    // is still built.
                    var np = MemoryDiagnostics.NativeHeapAllocatedProbe;
                    if (np != null) nativeMb = (np() / (1024 * 1024)).ToString() + "Mo";
                }
                catch { }
                return $"mem: managed={managedMb}Mo nativeHeap={nativeMb} " +
                       $"bmpCache={BitmapMemoryCache.CachedCount}/{BitmapMemoryCache.CachedBytes / (1024 * 1024)}Mo" +
                       $"(budget {BitmapMemoryCache.BudgetBytes / (1024 * 1024)}Mo)";
            }
            catch (Exception ex)
            {
                return $"mem: KO({ex.GetType().Name})";
            }
        }

        // ── Sonde de signature du fichier (diagnostic) ────────────
        // Lit les octets de tête et décrit la signature : magic du format pour
        // un fichier non-JPEG ; pour un JPEG, le premier marqueur SOF0-3 avec
        // dimensions et composantes, ou son absence (JPEG tronqué / scan cassé).
        private static string ProbeImageSignature(string? path)
        {
            try
            {
                // The result is diagnostic text only; it never throws, and any I/O error is folded
                // into "KO".
                if (string.IsNullOrEmpty(path) || !File.Exists(path)) return "sig: fichier absent";

                byte[] head = new byte[SignatureProbeBytes];
                int read;
                using var fs = File.OpenRead(path);
                // Reads at most 64 KiB; a shorter file simply gives a smaller read count without
                // throwing.
                read = fs.ReadAtLeast(head, head.Length, throwOnEndOfStream: false);

                if (read < 4) return $"sig: illisible ({read} octet(s) lus)";

                if (head[0] != 0xFF || head[1] != 0xD8)
                {
                    bool looksRaster = LooksLikeRasterImage(head);
                    return $"sig: non-JPEG — magic={head[0]:X2}{head[1]:X2}{head[2]:X2}{head[3]:X2}" +
                           (looksRaster ? " (raster reconnu)" : " (NON-raster : SVG/HTML/corrompu ?)");
                }

                // Scan des marqueurs : si aucun SOF* n'apparaît → JPEG
                // tronqué ou structure anormale.
                int i = 2;
                // The loop keeps i + 9 inside the bytes read, because a SOF header needs nine
                // bytes after the marker.
                while (i + 9 < read)
                {
                    if (head[i] != 0xFF) { i++; continue; }
                    byte marker = head[i + 1];
                    // SOI, EOI and restart markers have no length field, so only the two marker
                    // bytes are skipped.
                    if (marker == 0xD8 || marker == 0xD9 || (marker >= 0xD0 && marker <= 0xD7)) { i += 2; continue; }
                    if (marker >= 0xC0 && marker <= 0xC3)
                    {
                        // Marqueurs Baseline/Extended/Progressive/Lossless.
                        string kind = marker switch {
                            0xC0 => "BASELINE", 0xC1 => "EXT-SEQ", 0xC2 => "PROGRESSIVE", _ => "LOSSLESS" };
                        // SOF layout: two length bytes and one precision byte come before the
                        // big-endian height and width.
                        int h = (head[i + 5] << 8) | head[i + 6];
                        int w = (head[i + 7] << 8) | head[i + 8];
                        return $"sig: JPEG {kind} {w}x{h} comps={head[i + 9]}";
                    }
                    int seg = (head[i + 2] << 8) | head[i + 3];
                    // Segment length includes its own two bytes, so anything below 2 would stall
                    // or move backward.
                    if (seg < 2) break; // segment corrompu — arrêt du scan
                    i += 2 + seg;
                }

                return $"sig: JPEG (SOF absent des {read / 1024} premiers Ko)";
            }
            catch (Exception ex)
            {
                return $"sig: KO({ex.GetType().Name})";
            }
        }

        /// <summary>
        /// Chargement d'une image depuis un fichier local ou une ressource embarquée,
        /// avec décodage éventuellement réduit (DecodeToWidth/DecodeToHeight) lorsque
        /// widthmax/heightmax sont positifs.
        /// </summary>
        
        public static Bitmap? LoadFromPath(string imgPath, double widthmax = -1, double heightmax = -1)
        {
            // Leading dots are trimmed, so "./img.png" becomes the resource "/img.png".
            if (imgPath.StartsWith("."))
            {
                return LoadFromResource(imgPath.TrimStart('.'));
            }
            else if (!(imgPath.StartsWith("avares://")
                || imgPath.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
                || imgPath.StartsWith("https://", StringComparison.OrdinalIgnoreCase)))
            {
                // Un chemin `file:///` est ramené à son `LocalPath` avant `File.Exists`.
                string? localImg = imgPath.StartsWith("file:///", StringComparison.OrdinalIgnoreCase) ? new Uri(imgPath).LocalPath : imgPath;
                return LoadFromLocalFile(localImg!, widthmax, heightmax);
            }
            else if (Uri.TryCreate(imgPath, UriKind.Absolute, out Uri? uri))
            {
                // The Uri overload logs http(s) as an unsupported scheme and returns null; web
                // images need LoadFromWeb.
                return LoadFromPath(uri, widthmax, heightmax);
            }

            LogDecodeFailure(imgPath, "chemin non reconnu : Uri.TryCreate(Absolute) a échoué");
            return null;
        }

        public static Bitmap? LoadFromPath(Uri imgPath, double widthmax = -1, double heightmax = -1)
        {
            if (imgPath.IsAbsoluteUri && imgPath.IsFile)
            {
                return LoadFromLocalFile(imgPath.LocalPath, widthmax, heightmax);
            }
            if (imgPath.IsAbsoluteUri && imgPath.Scheme == "avares")
            {
                return LoadFromResource(imgPath.ToString());
            }
            if (imgPath.IsAbsoluteUri)
            {
                LogDecodeFailure(imgPath.ToString(), "schéma d'URI non pris en charge");
                return null;
            }
            // A relative Uri goes back to the string overload, which treats it as a local path.
            return LoadFromPath(imgPath.ToString(), widthmax, heightmax);
        }

        private static Bitmap? LoadFromLocalFile(string localPath, double widthmax, double heightmax)
        {
            if (!File.Exists(localPath))
            {
                LogDecodeFailure(localPath, "fichier absent (File.Exists=false)", widthmax: widthmax, heightmax: heightmax);
                return null;
            }

            // The label is computed before decoding, so the failure log names the branch that was
            // attempted.
            string branch = DecodeBranchLabel(widthmax, heightmax);
            try
            {
                // Un fichier 0 octet (téléchargement en cours) n'est pas décodé.
                long fileLen = new FileInfo(localPath).Length;
                if (fileLen <= 0)
                {
                    LogDecodeFailure(localPath, "fichier 0 octet (download en cours ?)", widthmax: widthmax, heightmax: heightmax);
                    return null;
                }

                // Width takes priority over height; the size value is truncated to int, so 0.9
                // would give 0, and that case never reaches here because the guard requires a
                // value above 0.
                if (widthmax > 0)
                {
                    using var fs = File.OpenRead(localPath);
                    var result = Bitmap.DecodeToWidth(fs, (int)widthmax, BitmapInterpolationMode.HighQuality);
                    if (result == null)
                        LogDecodeFailure(localPath, $"{branch} → null sans exception (fileLen={fileLen})", widthmax: widthmax, heightmax: heightmax);
                    return result;
                }
                if (heightmax > 0)
                {
                    using var fs = File.OpenRead(localPath);
                    var result = Bitmap.DecodeToHeight(fs, (int)heightmax, BitmapInterpolationMode.HighQuality);
                    if (result == null)
                        LogDecodeFailure(localPath, $"{branch} → null sans exception (fileLen={fileLen})", widthmax: widthmax, heightmax: heightmax);
                    return result;
                }

                var bmp = new Bitmap(localPath);
                if (bmp == null)
                    LogDecodeFailure(localPath, $"{branch} → null sans exception (fileLen={fileLen})", widthmax: widthmax, heightmax: heightmax);
                return bmp;
            }
            catch (Exception ex)
            {
                LogDecodeFailure(localPath, $"exception au décodage dans {branch}", ex, widthmax, heightmax);
                return null;
            }
        }

        private static string DecodeBranchLabel(double widthmax, double heightmax)
        {
            if (widthmax > 0) return $"DecodeToWidth({(int)widthmax})";
            if (heightmax > 0) return $"DecodeToHeight({(int)heightmax})";
            return "new Bitmap(path) [décodage PLEIN]";
        }

        /// <summary>
        /// Paths without avares are resolved against this assembly's resource root; leading slashes
        /// are stripped so they do not double.
        /// </summary>
        private static Uri ResolveResourceUri(string resourcePath) =>
            resourcePath.StartsWith("avares://")
                ? new Uri(resourcePath)
                : new Uri($"avares://SyleTia/{resourcePath.TrimStart('/', '\\')}");

        /// <summary>
        /// Chargement synchrone d'une image depuis une ressource embarquée.
        /// Un `.svg` est rasterisé via <c>ImageController.CreateSvgBitmap</c>
        /// en 256 px, Avalonia ne décodant pas le SVG.
        /// </summary>
        public static Bitmap LoadFromResource(string resourcePath)
        {
            var uri = ResolveResourceUri(resourcePath);
            // The SVG branch throws when rasterisation fails; other formats throw from the Bitmap
            // constructor instead.
            if (resourcePath != null && resourcePath.EndsWith(".svg", StringComparison.OrdinalIgnoreCase))
            {
                using var assets = AssetLoader.Open(uri);
                using var ms = new MemoryStream();
                assets.CopyTo(ms);
                var bmpSvg = SyleTia.Classes.Controller.ImageController.CreateSvgBitmap(ms.ToArray(), SvgResourceRasterSize, SvgResourceRasterSize);
                if (bmpSvg == null)
                    throw new InvalidOperationException($"Rasterisation SVG impossible : '{resourcePath}'");
                return bmpSvg;
            }
            // The asset stream is not disposed here after the Bitmap is built.
            return new Bitmap(AssetLoader.Open(uri));
        }

        /// <summary>
        /// Octets bruts d'une ressource embarquée.
        /// </summary>
        public static byte[] ReadResourceBytes(string resourcePath)
        {
            using var stream = AssetLoader.Open(ResolveResourceUri(resourcePath));
            using var ms = new MemoryStream();
            stream.CopyTo(ms);
            return ms.ToArray();
        }

        /// <summary>
        /// Même ressource, décodée UNE fois puis partagée.
        /// </summary>
        private static readonly ConcurrentDictionary<string, Bitmap> _resourceBitmapCache = new();

        /// <summary>
        /// One Bitmap instance is shared by every caller, so callers must not dispose it. A load
        /// that throws is not cached and is retried next time.
        /// </summary>
        public static Bitmap LoadFromResourceCached(string resourcePath) =>
            _resourceBitmapCache.GetOrAdd(resourcePath, static p => LoadFromResource(p));

        /// <summary>
        /// Comme <see cref="LoadFromResource"/>, mais null si la ressource est
        /// absente ou illisible au lieu de jeter ; l'échec de lecture est journalisé.
        /// </summary>
        public static Bitmap? TryLoadFromResource(string resourcePath)
        {
            var uri = ResolveResourceUri(resourcePath);
            // A missing resource is not logged; only a decode failure is.
            if (!AssetLoader.Exists(uri)) return null;
            try
            {
                return new Bitmap(AssetLoader.Open(uri));
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.WriteLogError($"[IMG-DECODE] TryLoadFromResource échec '{uri}'", ex);
                return null;
            }
        }

        /// <summary>
        /// Bitmap directement depuis une URL Web (http/https) — rien n'est
        /// écrit sur disque.
        /// </summary>
        public static async Task<Bitmap?> LoadFromWeb(Uri webUriImg, double widthmax = -1, double heightmax = -1)
        {
            // The shared client is not disposed here, only used.
            HttpClient httpClient = ConnectionWeb.GetAnHttpClient;
            try
            {
                // Only HttpRequestException is caught; cancellation, timeouts and a bad URI
                // propagate to the caller.
                byte[] data = await httpClient.GetByteArrayAsync(webUriImg).ConfigureAwait(false);
                if (data == null || data.Length == 0)
                {
                    PlayerErrorHelper.WriteLogInfo($"[IMG-DECODE] LoadFromWeb payload VIDE '{webUriImg}'");
                    return null;
                }
                return DecodeWebBytes(data, widthmax, heightmax);
            }
            catch (HttpRequestException httpEx)
            {
                PlayerErrorHelper.WriteLogError($"[IMG-DECODE] LoadFromWeb erreur HTTP '{webUriImg}'", httpEx);
                return null;
            }
        }

        /// <summary>
        /// A malformed string makes new Uri throw before any request is made.
        /// </summary>
        public static async Task<Bitmap?> LoadFromWeb(string webLinkImg, double widthmax = -1, double heightmax = -1)
            => await LoadFromWeb(new Uri(webLinkImg), widthmax, heightmax).ConfigureAwait(false);

        /// <summary>
        /// Décode des octets déjà téléchargés sans écriture disque. Même
        /// `DecodeToWidth`/`DecodeToHeight` optimisation que
        /// `LoadFromPath(path, widthmax, heightmax)`.
        /// </summary>
        public static Bitmap? DecodeWebBytes(byte[] data, double widthmax = -1, double heightmax = -1)
        {
            // The signature check comes before decoding, so SVG or HTML error pages are rejected
            // instead of reaching the codec.
            if (!LooksLikeRasterImage(data))
            {
                PlayerErrorHelper.WriteLogInfo("[IMG-DECODE] DecodeWebBytes : payload NON-RASTER (SVG/HTML/corrompu) → null");
                return null; // ex. un logo .svg — pas décodable en bitmap
            }
            using var memStreamImg = new MemoryStream(data);
            try
            {
                var bmp = widthmax > 0
                    ? Bitmap.DecodeToWidth(memStreamImg, (int)widthmax, BitmapInterpolationMode.HighQuality)
                    : heightmax > 0
                        ? Bitmap.DecodeToHeight(memStreamImg, (int)heightmax, BitmapInterpolationMode.HighQuality)
                        : new Bitmap(memStreamImg);
                if (bmp == null)
                    PlayerErrorHelper.WriteLogInfo($"[IMG-DECODE] DecodeWebBytes : décodage → null sans exception ({data.Length} o, w={widthmax} h={heightmax})");
                return bmp;
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.WriteLogError("[IMG-DECODE] DecodeWebBytes : exception au décodage", ex);
                return null;
            }
        }

        /// <summary>
        /// Test par signature (magic bytes) : PNG, JPEG, GIF, BMP, ICO ou WebP.
        /// Tout autre contenu (SVG, HTML…) est rejeté.
        /// </summary>
        private static bool LooksLikeRasterImage(byte[] data)
        {
            // Only the first bytes are checked: three or four for most formats, twelve for WebP.
            // Content after a matching prefix may still fail to decode.
            if (data == null || data.Length < 4) return false;

            // PNG
            if (data[0] == 0x89 && data[1] == 0x50 && data[2] == 0x4E && data[3] == 0x47) return true;
            // JPEG
            if (data[0] == 0xFF && data[1] == 0xD8 && data[2] == 0xFF) return true;
            // GIF
            if (data[0] == 0x47 && data[1] == 0x49 && data[2] == 0x46) return true;
            // BMP
            if (data[0] == 0x42 && data[1] == 0x4D) return true;
            // ICO
            if (data[0] == 0x00 && data[1] == 0x00 && data[2] == 0x01 && data[3] == 0x00) return true;
            // WebP : RIFF....WEBP
            if (data.Length >= 12 && data[0] == 0x52 && data[1] == 0x49 && data[2] == 0x46 && data[3] == 0x46
                                  && data[8] == 0x57 && data[9] == 0x45 && data[10] == 0x42 && data[11] == 0x50) return true;

            return false; // SVG, HTML, ou inconnu — jamais tenter de décoder ça en bitmap
        }
    }
}
