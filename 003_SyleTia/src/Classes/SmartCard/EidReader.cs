using System;
using System.Collections.Generic;

namespace SyleTia.Classes.SmartCard;

/// <summary>
/// Lecture d'un fichier carte eID belge : séquence élémentaire SELECT par
/// chemin → READ BINARY répété → TLV minimal. Les chemins sont canoniques
/// (eid-commons FileType.java), l'algorithme est pure C#
/// [A.6, C.3].
/// </summary>
public sealed class EidReader
{
    /// <summary>Chemin du fichier identité DF.ID/EF.ID_DATA (0x3F00 / 0xDF01 / 0x4031).</summary>
    public static readonly byte[] PathIdentity = { 0x3F, 0x00, 0xDF, 0x01, 0x40, 0x31 };

    /// <summary>Chemin du fichier adresse DF.ID/EF.ADDRESS (0x3F00 / 0xDF01 / 0x4033).</summary>
    public static readonly byte[] PathAddress = { 0x3F, 0x00, 0xDF, 0x01, 0x40, 0x33 };

    /// <summary>Chemin du fichier photo DF.ID/EF.PICTURE (0x3F00 / 0xDF01 / 0x4035).</summary>
    public static readonly byte[] PathPhoto = { 0x3F, 0x00, 0xDF, 0x01, 0x40, 0x35 };

    // Indices TLV du fichier identité eID [A.6, B.7].
    private const byte TagCardNumber = 1;
    private const byte TagChipNumber = 2;
    private const byte TagNationalNumber = 6;
    private const byte TagSurname = 7;
    private const byte TagFirstNames = 8;
    private const byte TagThirdInitial = 9;
    private const byte TagNationality = 10;
    private const byte TagPlaceOfBirth = 11;
    private const byte TagDateOfBirth = 12;
    private const byte TagSex = 13;

    private const int SwWrongP1P2 = 0x6B00;
    /// <summary>
    /// This caps the total bytes requested, so a card that always returns full blocks cannot loop
    /// forever.
    /// </summary>
    private const int MaxFileSize = 65536;

    /// <summary>
    /// 0xFF fits the one-byte Le field; a shorter reply is taken as the end of the file.
    /// </summary>
    private const int ReadChunk = 0xFF;

    /// <summary>
    /// Lit l'identité du titulaire de la carte (fichier DF.ID/EF.ID_DATA).
    /// Retourne null si le fichier ne peut pas être sélectionné ou si la
    /// réponse est vide [A.6, C.3].
    /// </summary>
    public async System.Threading.Tasks.Task<EidIdentity?> ReadIdentityAsync(ISmartCardChannel channel, System.Threading.CancellationToken ct)
    {
        if (channel == null) throw new System.ArgumentNullException(nameof(channel));
        var raw = await ReadFileAsync(channel, PathIdentity, ct).ConfigureAwait(false);
        if (raw == null || raw.Length == 0) return null;
        return ParseIdentity(raw);
    }

    /// <summary>
    /// Séquence générique : SELECT par chemin (ISO-DF avec chemin hex
    /// concaténé) puis READ BINARY par blocs successifs jusqu'à fin de fichier
    /// ou fin physique. Retourne null si la sélection échoue [A.6].
    /// </summary>
    public async System.Threading.Tasks.Task<byte[]?> ReadFileAsync(ISmartCardChannel channel, byte[] path, System.Threading.CancellationToken ct)
    {
        if (channel == null) throw new System.ArgumentNullException(nameof(channel));
        if (path == null || path.Length == 0) throw new System.ArgumentException("path vide", nameof(path));

        var sel = await channel.TransmitAsync(BuildSelectByPath(path), ct).ConfigureAwait(false);
        // A failed SELECT returns null before any READ BINARY is sent.
        if (!sel.IsSuccess) return null;

        using var buf = new System.IO.MemoryStream();
        int offset = 0;
        int le = ReadChunk;
        while (offset < MaxFileSize)
        {
            ct.ThrowIfCancellationRequested();
            var r = await channel.TransmitAsync(BuildReadBinary(offset, le), ct).ConfigureAwait(false);
            if (r.IsSuccess)
            {
                if (r.Data.Length == 0) break;
                buf.Write(r.Data, 0, r.Data.Length);
                offset += r.Data.Length;
                // A full block means more may follow, so reading goes on at the new offset.
                if (r.Data.Length < ReadChunk) break;
                continue;
            }
            // A wrong-length status (6Cxx) gives the exact remaining count, so the block is read again once with it.
            if ((r.StatusWord & 0xFF00) == 0x6C00 && le == ReadChunk)
            {
                le = r.StatusWord & 0xFF;
                continue;
            }
            // Reading past the end (6B00) and every other error both stop the loop, and bytes
            // already read are still returned.
            if (r.StatusWord == SwWrongP1P2) break;
            break;
        }

        // An empty file and a failed first read both give null, the same as a failed SELECT.
        return buf.Length > 0 ? buf.ToArray() : null;
    }

    /// <summary>
    /// SELECT FILE Path from MF (INS A4) par chemin hex (ISO-DF) :
    /// CLA=00 INS=A4 P1=08 P2=0C Lc=n Path n.
    /// </summary>
    public static byte[] BuildSelectByPath(byte[] path)
    {
        // For the identity path this yields 00 A4 08 0C 06 3F 00 DF 01 40 31.
        var apdu = new byte[5 + path.Length];
        apdu[0] = 0x00;
        apdu[1] = 0xA4;
        apdu[2] = 0x08;
        apdu[3] = 0x0C;
        // Lc is a single byte, so a path must be at most 255 bytes.
        apdu[4] = (byte)path.Length;
        Array.Copy(path, 0, apdu, 5, path.Length);
        return apdu;
    }

    /// <summary>
    /// READ BINARY INS=B0 avec offset (P1 et P2 de l'APDU) et longueur Le.
    /// Offset format: short-offset (P1 & 0x7F) || P2.
    /// </summary>
    public static byte[] BuildReadBinary(int offset, int le)
    {
        // P1 bit 0x80 is masked off so the offset is never read as a short file identifier, which
        // limits offsets to 15 bits; for example, offset 300 gives P1=01 and P2=2C.
        return new byte[]
        {
            0x00,
            0xB0,
            (byte)((offset >> 8) & 0x7F),
            (byte)(offset & 0xFF),
            (byte)(le & 0xFF)
        };
    }

    /// <summary>
    /// Parse le buffer binaire complet du fichier identité eID en TLV (tags
    /// 0x01..0x0D utilisés) puis projette les valeurs dans EidIdentity. Retourne
    /// null si le contenu n'est pas interprétable comme TLV [A.6].
    /// </summary>
    public static EidIdentity? ParseIdentity(byte[] fileBytes)
    {
        // Fewer than two bytes cannot hold a single tag and length pair.
        if (fileBytes == null || fileBytes.Length < 2) return null;
        var tlv = ParseTlv(fileBytes);
        if (tlv.Count == 0) return null;

        string? firstNames = ComposeFirstNames(tlv);
        return new EidIdentity
        {
            CardNumber = GetText(tlv, TagCardNumber),
            ChipNumber = GetHex(tlv, TagChipNumber),
            NationalNumber = GetText(tlv, TagNationalNumber),
            Surname = GetText(tlv, TagSurname),
            FirstNames = firstNames,
            Nationality = GetText(tlv, TagNationality),
            PlaceOfBirth = GetText(tlv, TagPlaceOfBirth),
            DateOfBirth = GetText(tlv, TagDateOfBirth),
            Sex = GetText(tlv, TagSex),
        };
    }

    /// <summary>
    /// TLV minimal eID : tag = 1 octet, longueur = 1 octet brut, valeur ajoutée [A.6].
    /// </summary>
    private static Dictionary<byte, byte[]> ParseTlv(byte[] data)
    {
        var map = new Dictionary<byte, byte[]>();
        int i = 0;
        // The length is one raw byte, so a value is at most 255 bytes; for example, 07 03 41 42 43
        // maps tag 7 to "ABC".
        while (i + 2 <= data.Length)
        {
            byte tag = data[i];
            byte len = data[i + 1];
            int start = i + 2;
            // Tag 0 is treated as padding, and a value that overruns the buffer stops parsing
            // while earlier fields are kept.
            if (tag == 0 || start + len > data.Length) break;
            var value = new byte[len];
            Array.Copy(data, start, value, 0, len);
            // A repeated tag overwrites the earlier value, so the last occurrence wins.
            map[tag] = value;
            i = start + len;
        }
        return map;
    }

    private static string? ComposeFirstNames(Dictionary<byte, byte[]> tlv)
    {
        string? first = GetText(tlv, TagFirstNames);
        string? initial = GetText(tlv, TagThirdInitial);
        // The third initial is appended after a space only when both parts are present, and either
        // one alone is returned as it stands.
        if (string.IsNullOrEmpty(initial)) return first;
        if (string.IsNullOrEmpty(first)) return initial;
        return first + " " + initial;
    }

    private static string? GetText(Dictionary<byte, byte[]> tlv, byte tag)
    {
        if (!tlv.TryGetValue(tag, out var b) || b.Length == 0) return null;
        // Values are decoded as UTF-8 and trimmed of surrounding whitespace.
        return System.Text.Encoding.UTF8.GetString(b).Trim();
    }

    private static string? GetHex(Dictionary<byte, byte[]> tlv, byte tag)
    {
        if (!tlv.TryGetValue(tag, out var b) || b.Length == 0) return null;
        var sb = new System.Text.StringBuilder(b.Length * 2);
        // The chip number is binary, so it is shown as uppercase hex; for example, the bytes 0A FF
        // give "0AFF".
        foreach (var x in b) sb.Append(x.ToString("X2"));
        return sb.ToString();
    }
}
