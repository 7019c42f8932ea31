namespace SyleTia.Classes.SmartCard;

/// <summary>
/// Statut du lecteur de carte à puce affiché dans la configuration
/// (<see cref="SmartCardReaderManager.GetStatus"/>).
/// </summary>
public enum SmartCardReaderStatus
{
    /// <summary>Aucun backend PC/SC branché sur cette build : rien à afficher.</summary>
    Unsupported = 0,

    /// <summary>Lecteur présent et accès USB autorisé : les cartes sont lues.</summary>
    Authorized = 1,

    /// <summary>Lecteur présent mais accès USB refusé : les cartes ne sont pas lues.</summary>
    NotAuthorized = 2,

    /// <summary>Aucun lecteur branché (ou service de cartes à puce absent).</summary>
    Absent = 3,
}
