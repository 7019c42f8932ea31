/*
 * Stands in for Bluetooth printing on platforms with no transport: device listing completes at
 * once with an empty list and connecting always fails, so callers can use the same interface
 * everywhere.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SyleTia.Classes.Abstractions;

namespace SyleTia.Classes.Platform.Bluetooth
{
    /// <summary>
    /// Implementation Bluetooth no-op pour plateformes non supportées (Linux, etc.).
    /// </summary>
    public sealed class NullBluetoothPrinterTransport : IBluetoothPrinterTransport
    {
        public string Description => "No-op (Bluetooth non supporté sur cette plateforme)";

        public Task<IReadOnlyList<BluetoothDeviceInfo>> ListBondedDevicesAsync(CancellationToken ct = default)
            => Task.FromResult<IReadOnlyList<BluetoothDeviceInfo>>(Array.Empty<BluetoothDeviceInfo>());

        /// <summary>
        /// The exception is wrapped in a faulted task, not thrown, so it surfaces only when the
        /// caller awaits.
        /// </summary>
        public Task<IBluetoothPrinterSession> ConnectAsync(string macAddress, CancellationToken ct = default)
            => Task.FromException<IBluetoothPrinterSession>(
                new PlatformNotSupportedException("Bluetooth printer transport non supporté sur cette plateforme. Vérifier la configuration."));
    }
}
