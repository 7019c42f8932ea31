using System;

namespace SyleTia.Classes.SmartCard;

/// <summary>
/// Réponse APDU : octets de données + status word (SW1 SW2) [CCID/ISO 7816-4, L.9].
/// </summary>
public sealed class ApduResponse
{
    public byte[] Data { get; }
    public byte SW1 { get; }
    public byte SW2 { get; }

    /// <summary>Status word combiné (ex 0x9000).</summary>
    public int StatusWord => (SW1 << 8) | SW2;

    /// <summary>Vrai si le SW indique un succès (0x9000).</summary>
    public bool IsSuccess => StatusWord == 0x9000;

    public ApduResponse(byte[] data, byte sw1, byte sw2)
    {
        Data = data ?? Array.Empty<byte>();
        SW1 = sw1;
        SW2 = sw2;
    }

    /// <summary>
    /// Construit depuis la réponse brute (data || SW1 || SW2) retournée par IccTransmit.
    /// </summary>
    public static ApduResponse FromRaw(byte[]? raw)
    {
        // Fewer than two bytes cannot hold SW1 and SW2, so the result carries status 0x0000 and
        // IsSuccess is false.
        if (raw == null || raw.Length < 2)
            return new ApduResponse(Array.Empty<byte>(), 0, 0);

        // The last two bytes are the status word; for example, a 10-byte raw response gives 8 data
        // bytes, then SW1 at index 8 and SW2 at index 9.
        int n = raw.Length - 2;
        var data = new byte[n];
        Array.Copy(raw, 0, data, 0, n);
        return new ApduResponse(data, raw[n], raw[n + 1]);
    }

    public override string ToString() => $"APDU resp Data={Data.Length}o SW={StatusWord:X4}";
}
