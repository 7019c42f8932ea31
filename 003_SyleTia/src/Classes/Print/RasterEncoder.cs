using SyleTia.Classes.Print.EscPos;
using SyleTia.Classes.Print.StarPrnt;

namespace SyleTia.Classes.Print;

/// <summary>
/// Dispatcher public : choisit l'encodeur ESC/POS ou NCPA/StarPRNT en fonction de
/// l'option <see cref="SyleTia.Classes.Print.EscPos.EscPosOptions.Dialect"/>.
/// </summary>
public static class RasterEncoder
{
    /// <summary>
    /// Any dialect other than StarPrnt, including future enum values, falls through to the ESC/POS
    /// encoder. A null options argument means defaults: 576 dots, partial cut, 3 feed lines.
    /// </summary>
    public static byte[] Encode(
        byte[] pngBytes,
        SyleTia.Classes.Print.EscPos.EscPosOptions? options = null)
    {
        options ??= new SyleTia.Classes.Print.EscPos.EscPosOptions();
        return options.Dialect switch
        {
            PrinterDialect.StarPrnt => StarPrntRasterEncoder.Encode(pngBytes, options),
            _                       => EscPosRasterEncoder.Encode(pngBytes, options),
        };
    }
}
