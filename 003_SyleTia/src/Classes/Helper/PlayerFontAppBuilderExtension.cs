using Avalonia;
using Avalonia.Media;

namespace SyleTia.Classes.Helper;

public static class PlayerFontAppBuilderExtension
{
    /// <summary>
    /// Famille par défaut de l'application : la police bundlée Arimo, servie par la collection "fonts:belvario".
    /// </summary>
    public static AppBuilder WithBelvarioDefaultFontFamily(this AppBuilder builder)
    {
        // The default family is an URI into the "fonts:belvario" collection. That collection must
        // be registered before the first render, or the family will not resolve.
        return builder.With(new FontManagerOptions
        {
            DefaultFamilyName = PlayerFontLoader.BootDefaultFamilyUri
        });
    }
}
