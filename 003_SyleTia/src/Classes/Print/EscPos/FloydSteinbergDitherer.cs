using System;

namespace SyleTia.Classes.Print.EscPos;

/// <summary>
/// Tramage Floyd-Steinberg d'une image grayscale vers une image 1-bit paquetée MSB-first.
/// Sémantique 1 bit = noir (encre thermique) cf. référence Epson ESC/POS GS v 0.
/// </summary>
internal static class FloydSteinbergDitherer
{
    /// <summary>
    /// Borne les valeurs grayscale (clamp 0..255) puis applique le tramage. Retourne un tableau
    /// de bytes du format ESC/POS GS v 0 : <c>(width/8) × height</c> bytes MSB-first.
    /// </summary>
    public static byte[] DitherAndPack(int[] gray, int width, int height)
    {
        if (gray == null) throw new ArgumentNullException(nameof(gray));
        if (width <= 0 || (width & 7) != 0)
            throw new ArgumentException("width must be positive and multiple of 8", nameof(width));
        if (height <= 0)
            throw new ArgumentException("height must be positive", nameof(height));
        if (gray.Length != width * height)
            throw new ArgumentException(
                $"gray.Length={gray.Length} ne correspond pas à width×height={width * height}",
                nameof(gray));

        int bytesPerRow = width >> 3;
        var packed = new byte[bytesPerRow * height];
        // Error is diffused into a working copy, so the caller's gray array is left unchanged.
        var err = new int[gray.Length];
        System.Array.Copy(gray, err, gray.Length);

        for (int y = 0; y < height; y++)
        {
            int rowOff = y * width;
            int packOff = y * bytesPerRow;
            int nextRowOff = (y + 1) * width;
            bool hasNextRow = y + 1 < height;

            for (int x = 0; x < width; x++)
            {
                int idx = rowOff + x;
                int val = err[idx];
                // Clamping happens when a pixel is read, because accumulated error can push values
                // outside 0..255.
                if (val < 0) val = 0;
                else if (val > byte.MaxValue) val = byte.MaxValue;

                int newPix = val < 128 ? 0 : byte.MaxValue;
                int qe = val - newPix;

                // The Floyd-Steinberg weights are 7, 3, 5 and 1 out of 16. Integer division
                // truncates toward zero, so a small error such as qe=2 spreads nothing to the
                // right (14/16 = 0).
                if (x + 1 < width) err[idx + 1] += qe * 7 / 16;
                if (hasNextRow)
                {
                    int nIdx = nextRowOff + x;
                    if (x > 0) err[nIdx - 1] += qe * 3 / 16;
                    err[nIdx] += qe * 5 / 16;
                    if (x + 1 < width) err[nIdx + 1] += qe / 16;
                }

                if (newPix == 0)
                {
                    int byteIdx = packOff + (x >> 3);
                    int bitShift = 7 - (x & 7);
                    // A set bit prints black. Bit 7 is the leftmost pixel of each byte.
                    packed[byteIdx] |= (byte)(1 << bitShift);
                }
            }
        }

        return packed;
    }
}
