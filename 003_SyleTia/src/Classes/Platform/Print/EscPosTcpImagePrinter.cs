using System;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using SyleTia.Classes.Abstractions;
using SyleTia.Classes.Helper;
using SyleTia.Classes.Print;
using SyleTia.Classes.Print.EscPos;

namespace SyleTia.Classes.Platform.Print
{
    /// <summary>
    /// Imprimante ticket réseau (transport <c>Tcp</c>) : le PNG est encodé en raster ESC/POS ou
    /// StarPRNT selon <see cref="EscPosOptions.Dialect"/>, puis envoyé tel quel sur le port brut
    /// de l'imprimante (9100 par défaut).
    /// </summary>
    public sealed class EscPosTcpImagePrinter : IImagePrinter
    {
        /// <summary>Port brut des imprimantes réseau (« RawNetwork → Direct TCP:9100 »).</summary>
        public const int DefaultPort = 9100;

        private readonly EscPosOptions _options;

        public EscPosTcpImagePrinter(EscPosOptions options)
        {
            // Sans options : valeurs par défaut de l'encodeur (576 points, coupe partielle, ESC/POS).
            _options = options ?? new EscPosOptions();
        }

        /// <param name="printerTarget">Adresse de l'imprimante : <c>hôte</c> ou <c>hôte:port</c>.</param>
        public async Task<bool> PrintAsync(byte[] pngBytes, string printerTarget, CancellationToken ct = default)
        {
            var (host, port) = ParseTarget(printerTarget);

            // L'encodage (décodage PNG + tramage) est fait hors du thread appelant, qui peut être le thread UI.
            byte[] data = await Task.Run(() => RasterEncoder.Encode(pngBytes, _options), ct).ConfigureAwait(false);

            using var client = new TcpClient();
            await client.ConnectAsync(host, port, ct).ConfigureAwait(false);
            using NetworkStream stream = client.GetStream();
            await stream.WriteAsync(data, 0, data.Length, ct).ConfigureAwait(false);
            await stream.FlushAsync(ct).ConfigureAwait(false);

            PlayerErrorHelper.WriteLogInfo($"EscPosTcpImagePrinter: {data.Length} octets ({_options.Dialect}) envoyés à {host}:{port}");
            return true;
        }

        /// <summary>
        /// <c>192.168.1.50</c> → port 9100 ; <c>imprimante.local:9101</c> → port 9101.
        /// </summary>
        internal static (string host, int port) ParseTarget(string printerTarget)
        {
            if (string.IsNullOrWhiteSpace(printerTarget))
                throw new ArgumentException("Adresse de l'imprimante TCP vide", nameof(printerTarget));

            string target = printerTarget.Trim();
            int colon = target.LastIndexOf(':');
            // Un seul « : » sépare l'hôte du port ; sinon toute la cible est l'hôte.
            if (colon > 0 && colon == target.IndexOf(':'))
            {
                if (!int.TryParse(target.Substring(colon + 1), out int port) || port <= 0 || port > 65535)
                    throw new ArgumentException($"Port d'imprimante TCP invalide : '{printerTarget}'", nameof(printerTarget));
                return (target.Substring(0, colon), port);
            }
            return (target, DefaultPort);
        }
    }
}
