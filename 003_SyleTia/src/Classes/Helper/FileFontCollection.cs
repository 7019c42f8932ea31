/*
 * Builds a font collection under a caller-supplied URI key by passing font files or streams to the
 * base class's glyph-typeface registration and counting each face it accepts. Rejected or
 * unreadable inputs are logged one by one and never thrown, so one bad file does not stop the
 * rest.
 */
using Avalonia.Media.Fonts;

namespace SyleTia.Classes.Helper;

/// <summary>
/// Collection de polices alimentée par des fichiers locaux ou des flux, enregistrée sous une clé d'URI.
/// </summary>
internal sealed class FileFontCollection : FontCollectionBase
{
    private readonly Uri _key;

    /// <summary>
    /// Counts only accepted faces, so it can be lower than the number of inputs.
    /// </summary>
    internal int LoadedCount { get; private set; }

    internal FileFontCollection(Uri key, IEnumerable<string> ttfFiles)
    {
        _key = key;
        foreach (var file in ttfFiles)
            AddFromFile(file);
    }

    internal void AddFromFile(string path)
    {
        try
        {
            using var stream = File.OpenRead(path);
            if (TryAddGlyphTypeface(stream, out _))
                LoadedCount++;
            else
                PlayerErrorHelper.WriteLogInfo("[FONTS] refuse par Skia : " + Path.GetFileName(path));
        }
        catch (Exception ex)
        {
            PlayerErrorHelper.WriteLogError("[FONTS] echec de chargement : " + Path.GetFileName(path), ex);
        }
    }

    internal void AddFromStream(Stream s, string label)
    {
        try
        {
            // The stream is not disposed here; the caller keeps ownership of it.
            if (TryAddGlyphTypeface(s, out _))
                LoadedCount++;
            else
                PlayerErrorHelper.WriteLogInfo("[FONTS] refuse par Skia : " + label);
        }
        catch (Exception ex)
        {
            PlayerErrorHelper.WriteLogError("[FONTS] echec de chargement : " + label, ex);
        }
    }

    public override Uri Key => _key;
}
