using System;

namespace SyleTia.Classes.SmartCard;

/// <summary>
/// Point d'accès partagé du lecteur de carte à puce. Iso PC/SC est un backend
/// OS (winscard.dll / PCSC) dont l'accès est composé par l'app cible
/// (SyleTia tête Windows + backend Native/Windows/IsoPcsc.cs),
/// ce backend est injecté via ReaderFactory ; sans backend le statut reste
/// Unsupported [P, W.3].
/// </summary>
public static class SmartCardReaderManager
{
    /// <summary>
    /// Fabrique d'ISmartCardReader injectée par l'application tête (IsoPcsc
    /// Windows) ; null si aucun backend n'est branché.
    /// </summary>
    public static Func<ISmartCardReader>? ReaderFactory { get; set; }

    /// <summary>Vrai si un backend PC/SC est disponible pour cette build.</summary>
    public static bool HasNativeReader => ReaderFactory != null;

    /// <summary>
    /// Crée un nouveau lecteur PC/SC via ReaderFactory, ou null si aucun
    /// backend n'est branché [P, W.3, W.8].
    /// </summary>
    public static ISmartCardReader? CreateReader()
    {
        // Every call invokes the factory, so each caller gets whatever instance the factory
        // returns.
        return ReaderFactory?.Invoke();
    }

    /// <summary>
    /// Délégué de statut, branché par la tête d'application Windows sur
    /// l'instance IsoPcsc active ; le message de l'état porte le diagnostic
    /// de la dernière SCardEstablishContext/SCardListReaders (code HRESULT
    /// lisible) [E, W.3].
    /// </summary>
    public static Func<SmartCardReaderState>? StatusProvider { get; set; }

    /// <summary>
    /// Retourne le statut courant du lecteur. Unsupported si aucun backend
    /// n'est branché (build non-Windows ou portée C#).
    /// </summary>
    public static SmartCardReaderState GetStatus()
    {
        // If no provider is set, or the provider returns null, the status is Unsupported with no
        // product name.
        return StatusProvider?.Invoke() ?? new SmartCardReaderState(SmartCardReaderStatus.Unsupported, null);
    }
}
