using System;
using System.Collections.Concurrent;
using Avalonia.Media;
using LorveRia.Fonts;

namespace SyleTia.Classes.Helper;

/// <summary>
/// Traduit un <c>font-family</c> lu dans un modèle (nom seul ou liste CSS) en <see cref="FontFamily"/>
/// Avalonia : famille de la collection des polices du player ("fonts:belvario", alias du catalogue
/// compris), sinon police installée sur le système, sinon la famille par défaut (Arimo embarquée).
/// Les résultats sont mémorisés ; <see cref="Reset"/> les oublie après un chargement de polices.
/// </summary>
public static class FontFamilyResolver
{
    private static readonly ConcurrentDictionary<string, FontFamily> _cache = new(StringComparer.OrdinalIgnoreCase);
    private static readonly string[] GenericFamilies = { "serif", "sans-serif", "monospace", "cursive", "fantasy", "system-ui", "inherit", "initial" };
    private static FontFamily _default;

    /// <summary>Famille par défaut de l'application (Arimo de la collection du player).</summary>
    public static FontFamily Default => _default ??= new FontFamily(PlayerFontLoader.BootDefaultFamilyUri);

    /// <summary>Famille pour un nom ou une liste CSS ; <see cref="Default"/> si rien ne correspond.</summary>
    public static FontFamily Resolve(string fontFamily)
    {
        if (string.IsNullOrWhiteSpace(fontFamily))
            return Default;
        string key = fontFamily.Trim();
        return _cache.GetOrAdd(key, ResolveUncached);
    }

    /// <summary>Oublie les résolutions mémorisées (les polices disponibles ont changé).</summary>
    public static void Reset()
    {
        _cache.Clear();
    }

    private static FontFamily ResolveUncached(string list)
    {
        foreach (string part in list.Split(','))
        {
            string name = part.Trim().Trim('"', '\'').Trim();
            if (name.Length == 0 || Array.Exists(GenericFamilies, g => g.Equals(name, StringComparison.OrdinalIgnoreCase)))
                continue;

            // Catalogue first: a designer name or one of its aliases leads to the file's family name.
            FontFamilyEntry entry = PlayerFontLoader.Catalog?.Resolve(name);
            if (entry != null && PlayerFontLoader.HasFamily(entry.FamilyName))
                return new FontFamily(PlayerFontLoader.PackKey + "#" + entry.FamilyName);

            if (PlayerFontLoader.HasFamily(name))
                return new FontFamily(PlayerFontLoader.PackKey + "#" + name);

            if (IsSystemFont(name))
                return new FontFamily(name);
        }

        PlayerErrorHelper.WriteLogInfo($"[FONTS] famille '{list}' introuvable (collection du player, système) → famille par défaut");
        return Default;
    }

    private static bool IsSystemFont(string name)
    {
        try
        {
            return FontManager.Current.SystemFonts.TryGetGlyphTypeface(name, FontStyle.Normal, FontWeight.Normal, FontStretch.Normal, out _);
        }
        catch (Exception ex)
        {
            PlayerErrorHelper.WriteLogError($"[FONTS] recherche de la police systeme '{name}'", ex);
            return false;
        }
    }
}
