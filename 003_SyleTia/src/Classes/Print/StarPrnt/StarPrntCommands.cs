namespace SyleTia.Classes.Print.StarPrnt;

/// <summary>
/// Primitives StarPRNT utilisées par <see cref="StarPrntRasterEncoder"/>.
/// Référence : "StarPRNT Command Specifications Rev4.10".
/// </summary>
internal static class StarPrntCommands
{
    /// <summary>
    /// In raster mode, each row is sent as 'b' followed by a two-byte little-endian count and then
    /// that many data bytes.
    /// </summary>
    public static readonly byte[] Init = { 0x1B, 0x40 };                                // ESC @       Initialize
    public static readonly byte[] EnterRasterMode = { 0x1B, 0x2A, 0x72, 0x41 };         // ESC * r A   Enter raster mode
    /// <summary>
    /// A page length of 0 selects continuous paper, so the raster band is not split into fixed
    /// pages.
    /// </summary>
    public static readonly byte[] SetRasterPageLengthContinuous = { 0x1B, 0x2A, 0x72, 0x50, 0x30, 0x00 }; // ESC * r P 0 0
    public static readonly byte[] ExitRasterMode = { 0x1B, 0x2A, 0x72, 0x42 };          // ESC * r B   Exit raster mode

    public const byte RasterLineOpcode = 0x62;                                          // 'b'
    public const byte Esc = 0x1B;

    // Paper feed : ESC a n (n = lignes, 0-255)
    public const byte FeedLinesOpcode = 0x61;

    // Cut : ESC d n  (partial = 0x03, full = 0x02)
    public const byte CutOpcode = 0x64;
    /// <summary>
    /// Both cut values cut only after feeding the paper. 0x03 leaves a tab (partial cut); 0x02 cuts
    /// fully.
    /// </summary>
    public const byte CutPartialAfterFeed = 0x03;
    public const byte CutFullAfterFeed = 0x02;
}
