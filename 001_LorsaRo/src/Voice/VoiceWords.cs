using System;

namespace LorsaRo.Voice
{
    /// <summary>Rules for entries of the voice word lists.</summary>
    public static class VoiceWords
    {
        /// <summary>
        /// A word-list entry whose text is this prefix followed by a number is a gong
        /// reference (e.g. "bell5").
        /// </summary>
        public const string GongPrefix = "bell";

        public static bool IsGong(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return false;
            var t = text.Trim();
            // The prefix matches without regard to case, and spaces around the text are trimmed
            // first.
            if (!t.StartsWith(GongPrefix, StringComparison.OrdinalIgnoreCase)) return false;
            // int.TryParse accepts a sign, so "bell-1" counts as a gong but "bell" alone does not.
            return int.TryParse(t.Substring(GongPrefix.Length), out _);
        }

        /// <summary>True for a gong's file name, with or without folder and extension.</summary>
        public static bool IsGongFile(string fileName)
        {
            if (string.IsNullOrWhiteSpace(fileName)) return false;
            var name = fileName;
            // Both slash kinds are handled so Windows and URL-style paths both work.
            int slash = Math.Max(name.LastIndexOf('/'), name.LastIndexOf('\\'));
            if (slash >= 0) name = name.Substring(slash + 1);
            int dot = name.LastIndexOf('.');
            // A dot at position zero is kept, so a name like ".bell5" is not treated as a gong.
            if (dot > 0) name = name.Substring(0, dot);
            return IsGong(name);
        }
    }
}
