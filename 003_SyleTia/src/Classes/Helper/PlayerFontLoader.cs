using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Media;
using Avalonia.Media.Fonts;
using Avalonia.Platform;
using LorveRia.Fonts;

namespace SyleTia.Classes.Helper;

/// <summary>
/// Polices du Player : une collection "fonts:belvario" composée du socle embarqué (Arimo) et des fichiers
/// de polices locaux (dossier fonts du compte 0 et du compte courant).
///  - <see cref="RegisterLocalPackAtBoot"/> : enregistrement synchrone au boot, avant le premier rendu.
///  - <see cref="LoadAsync"/> : repli tardif, construction en tâche de fond si rien n'a encore été enregistré.
/// Tous les logs passent par PlayerErrorHelper.WriteLogInfo/WriteLogError.
/// </summary>
internal static class PlayerFontLoader
{
    internal const string PackKey = "fonts:belvario";

    internal const string BootDefaultFamily = "Arimo";
    /// <summary>
    /// Must stay equal to PackKey + "#" + BootDefaultFamily. PlayerFontAppBuilderExtension uses it
    /// as the app's default family.
    /// </summary>
    internal const string BootDefaultFamilyUri = "fonts:belvario#Arimo";

    private const string SocleFolderUri = "avares://SyleTia/Assets/Fonts/Socle/";

    /// <summary>Fichiers du socle embarqué (fonts:belvario#Arimo).</summary>
    private static readonly string[] SocleFiles = ["arimo-400.ttf", "arimo-400i.ttf", "arimo-700.ttf", "arimo-700i.ttf"];

    private static readonly object _sync = new();
    /// <summary>
    /// _loaded guards LoadAsync so it runs only once. _registered guards the single
    /// AddFontCollection call, whichever path reaches it first. Both flags are read and written
    /// under _sync.
    /// </summary>
    private static bool _loaded;     // construction lancée (1 fois)
    private static bool _registered; // collection enregistrée (1 fois)
    private static FileFontCollection? _collection;

    /// <summary>
    /// La famille nommée est-elle servie par la collection enregistrée ?
    /// </summary>
    internal static bool HasFamily(string? familyName)
    {
        if (string.IsNullOrWhiteSpace(familyName)) return false;
        // Reads a local copy of the field, so a concurrent registration cannot change the
        // reference between the null check and the lookup.
        var collection = _collection;
        if (collection is null) return false;
        try
        {
            // Checks only the Normal style, weight and stretch. A family that has only bold or
            // italic files returns false.
            return collection.TryGetGlyphTypeface(familyName, FontStyle.Normal, FontWeight.Normal, FontStretch.Normal, out _);
        }
        catch (Exception ex)
        {
            PlayerErrorHelper.WriteLogError($"[FONTS] verification de la famille '{familyName}'", ex);
            return false;
        }
    }

    internal static FontCatalog Catalog { get; private set; }

    /// <summary>Racine locale des packs (ConfigData sous le DataFolder résolu), ou string.Empty.</summary>
    internal static string LocalConfigDataRoot()
    {
        // Returns string.Empty when the data folder cannot be resolved. The callers treat empty as
        // "no local fonts".
        try { return Path.Combine(AppContextParams.BelvarioPlayerDataFolder, "ConfigData"); }
        catch (Exception ex) { PlayerErrorHelper.WriteLogError("[FONTS] chemin local indeterminable", ex); return string.Empty; }
    }

    /// <summary>Dossier fonts du compte, ou string.Empty.</summary>
    internal static string LocalFontsFolder(int idCompte)
    {
        var root = LocalConfigDataRoot();
        return string.IsNullOrEmpty(root) ? string.Empty : Path.Combine(root, idCompte.ToString(CultureInfo.InvariantCulture), "fonts");
    }

    /// <summary>
    /// Enregistrement SYNCHRONE, à appeler avant le premier rendu : socle embarqué + fichiers locaux en un seul
    /// cliché, sous l'URI "fonts:belvario". Sans effet si une collection est déjà enregistrée.
    /// </summary>
    internal static void RegisterLocalPackAtBoot(string configDataRoot, int idCompte)
    {
        lock (_sync)
        {
            // After a collection is registered, later calls do nothing. Fonts added on disk after
            // boot are not picked up by this method.
            if (_registered) return;
            try
            {
                var sw = System.Diagnostics.Stopwatch.StartNew();
                // File listing and font parsing happen while _sync is held. LoadAsync blocks on
                // the same lock until boot registration ends.
                var collection = BuildCollection(ListLocalFontFiles(configDataRoot, idCompte), out var socleLoaded);
                Avalonia.Media.FontManager.Current.AddFontCollection(collection);
                _collection = collection;
                _registered = true;
                sw.Stop();
                // Local count = total loaded minus socle. For example, 4 socle fonts and 9 loaded
                // in total means 5 local fonts.
                PlayerErrorHelper.WriteLogInfo($"[FONTS] collection '{PackKey}' enregistree AU BOOT (avant 1er rendu) : socle {socleLoaded}/{SocleFiles.Length} + {collection.LoadedCount - socleLoaded} police(s) locale(s) " +
                                               $"en {sw.ElapsedMilliseconds} ms — A-AVA-274");
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.WriteLogError("[FONTS] enregistrement au boot impossible", ex);
            }
        }
    }

    /// <summary>Construit la collection : socle embarqué, puis fichiers locaux triés (hors noms du socle).</summary>
    private static FileFontCollection BuildCollection(IEnumerable<string> localFiles, out int socleLoaded)
    {
        // Starts from an empty list, so the embedded socle is added first and local files come
        // after it.
        var c = new FileFontCollection(new Uri(PackKey), []);
        foreach (var name in SocleFiles)
        {
            try
            {
                using var s = AssetLoader.Open(new Uri(SocleFolderUri + name));
                c.AddFromStream(s, name);
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.WriteLogError($"[FONTS] socle embarque : ressource illisible {name}", ex);
            }
        }
        // Captured before the local files are added, so it counts only the embedded fonts (0 to
        // 4).
        socleLoaded = c.LoadedCount;
        if (socleLoaded == 0)
            PlayerErrorHelper.WriteLogInfo("[FONTS] socle embarque inutilisable : la famille par defaut n'est garantie que par le pack local");

        // The sort is case-insensitive, so the load order is the same on every file system and
        // every run.
        foreach (var path in localFiles.OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
        {
            var nom = Path.GetFileName(path);
            // Local files named like a socle file are skipped, so the embedded Arimo cannot be
            // replaced by a local copy.
            if (SocleFiles.Contains(nom, StringComparer.OrdinalIgnoreCase)) continue;
            c.AddFromFile(path);
        }
        return c;
    }

    /// <summary>Fichiers .ttf/.otf du dossier fonts du compte 0, puis du compte courant s'il est renseigné.</summary>
    private static List<string> ListLocalFontFiles(string configDataRoot, int idCompte)
    {
        var files = new List<string>();
        if (string.IsNullOrEmpty(configDataRoot)) return files;
        // Account 0 is always scanned. The current account is scanned only when idCompte is
        // positive, so an account of 0 or less reads folder 0 once.
        foreach (var n in idCompte > 0 ? new[] { 0, idCompte } : new[] { 0 })
        {
            var dir = Path.Combine(configDataRoot, n.ToString(CultureInfo.InvariantCulture), "fonts");
            if (!Directory.Exists(dir))
            {
                PlayerErrorHelper.WriteLogInfo($"[FONTS] dossier absent : {dir}");
                continue;
            }
            // The search patterns are case-sensitive on some file systems, so ".TTF" files may not
            // be found there.
            var found = Directory.GetFiles(dir, "*.ttf").Concat(Directory.GetFiles(dir, "*.otf")).ToList();
            PlayerErrorHelper.WriteLogInfo($"[FONTS] compte {n} : {found.Count} fichier(s) dans {dir}");
            files.AddRange(found);
        }
        return files;
    }

    /// <summary>
    /// Chargement tardif (repli, tâche de fond) : lancé une seule fois ; n'enregistre rien si une collection
    /// l'a déjà été entre-temps.</summary>
    internal static async Task LoadAsync(string configDataRoot, int idCompte)
    {
        lock (_sync)
        {
            // _loaded is set before the build starts. A second call returns at once, even if the
            // first one later fails.
            if (_loaded) return;
            _loaded = true;
        }
        try
        {
            var collections = await BuildCollectionsAsync(configDataRoot, idCompte).ConfigureAwait(false);
            lock (_sync)
            {
                // The boot registration may have run while the collection was being built. In that
                // case the built collection is dropped instead of being added twice.
                if (_registered) return; // un autre chemin a gagné la course d'enregistrement
                foreach (var c in collections)
                {
                    Avalonia.Media.FontManager.Current.AddFontCollection(c);
                    _collection = c;
                    PlayerErrorHelper.WriteLogInfo($"[FONTS] collection '{c.Key}' enregistree (repli tardif) : {c.LoadedCount} fichier(s)");
                }
                // An empty result leaves _registered false, so a later RegisterLocalPackAtBoot can
                // still register.
                _registered = collections.Count > 0;
            }
        }
        catch (Exception ex)
        {
            PlayerErrorHelper.WriteLogError("[FONTS] chargement des polices impossible", ex);
        }
    }

    /// <summary>
    /// Charge le catalogue des polices, puis construit la collection (socle + fichiers locaux) si aucune
    /// n'est encore enregistrée.
    /// </summary>
    private static async Task<List<FileFontCollection>> BuildCollectionsAsync(string configDataRoot, int idCompte)
    {
        var result = new List<FileFontCollection>();
        // With no local root, the catalog is not loaded and Catalog stays unset.
        if (string.IsNullOrEmpty(configDataRoot)) return result;
        Catalog = await FontCatalogService.LoadAsync(configDataRoot, idCompte).ConfigureAwait(false);
        foreach (var issue in Catalog.Issues)
            PlayerErrorHelper.WriteLogInfo($"[FONTS] {issue}");

        var localFiles = ListLocalFontFiles(configDataRoot, idCompte);

        bool registered;
        lock (_sync)
        {
            // Checked again after the await, so no collection is built when boot registration has
            // already happened. LoadAsync checks a third time before adding.
            registered = _registered;
        }
        if (!registered)
            result.Add(BuildCollection(localFiles, out _));
        return result;
    }
}
