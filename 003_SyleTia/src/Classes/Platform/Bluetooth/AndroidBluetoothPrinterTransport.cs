using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SyleTia.Classes.Abstractions;

namespace SyleTia.Classes.Platform.Bluetooth
{
    /// <summary>
    /// Adapter Android pour l'imprimante ticket Bluetooth. Les 4 opérations sous-jacentes
    /// (list bonded, open RFCOMM socket, write bytes, close socket) sont injectées via hooks
    /// posés de l'extérieur par le projet Android : ce composant Avalonia ne référence pas
    /// Android.Bluetooth.
    /// </summary>
    public sealed class AndroidBluetoothPrinterTransport : IBluetoothPrinterTransport
    {
        /// <summary>
        /// Hook posé par le projet Android au démarrage : énumère les bonded devices.
        /// Retourne triples (name, address, majorDeviceClass). Si null : retourne une liste vide.
        /// </summary>
        public static Func<List<(string Name, string Address, int MajorClass)>>? ListBondedHook;

        /// <summary>
        /// Hook posé par le projet Android : opens an RFCOMM socket to macAddress
        /// and returns an opaque handle.
        /// </summary>
        public static Func<string, object>? OpenSocketHook;

        /// <summary>Hook write — ESC/POS bytes vers le socket.</summary>
        public static Action<object, byte[]>? WriteHook;

        /// <summary>Hook close — ferme le socket RFCOMM.</summary>
        public static Action<object>? CloseHook;

        /// <summary>Android BluetoothClass.Device.Major.IMAGING constant (printers, scanners) — value 1536.</summary>
        private const int BluetoothMajorClassImaging = 1536;

        /// <summary>
        /// The Android hooks talk to the device over SPP on an RFCOMM socket.
        /// </summary>
        public string Description => "Android BluetoothSocket (SPP)";

        public Task<IReadOnlyList<BluetoothDeviceInfo>> ListBondedDevicesAsync(CancellationToken ct = default)
        {
            // Without the hook the result is an empty list, not an error, so the picker simply
            // shows no devices.
            if (ListBondedHook is null)
                return Task.FromResult<IReadOnlyList<BluetoothDeviceInfo>>(Array.Empty<BluetoothDeviceInfo>());
            return Task.Run<IReadOnlyList<BluetoothDeviceInfo>>(() =>
            {
                // Cancellation is only checked before the hook runs; an enumeration already in
                // progress is not interrupted.
                ct.ThrowIfCancellationRequested();
                List<(string Name, string Address, int MajorClass)> raw;
                // A throwing hook gives an empty list, so enumeration failures look the same as
                // having no bonded devices.
                try { raw = ListBondedHook(); }
                catch { return Array.Empty<BluetoothDeviceInfo>(); }

                var list = new List<BluetoothDeviceInfo>(raw.Count);
                foreach (var (name, address, majorClass) in raw)
                {
                    // A device is flagged as a likely printer when its major class is imaging or
                    // when its name matches a known printer pattern.
                    bool printerHeuristic = majorClass == BluetoothMajorClassImaging
                                            || LooksLikePrinterName(name);
                    // Null names and addresses become empty strings, so BluetoothDeviceInfo never
                    // holds null.
                    list.Add(new BluetoothDeviceInfo(name ?? string.Empty, address ?? string.Empty, printerHeuristic));
                }
                return (IReadOnlyList<BluetoothDeviceInfo>)list;
            }, ct);
        }

        public async Task<IBluetoothPrinterSession> ConnectAsync(string macAddress, CancellationToken ct = default)
        {
            // All three socket hooks are needed: a session without WriteHook or CloseHook could
            // not print or free the socket.
            if (OpenSocketHook is null || WriteHook is null || CloseHook is null)
                throw new InvalidOperationException(
                    "AndroidBluetoothPrinterTransport hooks non initialisés — vérifier MainApplication.ctor (Android).");
            // Only blank input is rejected here; the address format itself is left to
            // OpenSocketHook.
            if (string.IsNullOrWhiteSpace(macAddress))
                throw new ArgumentException("Adresse MAC requise (format XX:XX:XX:XX:XX:XX)", nameof(macAddress));
            ct.ThrowIfCancellationRequested();

            // Opening the socket blocks, so it runs on the thread pool. The cancellation token
            // only stops the task before it starts.
            var socketToken = await Task.Run(() => OpenSocketHook(macAddress), ct).ConfigureAwait(false);
            return new AndroidBluetoothPrinterSession(socketToken, WriteHook, CloseHook);
        }

        internal static bool LooksLikePrinterName(string? name)
        {
            // Null or empty names never match, so such devices depend on their major class alone.
            if (string.IsNullOrEmpty(name)) return false;
            var upper = name.ToUpperInvariant();
            // The name is upper-cased with invariant rules, so the match ignores case whatever the
            // device locale.
            return upper.Contains("PRINT")
                || upper.StartsWith("BT-")
                || upper.StartsWith("BTP")
                || upper.Contains("BIXOLON")
                || upper.Contains("STAR")
                || upper.Contains("EPSON")
                || upper.Contains("CITIZEN")
                || upper.Contains("XPRINTER")
                || upper.Contains("SNBC")
                || upper.Contains("ZJIANG")
                || upper.Contains("MUNBYN")
                || upper.Contains("MTP-");
        }

        private sealed class AndroidBluetoothPrinterSession : IBluetoothPrinterSession
        {
            private readonly object _socketToken;
            private readonly Action<object, byte[]> _writeHook;
            private readonly Action<object> _closeHook;
            /// <summary>
            /// 0 means open and 1 means disposed; it is set atomically so the socket is closed only
            /// once.
            /// </summary>
            private int _disposed;

            public AndroidBluetoothPrinterSession(object socketToken, Action<object, byte[]> writeHook, Action<object> closeHook)
            {
                this._socketToken = socketToken;
                this._writeHook = writeHook;
                this._closeHook = closeHook;
            }

            public Task WriteAsync(byte[] data, CancellationToken ct = default)
            {
                // This check is not atomic with a concurrent DisposeAsync, so a write may still
                // reach a socket that is closing.
                if (_disposed != 0) throw new ObjectDisposedException(nameof(AndroidBluetoothPrinterSession));
                ct.ThrowIfCancellationRequested();
                // The data array is passed on by reference, so the caller must not change it until
                // the task ends.
                return Task.Run(() => _writeHook(_socketToken, data), ct);
            }

            public ValueTask DisposeAsync()
            {
                // Only the first DisposeAsync call closes the socket; later calls return at once.
                if (Interlocked.Exchange(ref _disposed, 1) == 0)
                {
                    try { _closeHook(_socketToken); }
                    catch { /* best-effort */ }
                }
                return ValueTask.CompletedTask;
            }
        }
    }
}
