/*
 * Fingerprints voice inputs: Compute hashes the UTF-8 bytes of the Canonical string with SHA-256
 * and keeps a hex prefix, and IsWellFormed accepts only strings of that exact shape.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace LorsaRo.Voice
{
    /// <summary>
    /// Records which voice inputs a cached voice file was produced with.
    /// </summary>
    public static class VoiceCacheSignature
    {
        public const string HeaderName = "voiceSignature";
        public const string QueryParamName = "signature";
        /// <summary>
        /// Must stay at most 64, the hex length of a SHA-256 hash, or the Substring in Compute
        /// throws.
        /// </summary>
        public const int Length = 16;

        /// <summary>Canonical form: "KEY=value" pairs sorted by key, joined by ';'.</summary>
        public static string Canonical(IEnumerable<KeyValuePair<string, string>> inputs)
        {
            // Null input yields an empty string, which Compute still hashes, so null and an empty
            // sequence share one signature. Example: {VoiceRate:"0", Lng:"fr"} becomes
            // "Lng=fr;VoiceRate=0".
            if (inputs == null) return string.Empty;
            // OrderBy is stable, so duplicate keys keep their input order and all of them enter
            // the hash.
            return string.Join(";",
                inputs.OrderBy(p => p.Key, StringComparer.Ordinal)
                      .Select(p => p.Key + "=" + (p.Value ?? string.Empty)));
        }

        /// <summary>First 16 lowercase hex of the SHA-256 of the canonical form.</summary>
        public static string Compute(IEnumerable<KeyValuePair<string, string>> inputs)
        {
            byte[] hash;
            using (var sha = SHA256.Create())
                hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Canonical(inputs)));

            var sb = new StringBuilder(Length);
            // Each byte adds two characters, so the loop stops after 8 bytes.
            for (int i = 0; i < hash.Length && sb.Length < Length; i++)
                sb.Append(hash[i].ToString("x2", CultureInfo.InvariantCulture));
            return sb.ToString().Substring(0, Length);
        }

        public static bool IsWellFormed(string value)
        {
            if (string.IsNullOrEmpty(value) || value.Length != Length) return false;
            foreach (var c in value)
                if (!((c >= '0' && c <= '9') || (c >= 'a' && c <= 'f'))) return false;
            return true;
        }

        /// <summary>Canonical input keys.</summary>
        public static class Keys
        {
            /// <summary>
            /// Changing any key text changes the canonical string, and so the signature, of inputs
            /// built with that key.
            /// </summary>
            public const string IDCompte = "IDCompte";
            public const string Lng = "Lng";
            public const string Voice = "Voice";
            public const string VoiceRate = "VoiceRate";
            public const string VoiceVolume = "VoiceVolume";
            public const string VoiceTrimEnd = "VoiceTrimEnd";
            public const string FileType = "DiffusionSoundFileType";
            public const string UseCustomWavFiles = "UseCustomWavFiles";
            public const string HasPremiumVoice = "HasPremiumVoice";
        }
    }
}
