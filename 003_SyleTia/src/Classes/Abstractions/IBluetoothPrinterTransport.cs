using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace SyleTia.Classes.Abstractions
{
    /// <summary>
    /// Transport Bluetooth (SPP/RFCOMM) vers une imprimante ticket : liste des appareils appairés
    /// et ouverture d'une session d'écriture.
    /// </summary>
    public interface IBluetoothPrinterTransport
    {
        /// <summary>Libellé du mécanisme de la plateforme, pour le journal.</summary>
        string Description { get; }

        /// <summary>Appareils déjà appairés ; liste vide si aucun ou si la plateforme n'en expose pas.</summary>
        Task<IReadOnlyList<BluetoothDeviceInfo>> ListBondedDevicesAsync(CancellationToken ct = default);

        /// <summary>Ouvre une session vers l'appareil d'adresse <paramref name="macAddress"/> (XX:XX:XX:XX:XX:XX).</summary>
        Task<IBluetoothPrinterSession> ConnectAsync(string macAddress, CancellationToken ct = default);
    }
}
