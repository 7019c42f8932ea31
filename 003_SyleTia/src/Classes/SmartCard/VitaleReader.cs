using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using LorsaRo.DTO.Vitale;

namespace SyleTia.Classes.SmartCard
{
    /// <summary>
    /// Reads the beneficiary identities from a Carte Vitale 2 card with plain ISO-7816 commands:
    ///
    ///   SELECT AID D250000002 56 49 54 41 4C 45   ("VITALE")
    ///   READ the pointer EF 0x2001                -> TLV application and EF records
    ///   SELECT each listed application + READ the advertised EFs -> beneficiary TLV records
    ///
    /// Everything here is plain BER-TLV over ISO-7816 — no P/Invoke.
    /// </summary>
    public sealed class VitaleReader
    {
        /// <summary>French health-insurance card application (RID D2 "FRA").</summary>
        public static readonly byte[] AidVitale = { 0xD2, 0x50, 0x00, 0x00, 0x02, 0x56, 0x49, 0x54, 0x41, 0x4C, 0x45 }; // D250000002 "VITALE"
        /// <summary>
        /// Appended last by ExtractAppAids, so it is selected even when the pointer EF lists no
        /// application records.
        /// </summary>
        public static readonly byte[] AidVitaleMf = { 0xD2, 0x50, 0x00, 0x00, 0x02, 0x4D, 0x46, 0x5F, 0x56, 0x49, 0x54, 0x41, 0x4C, 0x45 }; // D250000002 "MF_VITALE"

        /// <summary>The EF that lists the application records (AID of each) and the EF records to read.</summary>
        public const int PointerEf = 0x2001;

        // --- Vitale 2 record tags -------------------------------------------------------
        private const int TagAppRecord = 0x82;  // application directory entry
        /// <summary>
        /// Tags are matched by value only, so TagBeneficiaire is looked up at any depth while
        /// TagNom shares 0x80 with TagEfRecord; the two sets never clash because names are read
        /// only as children of a 0x65 node.
        /// </summary>
        private const int TagBeneficiaire = 0x65;  // beneficiary record
        private const int TagEfRecord = 0x80;  // EF record: name, then EF id at value[10..11]

        private const int TagNom = 0x80;
        private const int TagPrenom = 0x81;
        private const int TagDateNaiss = 0x82;
        private const int TagNationalite = 0x90;
        private const int TagNir = 0x93;

        // Read cap for the bit-packed group file (content starting with 04 00).
        private const int GroupFileReadCap = 1536;

        /// <summary>
        /// Any READ BINARY failure ends the binary loop; these words only decide whether the record
        /// fallback returns null or stops quietly.
        /// </summary>
        private const int SwWrongP1P2 = 0x6B00;
        private const int SwRecordNotFound = 0x6A83;
        private const int SwFileNotFound = 0x6A82;

        /// <summary>
        /// Le of 0xFF: a reply shorter than this is taken as end of file.
        /// </summary>
        private const int ReadChunk = 0xFF;
        /// <summary>
        /// Stops the READ BINARY loop at 64 KiB even if the card keeps answering full chunks.
        /// </summary>
        private const int MaxFileSize = 64 * 1024;
        /// <summary>
        /// READ RECORD numbers run 1..32; P1 is one byte, so the cap also keeps it in range.
        /// </summary>
        private const int MaxRecords = 32;
        private const byte SelectP2Fci = 0x00;
        /// <summary>P1=04: Select by DF name (AID).</summary>
        private const byte SelectP1ByName = 0x04;
        private const byte SelectP1Ef = 0x02;   // Select an EF under the current DF (file id in the data field).

        /// <summary>
        /// Reads the full identification: the Vitale application, the pointer EF, then every
        /// application it lists together with the EFs it advertises. A group file found on the
        /// way adds one record per decoded first name under the first holder name found.
        /// </summary>
        public async Task<T_AsnDonneesVitale> ReadIdentificationAsync(ISmartCardChannel channel, CancellationToken ct, Action<string> log = null)
        {
            // Every result that is not an exception comes back as null, meaning no card or no
            // beneficiary, so callers must check for null.
            if (channel == null) throw new ArgumentNullException(nameof(channel));

            // 1) Enter the Vitale application (AID D2 50 00 00 02 56 49 54 41 4C 45 = "VITALE").
            var select = await channel.TransmitAsync(BuildSelectByName(AidVitale), ct).ConfigureAwait(false);
            if (!select.IsSuccess)
            {
                // Without the VITALE application selected none of the EF ids below have a meaning,
                // so nothing else is tried.
                log?.Invoke($"SELECT AID KO sw={select.StatusWord:X4} → abort (pas une carte Vitale 2)");
                return null;
            }

            var records = new List<VitaleIdentRecord>();
            // Shared across all sources so a record seen in the SELECT reply and again in an EF is
            // kept once.
            var seen = new HashSet<string>(StringComparer.Ordinal);
            byte[] groupFile = null;

            // Inline application records from the SELECT response.
            HarvestRecords(select.Data, records, seen);

            // 2) The pointer EF lists the application records and the EF records to read.
            var ident = await SelectAndReadEfAsync(channel, PointerEf, ct).ConfigureAwait(false);
            List<int> efIds;
            List<byte[]> apps;
            if (ident != null && ident.Length > 0)
            {
                // The pointer EF may itself carry beneficiary records besides the directory
                // entries.
                HarvestRecords(ident, records, seen);

                // The EF ids are taken once and reused under each application, so the same ids are
                // read again under every AID that selects.
                efIds = ExtractBeneficiaryEfIds(ident);
                apps = ExtractAppAids(ident);
                foreach (var aid in apps)
                {
                    ct.ThrowIfCancellationRequested();
                    var appSel = await channel.TransmitAsync(BuildSelectByName(aid), ct).ConfigureAwait(false);
                    // An application the card refuses is skipped, not fatal; ExtractAppAids always
                    // adds both fallback AIDs.
                    if (!appSel.IsSuccess) continue;
                    HarvestRecords(appSel.Data, records, seen);

                    // File ids advertised by the pointer EF.
                    foreach (var efId in efIds)
                    {
                        ct.ThrowIfCancellationRequested();
                        // Reading the pointer again would only repeat the directory.
                        if (efId == PointerEf) continue;
                        var content = await SelectAndReadEfAsync(channel, efId, ct).ConfigureAwait(false);
                        // Content must exceed 256 bytes, so a short file that happens to begin 04
                        // 00 is still ignored by both paths; the last match wins when several
                        // applications expose it.
                        if (content == null) continue;
                        // Large files starting with 04 00 are the bit-packed group file.
                        if (content.Length > 256 && content[0] == 0x04 && content[1] == 0) groupFile = content;
                        HarvestRecords(content, records, seen);
                    }
                }
            }

            // 3) Group file: every decoded first name becomes its own record against the
            // holder name already harvested.
            if (groupFile != null)
            {
                // Group records carry only first names; every one is filed under the first name
                // found, and it stays null when no record had one.
                string holderNom = null;
                foreach (var r in records)
                    if (r.HasNom) { holderNom = r.Nom; break; }
                foreach (var firstname in DecodeGroupFirstnames(groupFile, log))
                {
                    var entry = new VitaleIdentRecord { Nom = holderNom, Prenom = firstname };
                    // The same key function as HarvestRecords, so a first name already read as a
                    // full TLV record is still added again if its other fields differ.
                    if (seen.Add(RecordKey(entry))) records.Add(entry);
                }
            }

            var merged = MergeRecords(records);
            log?.Invoke($"bénéficiaires={merged.Count} (enregistrements bruts={records.Count})");
            // Null rather than an empty list, matching the failed SELECT path.
            if (merged.Count == 0) return null;

            return new T_AsnDonneesVitale { ListBenef = new ListBenef { Beneficiaires = merged } };
        }

        /// <summary>SELECT then exhaust the binary: READ BINARY advances by the actual count returned.</summary>
        private async Task<byte[]> SelectAndReadEfAsync(ISmartCardChannel channel, int fileId, CancellationToken ct)
        {
            var select = await channel.TransmitAsync(BuildSelectEf(fileId), ct).ConfigureAwait(false);
            if (!select.IsSuccess) return null;

            using (var buffer = new MemoryStream())
            {
                var offset = 0;
                bool isGroupFile = false;
                // The offset advances by the bytes actually returned, not by ReadChunk, so a card
                // that answers short still gets contiguous reads.
                while (offset < MaxFileSize)
                {
                    ct.ThrowIfCancellationRequested();
                    var read = await channel.TransmitAsync(BuildReadBinary(offset, ReadChunk), ct).ConfigureAwait(false);
                    if (read.IsSuccess)
                    {
                        // An empty success reply ends the file; without this the loop would resend
                        // the same offset until the cap.
                        if (read.Data.Length == 0) break;
                        if (offset == 0 && read.Data.Length >= 2)
                            isGroupFile = read.Data[0] == 0x04 && read.Data[1] == 0x00;
                        buffer.Write(read.Data, 0, read.Data.Length);
                        offset += read.Data.Length;
                        // A short chunk marks end of file, saving one more APDU that would only
                        // fail.
                        if (read.Data.Length < ReadChunk) break;
                        // bit-stream group file: stop at the 1536-byte cap
                        if (isGroupFile && offset >= GroupFileReadCap) break;
                        continue;
                    }
                    if (read.StatusWord == SwWrongP1P2) break; // some EFs reject offset reads: fall back
                    break;
                }
                // Partial binary content is returned as is; the record fallback runs only when not
                // one byte came back.
                if (buffer.Length > 0) return buffer.ToArray();

                // Record-oriented fallback (fixed-size EF records).
                return await ReadRecordsAsync(channel, fileId, ct).ConfigureAwait(false);
            }
        }

        /// <summary>READ RECORD fallback for EFs that only answer P2=04 (record number = P1).</summary>
        private async Task<byte[]> ReadRecordsAsync(ISmartCardChannel channel, int fileId, CancellationToken ct)
        {
            using (var buffer = new MemoryStream())
            {
                var count = 0;
                for (var rec = 1; rec <= MaxRecords; rec++)
                {
                    ct.ThrowIfCancellationRequested();
                    var read = await channel.TransmitAsync(BuildReadRecord(rec, 0), ct).ConfigureAwait(false);
                    if (read.IsSuccess && read.Data.Length > 0)
                    {
                        buffer.Write(read.Data, 0, read.Data.Length);
                        count++;
                        continue;
                    }
                    // Once at least one record is read any failure ends the list; a first-record
                    // failure other than not-found or missing file gives null.
                    if (read.StatusWord == SwRecordNotFound || read.StatusWord == SwFileNotFound || count > 0) break;
                    return null;
                }
                return buffer.Length > 0 ? buffer.ToArray() : null;
            }
        }

        /// <summary>Parse one file content (TLV records) and append new records to the sink.</summary>
        internal static void HarvestRecords(byte[] content, List<VitaleIdentRecord> sink, HashSet<string> seen)
        {
            if (content == null || content.Length == 0) return;
            // Content starting with a zero byte carries no records.
            if (content[0] == 0x00) return;
            // The bit-packed group file is decoded separately.
            if (content.Length >= 2 && content[0] == 0x04 && content[1] == 0x00) return;

            foreach (var rec in ParseRecords(content))
            {
                // Exact match over all five fields; a record differing only in nationality is kept
                // twice.
                if (!seen.Add(RecordKey(rec))) continue;
                sink.Add(rec);
            }
        }

        /// <summary>Dedup key over every field of a record.</summary>
        private static string RecordKey(VitaleIdentRecord r)
            => ((r.Nom ?? "") + "|" + (r.Prenom ?? "") + "|" + (r.Nir ?? "") + "|" + (r.Date ?? "") + "|" + (r.Nationalite ?? ""));

        /// <summary>
        /// Parse the content as BER-TLV and extract every beneficiary record (tag 0x65)
        /// with its nom, prénom, date, nationalité and NIR children.
        /// </summary>
        internal static List<VitaleIdentRecord> ParseRecords(byte[] content)
        {
            var records = new List<VitaleIdentRecord>();
            if (content == null || content.Length == 0) return records;

            // Parses the whole buffer, so records concatenated from READ RECORD calls are each
            // found as top-level nodes.
            var tlv = BerTlv.Parse(content);

            var beneficiaires = new List<BerTlvNode>();
            BerTlv.CollectByTag(tlv, TagBeneficiaire, beneficiaires);
            foreach (var benef in beneficiaires)
            {
                var r = new VitaleIdentRecord
                {
                    Nom = ChildText(benef, TagNom),
                    Prenom = ChildText(benef, TagPrenom),
                    Date = ChildText(benef, TagDateNaiss),
                    Nationalite = ChildText(benef, TagNationalite),
                    Nir = ChildText(benef, TagNir),
                };
                // A 0x65 node with no usable child adds nothing, so it cannot take a NIR in
                // MergeRecords.
                if (!r.IsEmpty) records.Add(r);
            }

            return records;
        }

        /// <summary>
        /// Convert Vitale 2 records into the beneficiaries of T_AsnDonneesVitale.
        /// A named record without NIR takes the NIR of a record carrying one, or only the
        /// NIRs are returned when no record has a name.
        /// </summary>
        internal static List<T_AsnBeneficiaire> MergeRecords(List<VitaleIdentRecord> records)
        {
            var result = new List<T_AsnBeneficiaire>();
            if (records == null || records.Count == 0) return result;

            var named = records.FindAll(r => r.HasNom);
            var withNir = records.FindAll(r => r.HasNir);

            // With no names, each NIR-bearing record becomes a beneficiary with only its NIR.
            if (named.Count == 0)
            {
                foreach (var n in withNir)
                    result.Add(MakeBeneficiaire(null, null, null, n.Nir));
                return result;
            }

            for (var i = 0; i < named.Count; i++)
            {
                var n = named[i];
                var nir = n.Nir;
                // Pairing is by position and clamps at the last NIR: with three named records and
                // two NIRs, the third reuses the second NIR.
                if (string.IsNullOrEmpty(nir) && withNir.Count > 0)
                    nir = withNir[Math.Min(i, withNir.Count - 1)].Nir;
                result.Add(MakeBeneficiaire(n.Nom, n.Prenom, n.Date, nir));
            }
            return result;
        }

        private static T_AsnBeneficiaire MakeBeneficiaire(string nom, string prenom, string date, string nir)
            => new T_AsnBeneficiaire
            {
                Ident = new Ident
                {
                    NomUsuel = nom,
                    PrenomUsuel = prenom,
                    Nir = nir,
                    Naissance = new Naissance { DateEnCarte = date },
                },
            };

        /// <summary>Parses file content straight into beneficiaries.</summary>
        public static List<T_AsnBeneficiaire> ParseBeneficiaires(byte[] content)
            => MergeRecords(ParseRecords(content));

        /// <summary>
        /// Bit distances are counted from the start of the 12-bit marker, not its end.
        /// </summary>
        private const int GroupNameBitOff = 168;              // name field offset after a marker
        private const int GroupRecordBits = 384;              // bits per group record
        private const int GroupMarkerBits = 12;
        private const int GroupMarkerPrefix = 0x1FF;
        private const int GroupBitsPerGroup = 32;
        private const int GroupCharDash = 28;
        private const int MaxNameLen = 32;

        /// <summary>
        /// Decodes the first names of the group file: scans the bit stream (MSB-first) for the
        /// 12-bit marker, decodes the name at a fixed offset after it, and keeps the names whose
        /// marker sits at the same position within a 384-bit record as the first one, once each.
        /// </summary>
        public static List<string> DecodeGroupFirstnames(byte[] group, Action<string> log = null)
        {
            var firstnames = new List<string>();
            // Below 24 bytes (192 bits) not even one marker plus name offset fits.
            if (group == null || group.Length < 24) return firstnames;

            int totalBits = group.Length * 8;
            var markers = new List<(int Pos, string Name)>();
            for (int p = 0; p + GroupMarkerBits <= totalBits; p++)
            {
                if (ReadBitsMsb(group, p, GroupMarkerBits) != GroupMarkerPrefix) continue;

                var name = DecodeGroupName(group, p + GroupNameBitOff, totalBits);
                if (name == null) continue;
                markers.Add((p, name));
                // Together with the loop's p++, scanning resumes 17 bits after the marker, so
                // overlapping matches inside it are not tested.
                p += 16; // skip ahead past the decoded marker
            }
            if (markers.Count == 0) return firstnames;

            // The first valid marker fixes the phase: with the first marker at bit 40, only
            // markers at 40, 424, 808, … are kept, which drops chance matches inside name data.
            int bestAlign = markers[0].Pos % GroupRecordBits;
            var seen = new HashSet<string>(StringComparer.Ordinal);
            foreach (var (pos, name) in markers)
            {
                if (pos % GroupRecordBits != bestAlign) continue;
                if (seen.Add(name)) firstnames.Add(name);
            }
            log?.Invoke($"groupe: {firstnames.Count} ayant(s) droit décodé(s)");
            return firstnames;
        }

        /// <summary>
        /// Decodes one name field: six characters per 32-bit group; the first character is 4 bits
        /// at the group start plus 1 bit at +6, the others are 5 bits each from +7.
        /// Values: 0 = space (a second space ends the name), 1..26 = A..Z, 28 = '-',
        /// anything else makes the field invalid. A name needs at least two characters.
        /// </summary>
        private static string DecodeGroupName(byte[] d, int nameStart, int totalBits)
        {
            var sb = new System.Text.StringBuilder(GroupBitsPerGroup);
            bool lastWasSpace = false;
            for (int i = 0; i < GroupBitsPerGroup; i++)
            {
                // Six characters per 32-bit group: character 8, for example, is group 1, slot 2,
                // read 5 bits from nameStart + 32 + 7 + 5.
                int groupIdx = i / 6;
                int inGroupIdx = i % 6;
                int groupBitPos = nameStart + GroupBitsPerGroup * groupIdx;

                int value;
                if (inGroupIdx == 0)
                {
                    // Each bound check stops at the end of the data, so a name cut short at the
                    // end of the file keeps the characters read so far.
                    if (groupBitPos + 7 > totalBits) break;
                    // The 4 high bits come from group bits 0-3 and the low bit from bit 6; bits
                    // 4-5 are not used.
                    value = 2 * ReadBitsMsb(d, groupBitPos, 4) + ReadBitsMsb(d, groupBitPos + 6, 1);
                }
                else
                {
                    int bitIdx = groupBitPos + 7 + 5 * (inGroupIdx - 1);
                    if (bitIdx + 5 > totalBits) break;
                    value = ReadBitsMsb(d, bitIdx, 5);
                }

                if (value == 0)
                {
                    // One space may sit between names; two in a row end the field, and trailing
                    // spaces are trimmed below.
                    if (lastWasSpace) break;
                    lastWasSpace = true;
                    sb.Append(' ');
                }
                else if (value >= 1 && value <= 26)
                {
                    lastWasSpace = false;
                    sb.Append((char)('A' + value - 1));
                }
                else if (value == GroupCharDash)
                {
                    lastWasSpace = false;
                    sb.Append('-');
                }
                else
                {
                    // Value 27 or 29-31 marks the bit position as not a name field, so the marker
                    // is discarded as a false match.
                    return null;
                }
            }
            var s = sb.ToString().Trim();
            return s.Length >= 2 ? s : null;
        }

        /// <summary>Big-endian (MSB-first) read of <paramref name="count"/> bits starting at absolute <paramref name="bitPos"/>.</summary>
        private static int ReadBitsMsb(byte[] d, int bitPos, int count)
        {
            int value = 0;
            for (int i = 0; i < count; i++)
            {
                int absBit = bitPos + i;
                // Bit 0 is the top bit of byte 0; there is no bounds check, so callers must keep
                // bitPos + count within the data.
                int b = (d[absBit >> 3] >> (7 - (absBit & 7))) & 1;
                value = (value << 1) | b;
            }
            return value;
        }

        /// <summary>
        /// EF ids from the 0x80 EF records of the pointer file (id at value[10..11], name in
        /// value[0..7]). Ids whose name starts with PORTEUR or HEALTH or contains VITALE are
        /// preferred; otherwise every id is returned.
        /// </summary>
        public static List<int> ExtractBeneficiaryEfIds(byte[] pointer)
        {
            if (pointer == null || pointer.Length == 0) return new List<int>();

            var candidates = new List<(int EfId, string Name)>();
            var seenEf = new HashSet<int>();
            CollectEfRecords(BerTlv.Parse(pointer), candidates, seenEf);

            var useful = new List<int>();
            foreach (var (efId, name) in candidates)
                if (IsUsefulEfName(name)) useful.Add(efId);
            // Falls back to every listed EF so that an unrecognised naming scheme still gets read.
            if (useful.Count > 0) return useful;

            foreach (var (efId, name) in candidates)
                useful.Add(efId);
            return useful;
        }

        private static bool IsUsefulEfName(string name)
        {
            var n = name.Trim().ToUpperInvariant();
            return n.StartsWith("PORTEUR", StringComparison.Ordinal)
                || n.StartsWith("HEALTH", StringComparison.Ordinal)
                || n.Contains("VITALE", StringComparison.Ordinal);
        }

        /// <summary>
        /// Extract every AID from the 0x82 application records (value[4]==0xD2 → AID at value[4..]),
        /// then the "VITALE" and "MF_VITALE" AIDs, each once.
        /// </summary>
        public static List<byte[]> ExtractAppAids(byte[] pointer)
        {
            var aids = new List<byte[]>();
            var seen = new HashSet<string>(StringComparer.Ordinal);
            void add(byte[] aid)
            {
                // Both fallback AIDs are far longer than this; it only drops record values too
                // short to name an application.
                if (aid == null || aid.Length < 5) return; // prefix only
                // Keys by hex because byte arrays compare by reference.
                var key = Convert.ToHexString(aid);
                if (seen.Add(key)) aids.Add(aid);
            }

            if (pointer != null && pointer.Length > 0)
                CollectAppAids(BerTlv.Parse(pointer), add);

            add(AidVitale);
            add(AidVitaleMf);
            return aids;
        }

        private static void CollectAppAids(System.Collections.Generic.IReadOnlyList<BerTlvNode> nodes, Action<byte[]> add)
        {
            foreach (var n in nodes)
            {
                // Byte 4 must be D2, so directory entries whose AID starts elsewhere are skipped.
                if (n.Tag == TagAppRecord && n.Value.Length > 4 && n.Value[4] == 0xD2)
                {
                    var aid = new byte[n.Value.Length - 4];
                    Array.Copy(n.Value, 4, aid, 0, aid.Length);
                    add(aid);
                }
                if (n.IsConstructed && n.Children.Count > 0) CollectAppAids(n.Children, add);
            }
        }

        private static void CollectEfRecords(System.Collections.Generic.IReadOnlyList<BerTlvNode> nodes, System.Collections.Generic.List<(int EfId, string Name)> sink, System.Collections.Generic.HashSet<int> seen)
        {
            foreach (var n in nodes)
            {
                if (n.Tag == TagEfRecord && !n.IsConstructed && n.Value.Length >= 12)
                {
                    // Name in the first 8 bytes, EF id in bytes 10-11.
                    int efId = (n.Value[10] << 8) | n.Value[11];
                    // An id of 0 is not read; seen keeps the first name for an id listed twice.
                    if (efId != 0 && seen.Add(efId))
                    {
                        // Only 8 bytes are decoded; bytes 8-9 are neither name nor id.
                        var rawName = System.Text.Encoding.Latin1.GetString(n.Value, 0, 8).Trim().Trim('\0');
                        sink.Add((efId, rawName));
                    }
                }
                if (n.IsConstructed && n.Children.Count > 0)
                    CollectEfRecords(n.Children, sink, seen);
            }
        }

        public static byte[] BuildSelectByName(byte[] aid) // SELECT by name: ISO 7816-4, CLA=00 INS=A4 P1=04 P2=00
        {
            // Short APDU: Lc is one byte, so the AID must not exceed 255 bytes.
            var apdu = new byte[5 + aid.Length];
            apdu[0] = 0x00;
            apdu[1] = 0xA4;
            apdu[2] = SelectP1ByName;
            apdu[3] = SelectP2Fci;
            apdu[4] = (byte)aid.Length;
            Array.Copy(aid, 0, apdu, 5, aid.Length);
            return apdu;
        }

        public static byte[] BuildSelectEf(int fileId)  // SELECT EF by FID: ISO 7816-4, CLA=00 INS=A4 P1=02 P2=00 Lc=02 <FID>
        {
            return new byte[] { 0x00, 0xA4, SelectP1Ef, SelectP2Fci, 0x02, (byte)((fileId >> 8) & 0xFF), (byte)(fileId & 0xFF) };
        }

        public static byte[] BuildReadBinary(int offset, int le)  // READ BINARY: ISO 7816-4, CLA=00 INS=B0 P1-P2=offset Le
        {
            // The top bit of P1 is cleared because in READ BINARY it would switch to short-EF
            // addressing; offsets therefore run only to 0x7FFF, below MaxFileSize.
            return new byte[] { 0x00, 0xB0, (byte)((offset >> 8) & 0x7F), (byte)(offset & 0xFF), (byte)(le & 0xFF) };
        }

        public static byte[] BuildReadRecord(int recordNum, int le)  // READ RECORD: ISO 7816-4, CLA=00 INS=B2 P1=recordNum P2=04 Le
        {
            // Le 0 requests the whole record, up to 256 bytes.
            return new byte[] { 0x00, 0xB2, (byte)(recordNum & 0xFF), 0x04, (byte)(le & 0xFF) };
        }

        private static string ChildText(BerTlvNode parent, int tag)
        {
            var node = BerTlv.FindChild(parent, tag);
            if (node == null || node.Value.Length == 0) return null;
            // Latin-1 maps every byte to a character, so decoding never fails; padding spaces and
            // NULs are stripped.
            return System.Text.Encoding.Latin1.GetString(node.Value).Trim().Trim('\0');
        }

        /// <summary>
        /// One identity holder's minimal record: nom + prénom, optional date and
        /// nationalité, optional NIR.
        /// </summary>
        internal sealed class VitaleIdentRecord
        {
            public string Nom;
            public string Prenom;
            public string Date;
            public string Nationalite;
            public string Nir;

            public bool HasNom => !string.IsNullOrEmpty(Nom);
            public bool HasNir => !string.IsNullOrEmpty(Nir);
            /// <summary>
            /// True only when all five fields are empty; a lone first name still counts as a
            /// record.
            /// </summary>
            public bool IsEmpty => !HasNom && string.IsNullOrEmpty(Prenom) && !HasNir && string.IsNullOrEmpty(Date) && string.IsNullOrEmpty(Nationalite);
        }

    }
}
