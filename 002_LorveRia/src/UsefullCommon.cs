using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using HtmlAgilityPack;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;
using LorveRia.CommonResources;

namespace LorveRia
{
    /// <summary>
    /// Shared helpers of the player and the libraries: localized labels of the common resources,
    /// JSON files and embedded text resources.
    /// </summary>
    public static class UsefullCommon
    {
        private static readonly JsonSerializerOptions JsonFileOptions = new JsonSerializerOptions { WriteIndented = true };

        public static string GetResourcesInscription(string key, CultureInfo ci)
        {
            return ResourceInscription.ResourceManager.GetString(key, ci);
        }

        public static string GetResourcesPublicCaller(string key, CultureInfo ci)
        {
            return ResourcePublicCaller.ResourceManager.GetString(key, ci);
        }

        public static string GetResourcesGrid(string key, CultureInfo ci)
        {
            return ResourceGrid.ResourceManager.GetString(key, ci);
        }

        public static string GetResourcesMeteo(string key, CultureInfo ci)
        {
            return ResourceMeteo.ResourceManager.GetString(key, ci);
        }

        public static string GetResourcesMessages(string key, CultureInfo ci)
        {
            return ResourceMessages.ResourceManager.GetString(key, ci);
        }

        public static string GetResourceStatParTachePublic(string key, CultureInfo ci)
        {
            return ResourceStatParTachePublic.ResourceManager.GetString(key, ci);
        }

        /// <summary>The probable-wait widget shares the labels of the per-task statistics.</summary>
        public static string GetResourceTempParTachePrevuPublic(string key, CultureInfo ci)
        {
            return ResourceStatParTachePublic.ResourceManager.GetString(key, ci);
        }

        /// <summary>
        /// Reads an inline CSS style ("width:10px; color:red") into a dictionary: keys lower-cased,
        /// keys and values trimmed; a later declaration of a key wins.
        /// </summary>
        public static Dictionary<string, string> GetHTMLStylesDictionnary(string style)
        {
            var styles = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string declaration in (style ?? string.Empty).Split(';'))
            {
                int colon = declaration.IndexOf(':');
                if (colon <= 0)
                    continue;
                string key = declaration.Substring(0, colon).Trim().ToLowerInvariant();
                if (key.Length > 0)
                    styles[key] = declaration.Substring(colon + 1).Trim();
            }
            return styles;
        }

        /// <summary>
        /// Attributes of the first tag of an HTML fragment (names lower-cased, values decoded),
        /// e.g. the parameters of a <c>&lt;uc:widget type="clock" id="c1" .../&gt;</c> tag.
        /// </summary>
        public static Dictionary<string, string> Read_InnerTag(string html)
        {
            var attributes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var doc = new HtmlDocument();
            doc.LoadHtml(html ?? string.Empty);
            HtmlNode tag = doc.DocumentNode.Descendants().FirstOrDefault(n => n.NodeType == HtmlNodeType.Element);
            if (tag != null)
            {
                foreach (HtmlAttribute attribute in tag.Attributes)
                    attributes[attribute.Name.ToLowerInvariant()] = attribute.DeEntitizeValue;
            }
            return attributes;
        }

        /// <summary>Attribute of a media player widget that names its playlists (ids separated by ',' or ';').</summary>
        public const string PlaylistIdsAttribute = "playlistid";

        /// <summary>
        /// Playlist ids (numbers) a screen plays: the <see cref="PlaylistIdsAttribute"/> of each
        /// <c>type="mediaplayer"</c> widget of its HTML, or the value its Properties give that
        /// widget (<c>playlistid_{widgetid}=…</c>, which wins, as the layout reader applies it).
        /// </summary>
        public static List<int> GetScreenPlaylistIds(string screenProperties, string contentHtml)
        {
            var overrides = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string pair in (screenProperties ?? string.Empty).TrimStart('?').Split('&'))
            {
                int eq = pair.IndexOf('=');
                string key = eq < 0 ? pair : pair.Substring(0, eq);
                if (key.StartsWith(PlaylistIdsAttribute + "_", StringComparison.OrdinalIgnoreCase))
                    overrides[key.Substring(PlaylistIdsAttribute.Length + 1)] = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
            }

            var ids = new List<int>();
            var doc = new HtmlDocument();
            doc.LoadHtml(contentHtml ?? string.Empty);
            foreach (HtmlNode widget in doc.DocumentNode.Descendants().Where(n => string.Equals(n.GetAttributeValue("type", null), "mediaplayer", StringComparison.OrdinalIgnoreCase)))
            {
                string id = widget.GetAttributeValue("id", string.Empty);
                string list = overrides.TryGetValue(id, out string fromProperties) ? fromProperties : widget.GetAttributeValue(PlaylistIdsAttribute, string.Empty);
                foreach (string playlistId in list.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
                {
                    if (int.TryParse(playlistId, out int plid) && !ids.Contains(plid))
                        ids.Add(plid);
                }
            }
            return ids;
        }

        /// <summary>Writes the object as indented JSON, creating the folder if needed.</summary>
        public static void WriteJsonObjectToFile<T>(T obj, string path)
        {
            string folder = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(folder))
                Directory.CreateDirectory(folder);
            File.WriteAllText(path, JsonSerializer.Serialize(obj, JsonFileOptions));
        }

        /// <summary>The object read from a JSON file; default when the file is missing or empty.</summary>
        public static T ReadJsonObjectFromFile<T>(string path)
        {
            if (!File.Exists(path))
                return default;
            string json = File.ReadAllText(path);
            return string.IsNullOrWhiteSpace(json) ? default : JsonSerializer.Deserialize<T>(json);
        }

        public static async Task<T> ReadJsonObjectFromFileAsync<T>(string path)
        {
            if (!File.Exists(path))
                return default;
            await using FileStream stream = File.OpenRead(path);
            return stream.Length == 0 ? default : await JsonSerializer.DeserializeAsync<T>(stream).ConfigureAwait(false);
        }

        /// <summary>
        /// Text of the resource "nameSpace.fileName" embedded in this library; empty when there is
        /// none.
        /// </summary>
        public static string GetEmbeddedResource(string nameSpace, string fileName)
        {
            using Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(nameSpace + "." + fileName);
            if (stream == null)
                return string.Empty;
            using StreamReader reader = new StreamReader(stream);
            return reader.ReadToEnd();
        }
    }
}
