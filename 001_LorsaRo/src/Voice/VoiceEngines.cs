using System;
using System.Collections.Generic;

namespace LorsaRo.Voice
{
    /// <summary>A locally installed speech synthesizer.</summary>
    public sealed class LocalVoiceEngine
    {
        /// <summary>
        /// Only this assembly can create engines, so All lists every engine there is.
        /// </summary>
        internal LocalVoiceEngine(string key, string prefix, string cacheLabel,
                                  string displayLabel, string executable)
        {
            Key = key;
            Prefix = prefix;
            CacheLabel = cacheLabel;
            DisplayLabel = displayLabel;
            Executable = executable;
        }

        /// <summary>Stable identifier of the engine.</summary>
        public string Key { get; }

        /// <summary>
        /// Prefix of a stored voice value that selects this engine ("piper:", "kokoro:").
        /// </summary>
        public string Prefix { get; }

        /// <summary>
        /// Identifies this engine in the cache file name ("Piper-", "Kokoro-").
        /// </summary>
        public string CacheLabel { get; }

        public string DisplayLabel { get; }
        public string Executable { get; }
    }

    /// <summary>The speech synthesizers this client can run, and the value format each uses.</summary>
    public static class VoiceEngines
    {
        /// <summary>
        /// The prefix selects the engine in stored values and the cache label goes into cache file
        /// names, so changing either breaks existing settings and cache files.
        /// </summary>
        public static readonly LocalVoiceEngine Piper = new LocalVoiceEngine(
            "piper", "piper:", "Piper-", "Piper", "piper.exe");

        public static readonly LocalVoiceEngine Kokoro = new LocalVoiceEngine(
            "kokoro", "kokoro:", "Kokoro-", "Kokoro", "sherpa-onnx-offline-tts.exe");

        /// <summary>
        /// TryParse checks engines in this order and returns the first prefix that matches.
        /// </summary>
        public static readonly IReadOnlyList<LocalVoiceEngine> All = new[] { Piper, Kokoro };

        /// <summary>
        /// Resolves a stored voice value, e.g. "piper:fr_FR-siwis-medium",
        /// to its engine and model.
        /// </summary>
        public static bool TryParse(string value, out LocalVoiceEngine engine, out string model)
        {
            engine = null;
            model = null;
            if (string.IsNullOrEmpty(value)) return false;

            foreach (var candidate in All)
            {
                // Prefix matching ignores case, so "PIPER:x" also selects Piper with the model
                // "x".
                if (value.StartsWith(candidate.Prefix, StringComparison.OrdinalIgnoreCase))
                {
                    engine = candidate;
                    // The model keeps its original case and may be empty when the value is the
                    // bare prefix.
                    model = value.Substring(candidate.Prefix.Length);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True only when the value starts with the prefix of a known engine.
        /// </summary>
        public static bool IsLocalVoice(string value) => TryParse(value, out _, out _);

        public static LocalVoiceEngine FromKey(string key)
        {
            // Keys match without regard to case; null, empty or unknown keys give null.
            if (string.IsNullOrEmpty(key)) return null;
            foreach (var e in All)
                if (string.Equals(e.Key, key, StringComparison.OrdinalIgnoreCase)) return e;
            return null;
        }

        /// <summary>Composes the stored voice value for an engine and its model.</summary>
        public static string MakeValue(LocalVoiceEngine engine, string model)
        {
            if (engine == null) throw new ArgumentNullException("engine");
            // A null model gives the bare prefix, which TryParse reads back as an empty model.
            return engine.Prefix + (model ?? string.Empty);
        }
    }
}
