// Part of the stand-in for the Egelke.Eid.Client package (see Readers.cs): the JSON description
// of the card the stand-in finds. EID_STANDIN_CARD names the file, for example:
//   {
//     "reader": "Test reader",                       optional, the name Readers.List gives
//     "kind": "eid",                                 optional; any other value is a card that is not an eID
//     "identity": { "surname": "Peeters", "firstNames": "Jan", "nationalNr": "85073003328" },
//     "address": { },
//     "picture": "photo.jpg"                         optional, relative to the description's folder
//   }
using System.Text.Json;
using Egelke.Eid.Client.Model;

namespace Egelke.Eid.Client
{
    internal sealed class CardDescription
    {
        internal const string EnvironmentVariable = "EID_STANDIN_CARD";
        private const string DefaultReaderName = "eID stand-in reader";

        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };

        public string Reader { get; set; }
        public string Kind { get; set; }
        public Identity Identity { get; set; }
        public Address Address { get; set; }
        public string Picture { get; set; }

        public string ReaderName => string.IsNullOrWhiteSpace(Reader) ? DefaultReaderName : Reader;

        public bool IsEid => string.IsNullOrWhiteSpace(Kind) || string.Equals(Kind.Trim(), "eid", StringComparison.OrdinalIgnoreCase);

        /// <summary>The described card, or null when no description file is named or it does not exist.</summary>
        public static CardDescription Find(out string path)
        {
            path = Environment.GetEnvironmentVariable(EnvironmentVariable);
            if (string.IsNullOrWhiteSpace(path) || !File.Exists(path))
            {
                return null;
            }
            path = Path.GetFullPath(path);
            return Read(path);
        }

        public static CardDescription Read(string path)
        {
            return JsonSerializer.Deserialize<CardDescription>(File.ReadAllText(path), Options) ?? new CardDescription();
        }

        public byte[] ReadPicture(string descriptionPath)
        {
            if (string.IsNullOrWhiteSpace(Picture))
            {
                return null;
            }
            return File.ReadAllBytes(Path.Combine(Path.GetDirectoryName(descriptionPath) ?? string.Empty, Picture));
        }
    }
}
