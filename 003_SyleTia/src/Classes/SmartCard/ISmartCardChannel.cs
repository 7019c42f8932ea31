using System.Threading;
using System.Threading.Tasks;

namespace SyleTia.Classes.SmartCard;

/// <summary>
/// Canal APDU ouvert sur la carte insérée (ISO 7816-4) : utilisé par <see cref="EidReader"/>
/// et <see cref="VitaleReader"/> pour leurs SELECT / READ BINARY / READ RECORD.
/// </summary>
public interface ISmartCardChannel
{
    /// <summary>
    /// Transmet une commande APDU et rend la réponse de la carte (données + SW1 SW2).
    /// </summary>
    Task<ApduResponse> TransmitAsync(byte[] apdu, CancellationToken ct);
}
