using System;
using System.Threading;
using System.Threading.Tasks;

namespace SyleTia.Classes.SmartCard;

/// <summary>
/// Lecteur de carte à puce natif (backend PC/SC fourni par la tête d'application via
/// <see cref="SmartCardReaderManager.ReaderFactory"/>) : connexion à la carte insérée puis
/// échange d'APDU par <see cref="Channel"/>.
/// </summary>
public interface ISmartCardReader : IDisposable
{
    /// <summary>Canal APDU de la carte connectée ; null tant qu'aucune carte n'est connectée.</summary>
    ISmartCardChannel Channel { get; }

    /// <summary>Se connecte à la carte présente dans le lecteur. Faux si aucune carte n'est lisible.</summary>
    Task<bool> ConnectAsync(CancellationToken ct);

    /// <summary>Libère la carte connectée.</summary>
    Task DisconnectAsync();
}
