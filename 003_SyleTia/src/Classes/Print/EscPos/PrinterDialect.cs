namespace SyleTia.Classes.Print.EscPos;

/// <summary>
/// Jeu de commandes raster parlé par l'imprimante ticket (réglage <c>PrinterDialect</c>).
/// Seul <see cref="StarPrnt"/> change d'encodeur : toute autre valeur est encodée en ESC/POS
/// (<see cref="SyleTia.Classes.Print.RasterEncoder"/>).
/// </summary>
public enum PrinterDialect
{
    /// <summary>ESC/POS classique (raster <c>GS v 0</c>) ; valeur par défaut.</summary>
    EscPos = 0,

    /// <summary>StarPRNT (raster <c>ESC * r</c>) pour les Star Micronics en mode Thermique.</summary>
    StarPrnt = 1,

    /// <summary>Imprimante ESC/POS sans dialecte particulier choisi (test imprimante de la config).</summary>
    Generic = 2,
}
