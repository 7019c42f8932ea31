namespace SyleTia.Classes.SmartCard;

/// <summary>
/// Etat d'un lecteur PC/SC : statut plus nom du produit (ou description de
/// l'erreur de démarrage) [B.2, R.1].
/// </summary>
public readonly record struct SmartCardReaderState(
    SmartCardReaderStatus Status,
    string? ProductName);
