/*
 * Turns encoded image bytes into the packed 1-bit raster that both raster encoders send to the
 * printer. The image is decoded with SkiaSharp and scaled to the target dot width, keeping its
 * aspect ratio. It is then drawn onto white and reduced to one luminance value per pixel. Blank
 * rows are trimmed from the top and bottom, and the rest is dithered and packed by
 * FloydSteinbergDitherer. The returned height is the height after trimming, which is the number of
 * rows in the packed array.
 */
using System;

namespace SyleTia.Classes.Print;

internal static class RasterPixelPipeline
{
    public static (byte[] packed, int heightDots) DecodeAndPack(byte[] pngBytes, int targetWidthDots)
    {
        if (pngBytes is null || pngBytes.Length == 0)
            throw new ArgumentException("PNG bytes vides", nameof(pngBytes));
        // The width must be a multiple of 8 because each packed byte holds 8 horizontal dots; for
        // example, 576 dots give 72 bytes per row.
        if (targetWidthDots <= 0 || (targetWidthDots & 7) != 0)
            throw new ArgumentException(
                $"targetWidthDots doit être > 0 et multiple de 8 (reçu {targetWidthDots}).",
                nameof(targetWidthDots));

        // This using disposes the decoded bitmap when the method returns, including when it is
        // reused as the work bitmap.
        using var sourceBitmap = DecodePngOrThrow(pngBytes);

        int width  = targetWidthDots;
        // Keeps the aspect ratio; for example, a 1000×500 source at 576 dots becomes 500×576/1000
        // = 288 rows.
        int height = (int)Math.Round((double)sourceBitmap.Height * width / sourceBitmap.Width);
        // A very wide, thin source can round to zero rows (4×576/10000 ≈ 0.23), so at least one
        // row is kept.
        if (height <= 0) height = 1;

        SkiaSharp.SKBitmap workBitmap;
        bool workBitmapOwned;
        // The source is used as it is only when it already has the target size, is BGRA and is
        // opaque; otherwise it is redrawn into a new bitmap.
        if (sourceBitmap.Width == width && sourceBitmap.Height == height &&
            sourceBitmap.ColorType == SkiaSharp.SKColorType.Bgra8888 &&
            sourceBitmap.Info.IsOpaque)
        {
            workBitmap = sourceBitmap;
            workBitmapOwned = false;
        }
        else
        {
            var info = new SkiaSharp.SKImageInfo(width, height,
                SkiaSharp.SKColorType.Bgra8888, SkiaSharp.SKAlphaType.Premul);
            workBitmap = new SkiaSharp.SKBitmap(info);
            using var canvas = new SkiaSharp.SKCanvas(workBitmap);
            // Clearing to white first makes transparent source areas come out as paper white after
            // drawing.
            canvas.Clear(SkiaSharp.SKColors.White);
            var srcRect = new SkiaSharp.SKRect(0, 0, sourceBitmap.Width, sourceBitmap.Height);
            var dstRect = new SkiaSharp.SKRect(0, 0, width, height);
            using var paint = new SkiaSharp.SKPaint();
            canvas.DrawBitmap(sourceBitmap, srcRect, dstRect,
                new SkiaSharp.SKSamplingOptions(SkiaSharp.SKFilterMode.Linear,
                                                SkiaSharp.SKMipmapMode.None), paint);
            workBitmapOwned = true;
        }

        try
        {
            int total = width * height;
            var gray = new int[total];
            var pixels = workBitmap.Pixels;
            for (int i = 0; i < total; i++)
            {
                var px = pixels[i];
                // Integer Rec.601 weights; for example, pure red (255,0,0) gives 255×299/1000 =
                // 76.
                int intensity = (px.Red * 299 + px.Green * 587 + px.Blue * 114) / 1000;
                // Blends toward white by the missing alpha; for example, black at alpha 128 gives
                // (0×128 + 255×127)/255 = 127.
                if (px.Alpha < 255)
                    intensity = (intensity * px.Alpha + 255 * (255 - px.Alpha)) / 255;
                gray[i] = intensity;
            }

            // Trimming happens before dithering, so error diffusion never runs over rows that are
            // cut away.
            var (trimmed, trimmedHeight) = TrimVerticalWhitespace(gray, width, height);
            return (EscPos.FloydSteinbergDitherer.DitherAndPack(trimmed, width, trimmedHeight),
                    trimmedHeight);
        }
        finally
        {
            if (workBitmapOwned) workBitmap.Dispose();
        }
    }

    /// <summary>
    /// A row counts as ink when any pixel is below inkThreshold. For example, with ink only in rows
    /// 10–49 of 100, top=10 and bottom=49, so 40 rows are copied starting at offset 10×width.
    /// </summary>
    private static (int[] gray, int height) TrimVerticalWhitespace(
        int[] gray, int width, int height, int inkThreshold = 200)
    {
        int top = -1;
        int bottom = -1;
        for (int y = 0; y < height; y++)
        {
            int rowStart = y * width;
            bool hasInk = false;
            for (int x = 0; x < width; x++)
            {
                if (gray[rowStart + x] < inkThreshold) { hasInk = true; break; }
            }
            if (hasInk)
            {
                if (top < 0) top = y;
                bottom = y;
            }
        }

        if (top < 0)
        {
            // An all-white image becomes one white row, because DitherAndPack rejects a height of
            // 0.
            var emptyRow = new int[width];
            Array.Fill(emptyRow, 255);
            return (emptyRow, 1);
        }
        // Returns the input array as it is when no row can be removed, which avoids a copy.
        if (top == 0 && bottom == height - 1)
            return (gray, height);

        int newHeight = bottom - top + 1;
        var result = new int[width * newHeight];
        Array.Copy(gray, top * width, result, 0, width * newHeight);
        return (result, newHeight);
    }

    private static SkiaSharp.SKBitmap DecodePngOrThrow(byte[] pngBytes)
    {
        SkiaSharp.SKBitmap? decoded;
        try
        {
            // SkiaSharp detects the format from the bytes. It returns null for data it cannot
            // decode, and that case and any thrown exception both surface as
            // InvalidOperationException.
            decoded = SkiaSharp.SKBitmap.Decode(pngBytes);
        }
        catch (Exception ex)
        {
            throw new InvalidOperationException(
                "Échec décodage PNG (format inconnu ou données corrompues).", ex);
        }
        return decoded ?? throw new InvalidOperationException(
            "Échec décodage PNG (format inconnu ou données corrompues).");
    }
}
