namespace SyleTia.Classes.Print.EscPos;

/// <summary>
/// Commandes octets bruts envoyées directement à une imprimante thermique ESC/POS via le
/// port brut. Les bytes doivent contenir les commandes ESC/POS minimales en plus des
/// pixels raster.
/// </summary>
internal static class EscPosCommands
{
    // ── Init printer (ESC @) ──────────────────────────────────────
    public static readonly byte[] Init = { 0x1B, 0x40 };

    // ── Raster bit image (GS v 0 m) ──────────────────────────────
    public static readonly byte[] RasterHeader = { 0x1D, 0x76, 0x30, 0x00 };

    // ── Paper cut ────────────────────────────────────────────────
    public static readonly byte[] CutFull = { 0x1D, 0x56, 0x00 };
    /// <summary>
    /// Full and partial cut use the same GS V command and differ only in the last byte.
    /// </summary>
    public static readonly byte[] CutPartial = { 0x1D, 0x56, 0x01 };

    // ── Feed (ESC d n) ───────────────────────────────────────────
    public const byte EscFeedLines_Byte1 = 0x1B;
    /// <summary>
    /// ESC d n feeds n lines, and n is a single byte.
    /// </summary>
    public const byte EscFeedLines_Byte2 = 0x64;
}
