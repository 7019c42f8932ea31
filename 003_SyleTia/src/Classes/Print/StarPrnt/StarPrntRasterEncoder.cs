using System;
using System.IO;
using SyleTia.Classes.Print.EscPos;

namespace SyleTia.Classes.Print.StarPrnt;

/// <summary>
/// Encode une image PNG en flux StarPRNT raster (ESC * r) envoyable tel quel vers
/// une imprimante Star Micronics en mode Thermique. Réutilise le même pipeline pixel
/// que <see cref="EscPos.EscPosRasterEncoder"/> (resize + gris + Floyd-Steinberg).
/// </summary>
public static class StarPrntRasterEncoder
{
    /// <param name="pngBytes">Bytes PNG.</param>
    /// <param name="options">Options (largeur, coupe, avance). MaxRasterBlockHeight
    /// est ignoré en StarPRNT (une seule bande raster).</param>
    public static byte[] Encode(byte[] pngBytes, EscPosOptions? options = null)
    {
        options ??= new EscPosOptions();
        var (packed, heightDots) = RasterPixelPipeline.DecodeAndPack(pngBytes, options.TargetWidthDots);
        return BuildStarPrntStream(packed, options.TargetWidthDots, heightDots, options);
    }

    /// <summary>
    /// The stream order is fixed: init, enter raster mode, page length, one command per row, exit
    /// raster mode, then the optional feed and cut. Feed and cut are sent after leaving raster
    /// mode.
    /// </summary>
    private static byte[] BuildStarPrntStream(
        byte[] packed, int widthDots, int heightDots, EscPosOptions options)
    {
        int bytesPerRow = widthDots >> 3;

        using var ms = new MemoryStream();
        ms.Write(StarPrntCommands.Init, 0, StarPrntCommands.Init.Length);
        ms.Write(StarPrntCommands.EnterRasterMode, 0, StarPrntCommands.EnterRasterMode.Length);
        ms.Write(StarPrntCommands.SetRasterPageLengthContinuous, 0, StarPrntCommands.SetRasterPageLengthContinuous.Length);

        // The count is the number of bytes per row, little-endian. For example, 72 bytes gives
        // nL=72 and nH=0.
        byte nL = (byte)(bytesPerRow & 0xFF);
        byte nH = (byte)((bytesPerRow >> 8) & 0xFF);

        for (int y = 0; y < heightDots; y++)
        {
            ms.WriteByte(StarPrntCommands.RasterLineOpcode);
            ms.WriteByte(nL);
            ms.WriteByte(nH);
            ms.Write(packed, y * bytesPerRow, bytesPerRow);
        }

        ms.Write(StarPrntCommands.ExitRasterMode, 0, StarPrntCommands.ExitRasterMode.Length);

        if (options.FeedLinesBeforeCut > 0)
        {
            ms.WriteByte(StarPrntCommands.Esc);
            ms.WriteByte(StarPrntCommands.FeedLinesOpcode);
            // The feed count is clamped to 255 because the command takes a single byte. Negative
            // values never reach this line because of the check above.
            ms.WriteByte((byte)Math.Min(options.FeedLinesBeforeCut, 0xFF));
        }

        if (options.CutPaper)
        {
            ms.WriteByte(StarPrntCommands.Esc);
            ms.WriteByte(StarPrntCommands.CutOpcode);
            ms.WriteByte(options.PartialCut ? StarPrntCommands.CutPartialAfterFeed : StarPrntCommands.CutFullAfterFeed);
        }

        return ms.ToArray();
    }
}
