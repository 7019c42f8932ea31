using System.IO;

namespace SyleTia.Classes.Print.EscPos;

/// <summary>
/// Encode une image PNG en flux ESC/POS prêt à être envoyé par port brut vers une
/// imprimante 80 mm. Pipeline :
/// <list type="number">
///   <item>Décode PNG via SkiaSharp.</item>
///   <item>Resize à <see cref="EscPosOptions.TargetWidthDots"/> (largeur papier 80 mm ≈ 576 points).</item>
///   <item>Conversion grayscale (luminance pondérée Rec.601).</item>
///   <item>Tramage Floyd-Steinberg 1-bit.</item>
///   <item>Emission <c>GS v 0 m=0 xL xH yL yH data</c> × N blocs de <see cref="EscPosOptions.MaxRasterBlockHeight"/> dots.</item>
///   <item>Optionnel : avance + coupe (<c>ESC d n</c> + <c>GS V</c>).</item>
/// </list>
/// </summary>
public static class EscPosRasterEncoder
{
    public static byte[] Encode(byte[] pngBytes, EscPosOptions? options = null)
    {
        options ??= new EscPosOptions();
        var (packed, heightDots) = RasterPixelPipeline.DecodeAndPack(pngBytes, options.TargetWidthDots);
        return BuildEscPosStream(packed, options.TargetWidthDots, heightDots, options);
    }

    /// <summary>
    /// Each GS v 0 block carries its own width and row count header. For example, 600 rows with
    /// blocks of 256 are sent as 256 + 256 + 88.
    /// </summary>
    private static byte[] BuildEscPosStream(
        byte[] packed, int widthDots, int heightDots, EscPosOptions options)
    {
        int bytesPerRow = widthDots >> 3;
        int blockHeight = options.MaxRasterBlockHeight > 0
            ? options.MaxRasterBlockHeight
            : heightDots;

        using var ms = new MemoryStream();
        ms.Write(EscPosCommands.Init, 0, EscPosCommands.Init.Length);

        int written = 0;
        while (written < heightDots)
        {
            int rows = System.Math.Min(blockHeight, heightDots - written);

            ms.Write(EscPosCommands.RasterHeader, 0, EscPosCommands.RasterHeader.Length);
            // Both header fields are little-endian 16-bit values. xL/xH holds the width in bytes,
            // not in dots.
            ms.WriteByte((byte)(bytesPerRow & 0xFF));
            ms.WriteByte((byte)((bytesPerRow >> 8) & 0xFF));
            ms.WriteByte((byte)(rows & 0xFF));
            ms.WriteByte((byte)((rows >> 8) & 0xFF));

            // Blocks are copied at row boundaries, so each block holds exactly rows × bytesPerRow
            // bytes.
            ms.Write(packed, written * bytesPerRow, rows * bytesPerRow);
            written += rows;
        }

        if (options.FeedLinesBeforeCut > 0)
        {
            ms.WriteByte(EscPosCommands.EscFeedLines_Byte1);
            ms.WriteByte(EscPosCommands.EscFeedLines_Byte2);
            // The feed count is clamped to one byte because n is a single byte.
            ms.WriteByte((byte)System.Math.Min(options.FeedLinesBeforeCut, 0xFF));
        }

        if (options.CutPaper)
        {
            var cutCmd = options.PartialCut ? EscPosCommands.CutPartial : EscPosCommands.CutFull;
            ms.Write(cutCmd, 0, cutCmd.Length);
        }

        return ms.ToArray();
    }
}
