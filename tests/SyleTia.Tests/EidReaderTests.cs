/*
 * Drives the eID identity reader against an in-memory card that answers SELECT and READ BINARY
 * like a chip, so the reader's file selection, block-wise reading and field decoding are checked
 * without hardware. Each test builds the identity file from tag-length-value records, hands it to
 * the card and asserts the fields the reader returns.
 */
using System.Text;
using SyleTia.Classes.SmartCard;

namespace SyleTia.Tests;

public class EidReaderTests
{
    /// <summary>The card's side of the channel: SELECT of the identity file, then READ BINARY of it.</summary>
    private sealed class IdentityCard : ISmartCardChannel
    {
        public byte[] File;
        /// <summary>As a real eID chip: a Le past the end of the file is answered 6C xx with the bytes left, no data.</summary>
        public bool WrongLengthPastEnd;
        private bool _selected;

        public Task<ApduResponse> TransmitAsync(byte[] apdu, CancellationToken ct)
        {
            if (apdu[1] == 0xA4)
            {
                // The card counts as selected only when Lc is 6 and everything after it is exactly
                // this six-byte path; any other SELECT clears the selection and answers 6A 82.
                _selected = apdu[4] == 6 && apdu.AsSpan(5).SequenceEqual(new byte[] { 0x3F, 0x00, 0xDF, 0x01, 0x40, 0x31 });
                return Task.FromResult(new ApduResponse(null, (byte)(_selected ? 0x90 : 0x6A), (byte)(_selected ? 0x00 : 0x82)));
            }
            // P1 and P2 form a big-endian byte offset; an offset equal to the file length still
            // answers 90 00 with no data.
            int offset = (apdu[2] << 8) | apdu[3];
            if (apdu[1] != 0xB0 || !_selected || offset > File.Length)
                return Task.FromResult(new ApduResponse(null, 0x6B, 0x00));
            // In the second test the file is 59 bytes, so any Le above 59 at offset 0 gets 6C 3B,
            // and the reader has to reread with that length.
            if (WrongLengthPastEnd && offset + apdu[4] > File.Length)
                return Task.FromResult(new ApduResponse(null, 0x6C, (byte)(File.Length - offset)));
            var data = File.Skip(offset).Take(apdu[4]).ToArray();
            return Task.FromResult(new ApduResponse(data, 0x90, 0x00));
        }
    }

    /// <summary>
    /// One-byte tag, one-byte UTF-8 length, then the value; every value here stays under 256 bytes,
    /// the largest being 200.
    /// </summary>
    private static byte[] Tlv(byte tag, string value) => new[] { tag, (byte)Encoding.UTF8.GetByteCount(value) }.Concat(Encoding.UTF8.GetBytes(value)).ToArray();

    [Fact]
    public async Task ReadIdentity_SelectsTheIdentityFileAndReadsItsFieldsOverBlocks()
    {
        // A long place of birth makes the file span two READ BINARY blocks of 255 bytes.
        var file = Tlv(1, "592123456789").Concat(new byte[] { 2, 2, 0x0A, 0xFF }).Concat(Tlv(6, "85071512345"))
            .Concat(Tlv(7, "Dupont")).Concat(Tlv(8, "Marie Anne")).Concat(Tlv(9, "J")).Concat(Tlv(10, "Belge"))
            .Concat(Tlv(11, new string('x', 200))).Concat(Tlv(12, "15 JUIL 1985")).Concat(Tlv(13, "F")).ToArray();

        // The records add up to 280 bytes, so the file needs a read at offset 0 and a second one
        // at offset 255 for the last 25 bytes.
        var identity = await new EidReader().ReadIdentityAsync(new IdentityCard { File = file }, CancellationToken.None);

        Assert.Equal("Dupont", identity.Surname);
        // Tags 8 and 9 are joined with a space into the first names, and the two raw bytes of tag
        // 2 come back as upper-case hex.
        Assert.Equal("Marie Anne J", identity.FirstNames);
        Assert.Equal("85071512345", identity.NationalNumber);
        Assert.Equal("0AFF", identity.ChipNumber);
        Assert.Equal("15 JUIL 1985", identity.DateOfBirth);
        Assert.Equal("F", identity.Sex);
    }

    [Fact]
    public async Task ReadIdentity_ReadsAShortIdentityFile_FromACardAnsweringWrongLength()
    {
        var file = Tlv(1, "592123456789").Concat(Tlv(6, "85071512345")).Concat(Tlv(7, "Dupont"))
            .Concat(Tlv(8, "Marie")).Concat(Tlv(12, "15 JUIL 1985")).Concat(Tlv(13, "F")).ToArray();

        var identity = await new EidReader().ReadIdentityAsync(new IdentityCard { File = file, WrongLengthPastEnd = true }, CancellationToken.None);

        Assert.Equal("Dupont", identity?.Surname);
        Assert.Equal("85071512345", identity?.NationalNumber);
        Assert.Equal("F", identity?.Sex);
    }
}
