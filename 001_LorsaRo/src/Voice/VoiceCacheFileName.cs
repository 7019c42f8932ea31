/*
 * Derives spoken-audio cache file names. Build joins the cleaned text with a
 * "_rate_volume.idVoice" suffix, and Finish adds "_T<ms>" for a positive trim and the extension,
 * then applies ReplaceInvalidFileNameChars. LegacyCandidates rebuilds names with the suffix cut to
 * 25 characters and keeps only those that differ from Build's result. IdVoiceFor yields the
 * idVoice part.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using LorsaRo.Extensions;

namespace LorsaRo.Voice
{
    /// <summary>
    /// Derives the cached voice file name.
    /// </summary>
    public static class VoiceCacheFileName
    {
        private const int LegacyTruncateFrom = 26;
        private const int LegacyTruncateTo = 25;

        /// <summary>
        /// Example: ("hello", 0, 100, "Piper-x", 500, "wav") passes "hello_0_100.Piper-x_T500.wav"
        /// to ReplaceInvalidFileNameChars.
        /// </summary>
        public static string Build(string cleanedText, int voiceRate, int voiceVolume,
                                   string idVoice, int trimMs, string extension)
        {
            string suffix = Suffix(voiceRate, voiceVolume, idVoice);
            return Finish(cleanedText + suffix, trimMs, extension);
        }

        /// <summary>File names an older build may have written for the same input.</summary>
        public static IReadOnlyList<string> LegacyCandidates(string cleanedText, int voiceRate,
                                                             int voiceVolume, string idVoice,
                                                             int trimMs, string extension)
        {
            var current = Build(cleanedText, voiceRate, voiceVolume, idVoice, trimMs, extension);

            string truncated = Suffix(voiceRate, voiceVolume, idVoice);
            // A suffix of 26 or more characters is cut to its first 25; shorter suffixes stay
            // whole.
            if (truncated.Length >= LegacyTruncateFrom)
                truncated = truncated.Substring(0, LegacyTruncateTo);

            var candidates = new List<string>(2);

            // Candidates with a truncated suffix, without and with the trim marker.
            string untrimmed = Finish(cleanedText + truncated, 0, extension);
            // With a short suffix and trimMs 500, this name lacks "_T500" and is kept, while the
            // marked name equals current and is dropped. With trimMs 0, both equal current and the
            // list is empty.
            if (!string.Equals(untrimmed, current, StringComparison.Ordinal))
                candidates.Add(untrimmed);

            string marked = Finish(cleanedText + truncated, trimMs, extension);
            // When trimMs is 0 or less, marked equals untrimmed, so Contains prevents a duplicate.
            if (!string.Equals(marked, current, StringComparison.Ordinal) &&
                !candidates.Contains(marked))
                candidates.Add(marked);

            return candidates;
        }

        public static string IdVoiceFor(string voiceName, string engineKey)
        {
            // A null value becomes empty. "piper:fr_FR-siwis-medium" yields
            // "Piper-fr_FR-siwis-medium", and GetFileNameWithoutExtension also drops any folder
            // and the last extension of the model.
            var voice = voiceName ?? string.Empty;

            // A value that carries its own engine is authoritative.
            if (VoiceEngines.TryParse(voice, out var engine, out var model))
                return engine.CacheLabel + Path.GetFileNameWithoutExtension(model);

            // Otherwise it is a voice of the given engine family.
            var family = VoiceEngines.FromKey(engineKey);
            // Reached only for values without an engine prefix; a null or unknown engineKey skips
            // this branch.
            if (family != null)
                return family.CacheLabel + Path.GetFileNameWithoutExtension(voice);

            const string windowsPrefix = "Microsoft Server Speech Text to Speech Voice (";
            // Trim('(') drops the parenthesis, and Math.Min keeps Substring in range, so a value
            // ending before "(" gives just "Loc-". Example: "...Voice (xx-XX, Name)" becomes
            // "Loc-xx-XX_Name".
            if (voice.StartsWith(windowsPrefix.Trim('('), StringComparison.OrdinalIgnoreCase))
            {
                var n = Math.Min(windowsPrefix.Length, voice.Length);
                return "Loc-" + voice.Substring(n).Trim().TrimEnd(')').Replace(",", "_").Replace(" ", "");
            }
            return voice;
        }

        private static string Suffix(int voiceRate, int voiceVolume, string idVoice)
        {
            // Invariant culture fixes the digits and the minus sign; a null idVoice leaves the
            // suffix ending in '.'.
            return "_" + voiceRate.ToString(CultureInfo.InvariantCulture)
                 + "_" + voiceVolume.ToString(CultureInfo.InvariantCulture)
                 + "." + (idVoice ?? string.Empty);
        }

        private static string Finish(string stem, int trimMs, string extension)
        {
            if (trimMs > 0)
                stem = stem + "_T" + trimMs.ToString(CultureInfo.InvariantCulture);
            return (stem + "." + (extension ?? string.Empty)).ReplaceInvalidFileNameChars("_");
        }
    }
}
