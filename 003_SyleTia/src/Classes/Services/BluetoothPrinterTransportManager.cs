/*
 * Lazily creates one Bluetooth printer transport and hands that same object to every caller of
 * Current. The first read picks the implementation from the running OS: the Android transport on
 * Android, otherwise a null transport. The null check is repeated inside the lock, so concurrent
 * first reads cannot each build an instance.
 */
using System;
using SyleTia.Classes.Abstractions;

namespace SyleTia.Classes.Services
{
    /// <summary>
    /// Provides a singleton instance of the platform-specific Bluetooth printer transport.
    /// </summary>
    public static class BluetoothPrinterTransportManager
    {
        private static IBluetoothPrinterTransport _current;
        private static readonly object _lock = new object();

        /// <summary>
        /// Gets the current platform-specific Bluetooth printer transport.
        /// </summary>
        public static IBluetoothPrinterTransport Current
        {
            get
            {
                if (_current is not null) return _current;

                lock (_lock)
                {
                    // Re-checked under the lock because another thread may have created the
                    // transport while this one waited.
                    if (_current is null)
                        _current = CreatePlatformImpl();
                }

                return _current;
            }
        }

        private static IBluetoothPrinterTransport CreatePlatformImpl()
        {
            if (OperatingSystem.IsAndroid())
                return new SyleTia.Classes.Platform.Bluetooth.AndroidBluetoothPrinterTransport();
            return new SyleTia.Classes.Platform.Bluetooth.NullBluetoothPrinterTransport();
        }
    }
}
