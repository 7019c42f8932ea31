/*
 * Picks one IVitaleReader per process, created on first access of Current: WindowsVitaleReader on
 * Windows and NullVitaleReader everywhere else.
 */
using System.Runtime.InteropServices;
using SyleTia.Classes.Abstractions;
using SyleTia.Classes.Platform.Vitale;

namespace SyleTia.Classes.Vitale;

public static class VitaleReaderManager
{
    private static readonly object _lock = new object();
    private static IVitaleReader _current;

    public static IVitaleReader Current
    {
        get
        {
            // Fast path without locking. The second null check inside the lock keeps concurrent
            // first callers from creating two readers.
            if (_current != null) return _current;
            lock (_lock)
            {
                if (_current == null) _current = CreateForCurrentPlatform();
            }
            return _current;
        }
    }

    private static IVitaleReader CreateForCurrentPlatform()
    {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            return new WindowsVitaleReader();
        return new NullVitaleReader();
    }
}
