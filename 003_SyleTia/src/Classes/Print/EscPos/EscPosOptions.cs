namespace SyleTia.Classes.Print.EscPos;

/// <summary>
/// Paramètres d'encodage ESC/POS raster GS v 0 ou StarPRNT raster.
/// Valeurs par défaut adaptées à une imprimante thermique 80 mm.
/// </summary>
public sealed class EscPosOptions
{
    /// <summary>
    /// 255 is the gray value treated as paper, meaning no ink.
    /// </summary>
    internal const byte PaperWhite = 255;

    /// <summary>Largeur cible en points (dots). Doit être multiple de 8.</summary>
    public int TargetWidthDots { get; init; } = 576;

    /// <summary>Dialecte d'encodage raster : ESC/POS classique (<see cref="PrinterDialect.EscPos"/>)
    /// ou StarPRNT pour Star Micronics en mode Thermique (<see cref="PrinterDialect.StarPrnt"/>).</summary>
    public PrinterDialect Dialect { get; init; }

    /// <summary>Ajoute une coupe papier en fin de flux.</summary>
    public bool CutPaper { get; init; } = true;

    /// <summary>Coupe partielle (laisse une languette) plutôt que complète.</summary>
    public bool PartialCut { get; init; } = true;

    /// <summary>Avance en lignes avant la coupe.</summary>
    public int FeedLinesBeforeCut { get; init; } = 3;

    /// <summary>
    /// Hauteur maximale par bloc <c>GS v 0</c> (en dots). Au-delà on scinde l'image en plusieurs
    /// commandes <c>GS v 0</c> successives.
    /// 0 désactive la scission (émet une seule bande complète).
    /// </summary>
    public int MaxRasterBlockHeight { get; init; } = 256;

    /// <summary>
    /// Copie ces options en changeant seulement le dialecte.
    /// </summary>
    public EscPosOptions WithDialect(PrinterDialect dialect) => new()
    {
        TargetWidthDots = TargetWidthDots,
        CutPaper = CutPaper,
        PartialCut = PartialCut,
        FeedLinesBeforeCut = FeedLinesBeforeCut,
        MaxRasterBlockHeight = MaxRasterBlockHeight,
        Dialect = dialect,
    };
}
