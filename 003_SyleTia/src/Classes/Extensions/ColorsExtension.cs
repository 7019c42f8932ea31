/*
 * Extension helpers that convert between System.Drawing.Color, Avalonia Color and SolidColorBrush,
 * copying alpha and the three channels unchanged. They also parse strings into colors through
 * GetAsDColor and lighten a color channel by channel.
 */
using LorsaRo.Extensions;
using Avalonia.Media;

namespace SyleTia.Classes.Extensions;

// ------------------------------------------------------------------
// COULEURS (Drawing.Color <-> Avalonia.Media.Color <-> Brush)
// ------------------------------------------------------------------

public static class ColorsExtension
{
    public static Color ToMediaColor(this System.Drawing.Color color)
    {
        return Color.FromArgb(color.A, color.R, color.G, color.B);
    }

    public static System.Drawing.Color ToDrawingColor(this Color color)
    {
        return System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
    }

    /// <summary>
    /// Adds 255 × inAmount to each of R, G and B, capped at 255, and keeps alpha. For example,
    /// R=100 with inAmount 0.2 gives 100 + 51 = 151, and R=230 gives 255.
    /// </summary>
    public static Color Lighten(Color inColor, double inAmount)
    {
        return Color.FromArgb(inColor.A,
            (byte)System.Math.Min(255, inColor.R + 255 * inAmount),
            (byte)System.Math.Min(255, inColor.G + 255 * inAmount),
            (byte)System.Math.Min(255, inColor.B + 255 * inAmount));
    }

    public static SolidColorBrush ToSolidColorBrush(this Color color)
    {
        return new SolidColorBrush(color);
    }

    public static SolidColorBrush ToSolidColorBrush(this System.Drawing.Color color)
    {
        return new SolidColorBrush(Color.FromArgb(color.A, color.R, color.G, color.B));
    }

    /// <summary>
    /// Transforme une string eventuellement une couleur, en media.color.
    /// </summary>
    /// <param name="col"></param>
    /// <returns></returns>
    public static Color GetMediaColorFromString(this string col)
    {
        // GetAsDColor parses the string into a Drawing color first, which is then converted
        // channel by channel.
        return ToMediaColor(col.GetAsDColor());
    }

    /// <summary>
    /// Transforme une string eventuellement une couleur, en drawing.color.
    /// </summary>
    /// <param name="col"></param>
    /// <returns></returns>
    public static System.Drawing.Color GetDrawingColorFromString(this string col)
    {
        return col.GetAsDColor();
    }
}
