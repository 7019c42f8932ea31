using SkiaSharp;
using System;
using System.Runtime.InteropServices;
using Avalonia;
using Avalonia.Media.Imaging;
using Avalonia.Platform;

namespace SyleTia.Classes.Helper;

/// <summary>
/// Interop bitmap Skia→Avalonia : copie ligne par ligne respectant RowBytes des DEUX côtés,
/// via un tampon managé d'une seule ligne (le min des deux RowBytes). Buffer BGRA8888 prémultiplié.
/// </summary>
internal static class SkiaBitmapInterop
{
    public static WriteableBitmap ToWriteableBitmap(SKBitmap skBitmap)
    {
        var width = skBitmap.Width;
        var height = skBitmap.Height;
        var skRowBytes = skBitmap.RowBytes;
        // 96 DPI means one pixel per logical unit; Bgra8888 premultiplied is the expected layout
        // of the source pixels.
        var writeableBitmap = new WriteableBitmap(
            new PixelSize(width, height),
            new Vector(96, 96),
            PixelFormat.Bgra8888,
            AlphaFormat.Premul);
        using (var frameBuffer = writeableBitmap.Lock())
        {
            var avaRowBytes = frameBuffer.RowBytes;
            var source = skBitmap.GetPixels();
            var destination = frameBuffer.Address;
            // Copying the smaller stride never reads past a source row or writes past a
            // destination row; padding beyond it is left as is.
            var copyBytes = Math.Min(skRowBytes, avaRowBytes);
            // Tampon managé d'une seule ligne.
            var line = new byte[copyBytes];
            for (var y = 0; y < height; y++)
            {
                // Source lue dans [0, skRowBytes), destination écrite dans [0, avaRowBytes) pour chaque ligne.
                Marshal.Copy(IntPtr.Add(source, y * skRowBytes), line, 0, copyBytes);
                Marshal.Copy(line, 0, IntPtr.Add(destination, y * avaRowBytes), copyBytes);
            }
        }

        return writeableBitmap;
    }
}
