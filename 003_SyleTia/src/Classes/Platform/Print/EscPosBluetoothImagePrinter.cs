using System.Threading;
using System.Threading.Tasks;
using SyleTia.Classes.Abstractions;
using SyleTia.Classes.Helper;
using SyleTia.Classes.Print;
using SyleTia.Classes.Print.EscPos;
using SyleTia.Classes.Services;

namespace SyleTia.Classes.Platform.Print
{
    /// <summary>
    /// Imprimante ticket Bluetooth (transport <c>Bluetooth</c>) : le PNG est encodé en raster
    /// ESC/POS ou StarPRNT selon <see cref="EscPosOptions.Dialect"/>, puis écrit sur une session
    /// SPP ouverte par le <see cref="IBluetoothPrinterTransport"/> de la plateforme.
    /// </summary>
    public sealed class EscPosBluetoothImagePrinter : IImagePrinter
    {
        private readonly IBluetoothPrinterTransport _transport;
        private readonly EscPosOptions _options;

        /// <param name="transport">Transport Bluetooth ; null = celui de la plateforme
        /// (<see cref="BluetoothPrinterTransportManager.Current"/>).</param>
        /// <param name="options">Options d'encodage ; null = valeurs par défaut.</param>
        public EscPosBluetoothImagePrinter(IBluetoothPrinterTransport transport = null, EscPosOptions options = null)
        {
            _transport = transport ?? BluetoothPrinterTransportManager.Current;
            _options = options ?? new EscPosOptions();
        }

        /// <param name="printerTarget">Adresse MAC de l'imprimante appairée (XX:XX:XX:XX:XX:XX).</param>
        public async Task<bool> PrintAsync(byte[] pngBytes, string printerTarget, CancellationToken ct = default)
        {
            // L'encodage est fait avant d'ouvrir le socket, pour ne pas le garder ouvert pendant le tramage.
            byte[] data = await Task.Run(() => RasterEncoder.Encode(pngBytes, _options), ct).ConfigureAwait(false);

            IBluetoothPrinterSession session = await _transport.ConnectAsync(printerTarget, ct).ConfigureAwait(false);
            try
            {
                await session.WriteAsync(data, ct).ConfigureAwait(false);
            }
            finally
            {
                await session.DisposeAsync().ConfigureAwait(false);
            }

            PlayerErrorHelper.WriteLogInfo($"EscPosBluetoothImagePrinter: {data.Length} octets ({_options.Dialect}) envoyés à {printerTarget} via {_transport.Description}");
            return true;
        }
    }
}
