using System.Text.Json.Serialization;
using Newtonsoft.Json;

namespace LorsaRo.DTO.Playlist;

/// <summary>Represents a single media element in an SCheduling playlist (image, video, audio, or newsfeed).</summary>
public class PlaylistElement
{
    /// <summary>
    /// Exposed as a constant and never read by the members shown here.
    /// </summary>
    public const string plVersion = "3";

    /// <summary>Gets or sets the base media element (IDMediasSource, title, type).</summary>
    [JsonPropertyName("0")]
    [JsonProperty(PropertyName = "0")]
    public BaseMediaElmt Base { get; set; } = new BaseMediaElmt();

    /// <summary>Gets or sets the extended configuration (timing, scaling, URLs, etc.).</summary>
    [JsonPropertyName("config")]
    [JsonProperty(PropertyName = "config")]
    public ConfigMedia Config { get; set; } = new ConfigMedia();

    /// <summary>Initializes a new instance of the <see cref="PlaylistElement"/> class.</summary>
    public PlaylistElement() { }

    /// <summary>
    /// Initializes a fully populated <see cref="PlaylistElement"/>.
    /// </summary>
    /// <param name="IDMediasSource">Media identifier (or source identifier for feeds).</param>
    /// <param name="type">Media type: image, video, audio, newsfeed…</param>
    /// <param name="location">Local file path or URL.</param>
    /// <param name="volume">Playback volume (0–100).</param>
    /// <param name="duration">Display duration in seconds.</param>
    /// <param name="scaling">Image scaling mode (Crop, Stretch, Best Fit).</param>
    /// <param name="title">Display title.</param>
    /// <param name="info">Description text.</param>
    /// <param name="annotation">Annotation text.</param>
    /// <param name="width">Target display width.</param>
    /// <param name="height">Target display height.</param>
    /// <param name="poster">Poster image URL.</param>
    /// <param name="order">Sequence order.</param>
    public PlaylistElement(
        string IDMediasSource, string type, string location, double volume,
        double duration, string scaling, string title, string info,
        string annotation, double width, double height, string poster, short order)
    {
        // The source identifier goes to Config.id, not to Base, while type and location go to
        // Base.
        Base.type = type;
        Config.id = IDMediasSource;
        Base.src = location;
        Config.volume = volume;
        Config.duration = duration;
        // One scaling value is copied into the image, belvario and video scaling fields so every media
        // kind reads the same mode.
        Config.imageScaling = Config.belvarioScaling = Config.videoScaling = scaling;
        Config.title = title;
        // Null description and annotation become empty strings; title and poster keep null as
        // passed.
        Config.desc = info ?? "";
        Config.annotation = annotation ?? "";
        Config.width = width;
        Config.height = height;
        Config.poster = poster;
        Config.ordering = order;
    }

    /// <summary>
    /// Compares two playlists regardless of element order.
    /// </summary>
    /// <param name="x">First playlist.</param>
    /// <param name="y">Second playlist.</param>
    /// <returns><see langword="true"/> if both lists contain the same elements.</returns>
    public static bool ScrambledEquals(List<PlaylistElement> x, List<PlaylistElement> y)
    {
        // A null list on either side counts as unequal, even when both are null.
        if (x == null || y == null) return false;
        // Elements are matched by their serialized content and duplicates are counted, e.g. [a,a,b]
        // against [a,b,b] returns false.
        if (x.Count != y.Count) return false;
        var counts = x.Select(e => JsonConvert.SerializeObject(e)).GroupBy(s => s).ToDictionary(g => g.Key, g => g.Count());
        foreach (var key in y.Select(e => JsonConvert.SerializeObject(e)))
        {
            if (!counts.TryGetValue(key, out var n) || n == 0) return false;
            counts[key] = n - 1;
        }
        return true;
    }
}
