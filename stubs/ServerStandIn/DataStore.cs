// Part of the server stand-in (see Program.cs): the data folder it answers from, read and written
// as JSON files under one lock.
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.StaticFiles;

namespace ServerStandIn;

/// <summary>
/// The data folder the stand-in answers from. Files are read on each request, so an edit shows at
/// once; writes (pairing, tickets, what players send) go through one lock and a temporary file.
/// </summary>
public sealed class DataStore
{
    private static readonly JsonDocumentOptions ReadOptions = new() { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
    private static readonly JsonSerializerOptions WriteOptions = new() { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    private static readonly FileExtensionContentTypeProvider ContentTypes = new();
    private readonly object _gate = new();

    public string Root { get; }

    public DataStore(string root) => Root = Path.GetFullPath(root).TrimEnd(Path.DirectorySeparatorChar);

    /// <summary>The folder given with --data, else the data folder beside ServerStandIn.csproj.</summary>
    public static string Locate(string? given)
    {
        if (!string.IsNullOrWhiteSpace(given))
            return Path.GetFullPath(given);
        for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            if (File.Exists(Path.Combine(dir.FullName, "ServerStandIn.csproj")))
                return Path.Combine(dir.FullName, "data");
        return Path.Combine(Directory.GetCurrentDirectory(), "data");
    }

    /// <summary>
    /// Full path of a file of the data folder from a relative path written either way
    /// ("1/a.png", "\1\a.png", "~/1/a.png"); null when the path would leave the folder.
    /// </summary>
    public string? PathOf(params string?[] parts)
    {
        var clean = parts.Select(p => (p ?? string.Empty).Replace('\\', '/').TrimStart('~').Trim('/'))
                         .Where(p => p.Length > 0).ToArray();
        if (clean.Length == 0) return null;
        string full = Path.GetFullPath(Path.Combine(Root, Path.Combine(clean)));
        return full.StartsWith(Root + Path.DirectorySeparatorChar, StringComparison.Ordinal) ? full : null;
    }

    public JsonNode? Read(string rel)
    {
        string? path = PathOf(rel);
        lock (_gate)
            return path != null && File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path), null, ReadOptions) : null;
    }

    public JsonArray Array(string rel) => Read(rel) as JsonArray ?? new JsonArray();
    public JsonObject Object(string rel) => Read(rel) as JsonObject ?? new JsonObject();
    public IEnumerable<JsonObject> Items(string rel) => Array(rel).OfType<JsonObject>();

    public string? Text(params string?[] parts)
    {
        string? path = PathOf(parts);
        return path != null && File.Exists(path) ? File.ReadAllText(path) : null;
    }

    /// <summary>Reads a JSON array, lets <paramref name="change"/> edit it and writes it back, under one lock.</summary>
    public T Update<T>(string rel, Func<JsonArray, T> change)
    {
        lock (_gate)
        {
            string path = PathOf(rel) ?? throw new ArgumentException(rel);
            var array = File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path), null, ReadOptions) as JsonArray ?? new JsonArray() : new JsonArray();
            T result = change(array);
            WriteLocked(path, array.ToJsonString(WriteOptions));
            return result;
        }
    }

    /// <summary>Stores what a player sent under received/ (JSON written indented).</summary>
    public string Save(string rel, JsonNode node) => SaveBytes(rel, System.Text.Encoding.UTF8.GetBytes(node.ToJsonString(WriteOptions)));

    public string SaveBytes(string rel, byte[] bytes)
    {
        string path = PathOf(rel) ?? throw new ArgumentException(rel);
        lock (_gate)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path)!);
            File.WriteAllBytes(path, bytes);
        }
        return Path.GetRelativePath(Root, path).Replace('\\', '/');
    }

    /// <summary>Adds one JSON line to a log file of received/.</summary>
    public void AppendLine(string rel, JsonNode node)
    {
        string path = PathOf(rel) ?? throw new ArgumentException(rel);
        lock (_gate)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path)!);
            File.AppendAllText(path, node.ToJsonString() + Environment.NewLine);
        }
    }

    private static void WriteLocked(string path, string text)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        string tmp = path + ".tmp";
        File.WriteAllText(tmp, text);
        File.Move(tmp, path, true);
    }

    public static string ContentType(string path) =>
        ContentTypes.TryGetContentType(path, out var type) ? type : "application/octet-stream";
}

/// <summary>Reading helpers over the data files' JSON.</summary>
public static class Json
{
    public static string? S(this JsonNode? n, string key) => n?[key] is JsonValue v ? v.ToString() : null;

    public static int I(this JsonNode? n, string key) =>
        n?[key] is JsonValue v && (v.TryGetValue(out int i) || int.TryParse(v.ToString(), out i)) ? i : 0;

    public static long L(this JsonNode? n, string key) =>
        n?[key] is JsonValue v && (v.TryGetValue(out long i) || long.TryParse(v.ToString(), out i)) ? i : 0;

    public static double D(this JsonNode? n, string key) =>
        n?[key] is JsonValue v && (v.TryGetValue(out double d) || double.TryParse(v.ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d)) ? d : 0;

    public static bool B(this JsonNode? n, string key) =>
        n?[key] is JsonValue v && (v.TryGetValue(out bool b) || bool.TryParse(v.ToString(), out b)) && b;

    public static DateTime? Date(this JsonNode? n, string key) =>
        DateTime.TryParse(n.S(key), System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.RoundtripKind, out var d) ? d : null;

    /// <summary>A text given either plain or per language ({"FR": "...", "EN": "..."}): the one for <paramref name="lng"/>, else French, else the first.</summary>
    public static string Loc(this JsonNode? n, string key, string? lng)
    {
        JsonNode? v = n?[key];
        if (v is JsonObject per)
        {
            var hit = per.FirstOrDefault(p => string.Equals(p.Key, lng, StringComparison.OrdinalIgnoreCase)).Value
                      ?? per.FirstOrDefault(p => string.Equals(p.Key, "FR", StringComparison.OrdinalIgnoreCase)).Value
                      ?? per.FirstOrDefault().Value;
            return hit?.ToString() ?? string.Empty;
        }
        return v?.ToString() ?? string.Empty;
    }

    /// <summary>Ids of a list written "1,2" or "1;2"; empty means "all".</summary>
    public static HashSet<int> Ids(string? list) =>
        (list ?? string.Empty).Split(new[] { ',', ';', '|' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .Select(s => int.TryParse(s, out int i) ? i : 0).Where(i => i != 0).ToHashSet();

    /// <summary>A device identity (MAC address) compared without its separators or case.</summary>
    public static string Immat(string? s) =>
        new string((s ?? string.Empty).Where(char.IsLetterOrDigit).ToArray()).ToUpperInvariant();
}
