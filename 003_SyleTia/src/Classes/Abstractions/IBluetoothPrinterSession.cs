using System;
using System.Threading;
using System.Threading.Tasks;

namespace SyleTia.Classes.Abstractions
{
    /// <summary>
    /// Session ouverte vers une imprimante Bluetooth ; la libération ferme le socket.
    /// </summary>
    public interface IBluetoothPrinterSession : IAsyncDisposable
    {
        /// <summary>Envoie les octets (ESC/POS, StarPRNT…) tels quels à l'imprimante.</summary>
        Task WriteAsync(byte[] data, CancellationToken ct = default);
    }
}
