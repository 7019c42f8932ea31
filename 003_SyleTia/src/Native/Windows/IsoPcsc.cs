using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using SyleTia.Classes.SmartCard;

namespace SyleTia.Native.Windows;

/// <summary>
/// Backend PC/SC Windows (winscard.dll) de <see cref="SmartCardReaderManager"/> : la tête
/// d'application injecte une nouvelle instance par ReaderFactory et <see cref="GetStatus"/> par
/// StatusProvider. Une instance tient un contexte PC/SC et la carte connectée, dont elle est
/// aussi le canal APDU (SCardTransmit).
/// </summary>
[SupportedOSPlatform("windows")]
public sealed class IsoPcsc : ISmartCardReader, ISmartCardChannel
{
    private IntPtr _context;
    private IntPtr _card;
    private int _protocol;

    public ISmartCardChannel Channel => _card != IntPtr.Zero ? this : null;

    /// <summary>Etablit le contexte puis se connecte au premier lecteur qui porte une carte.</summary>
    public Task<bool> ConnectAsync(CancellationToken ct) => Task.Run(() =>
    {
        if (!OpenContext(out _context, out var readers, out _)) return false;
        // A reader without a card refuses the connection, so the next one is tried.
        foreach (var reader in readers)
            if (SCardConnect(_context, reader, SCARD_SHARE_SHARED, SCARD_PROTOCOL_T0 | SCARD_PROTOCOL_T1, out _card, out _protocol) == 0)
                return true;
        return false;
    }, ct);

    public Task<ApduResponse> TransmitAsync(byte[] apdu, CancellationToken ct) => Task.Run(() =>
    {
        // The send PCI names the protocol negotiated by SCardConnect.
        var pci = new SCARD_IO_REQUEST { dwProtocol = _protocol, cbPciLength = Marshal.SizeOf<SCARD_IO_REQUEST>() };
        var recv = new byte[258]; // short APDU: 256 data bytes + SW1 SW2
        int len = recv.Length;
        int rc = SCardTransmit(_card, ref pci, apdu, apdu.Length, IntPtr.Zero, recv, ref len);
        if (rc != 0) throw new InvalidOperationException(Describe("SCardTransmit", rc));
        return ApduResponse.FromRaw(recv[..len]);
    }, ct);

    public Task DisconnectAsync()
    {
        if (_card != IntPtr.Zero) SCardDisconnect(_card, SCARD_LEAVE_CARD);
        _card = IntPtr.Zero;
        return Task.CompletedTask;
    }

    public void Dispose()
    {
        DisconnectAsync();
        if (_context != IntPtr.Zero) SCardReleaseContext(_context);
        _context = IntPtr.Zero;
    }

    /// <summary>
    /// StatusProvider : Authorized avec le nom du premier lecteur, sinon Absent avec l'appel
    /// PC/SC en échec et son code lisible (aucun lecteur, service arrêté...).
    /// </summary>
    public static SmartCardReaderState GetStatus()
    {
        bool found = OpenContext(out var context, out var readers, out var error);
        if (context != IntPtr.Zero) SCardReleaseContext(context);
        return found ? new(SmartCardReaderStatus.Authorized, readers[0]) : new(SmartCardReaderStatus.Absent, error);
    }

    // SCardEstablishContext then SCardListReaders (a length query, then the multi-string
    // "name\0name\0\0"); false when either fails or no reader is listed.
    private static bool OpenContext(out IntPtr context, out string[] readers, out string error)
    {
        readers = Array.Empty<string>();
        error = null;
        int rc = SCardEstablishContext(SCARD_SCOPE_USER, IntPtr.Zero, IntPtr.Zero, out context);
        if (rc != 0) { error = Describe("SCardEstablishContext", rc); return false; }
        int size = 0;
        rc = SCardListReaders(context, null, null, ref size);
        var names = new char[size];
        if (rc == 0) rc = SCardListReaders(context, null, names, ref size);
        if (rc != 0) { error = Describe("SCardListReaders", rc); return false; }
        readers = new string(names, 0, size).Split('\0', StringSplitOptions.RemoveEmptyEntries);
        return readers.Length > 0;
    }

    // e.g. "SCardListReaders 0x8010002E : Cannot find a smart card reader."
    private static string Describe(string call, int rc) => $"{call} 0x{rc:X8} : {new Win32Exception(rc).Message}";

    private const int SCARD_SCOPE_USER = 0;
    private const int SCARD_SHARE_SHARED = 2;
    private const int SCARD_PROTOCOL_T0 = 1;
    private const int SCARD_PROTOCOL_T1 = 2;
    private const int SCARD_LEAVE_CARD = 0;

    [StructLayout(LayoutKind.Sequential)]
    private struct SCARD_IO_REQUEST { public int dwProtocol; public int cbPciLength; }

    [DllImport("winscard.dll")]
    private static extern int SCardEstablishContext(int dwScope, IntPtr pvReserved1, IntPtr pvReserved2, out IntPtr phContext);

    [DllImport("winscard.dll", CharSet = CharSet.Unicode)]
    private static extern int SCardListReaders(IntPtr hContext, string mszGroups, [Out] char[] mszReaders, ref int pcchReaders);

    [DllImport("winscard.dll", CharSet = CharSet.Unicode)]
    private static extern int SCardConnect(IntPtr hContext, string szReader, int dwShareMode, int dwPreferredProtocols, out IntPtr phCard, out int pdwActiveProtocol);

    [DllImport("winscard.dll")]
    private static extern int SCardTransmit(IntPtr hCard, ref SCARD_IO_REQUEST pioSendPci, byte[] pbSendBuffer, int cbSendLength, IntPtr pioRecvPci, byte[] pbRecvBuffer, ref int pcbRecvLength);

    [DllImport("winscard.dll")]
    private static extern int SCardDisconnect(IntPtr hCard, int dwDisposition);

    [DllImport("winscard.dll")]
    private static extern int SCardReleaseContext(IntPtr hContext);
}
