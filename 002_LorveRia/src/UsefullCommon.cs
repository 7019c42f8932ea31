using System;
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
