using System;
using System.IO;
using System.Text;

namespace LorveRia.Fonts
{
    /// <summary>
    /// Lecteur d'en-tete de fichiers de polices (TrueType / OpenType) - SANS dependance
    /// externe : on lit directement les tables `name` (identite de la police), `OS/2`
    /// (graisse) et `head` (style). Couvre les formats sfnt : .ttf, .otf et les
    /// collections .ttc (premiere police de la collection).
    ///
    /// Le vrai nom de famille est extrait du fichier lui-meme plutot que d'un libelle
    /// generique.
    /// </summary>
    public static class FontFileReader
    {
        /// <summary>
        /// Name ID 1 is the legacy family name, often limited to four styles per family; ID 16 is
        /// the typographic family and is preferred when present.
        /// </summary>
        private const int NameFamily = 1;
        private const int NameTypographicFamily = 16;

        /// <summary>Lit une police depuis un fichier. Null si le format est illisible.</summary>
        public static FontFileInfo Read(string path)
        {
            // Only IO and access errors become null; any other exception from the stream reader
            // propagates to the caller.
            try
            {
                using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    return Read(fs);
                }
            }
            catch (IOException) { return null; }
            catch (UnauthorizedAccessException) { return null; }
        }

        /// <summary>Lecture depuis un buffer en memoire (octets deja charges).</summary>
        public static FontFileInfo Read(byte[] content)
        {
            // Empty input returns null before any stream is built, matching the "unreadable"
            // contract.
            if (content == null || content.Length == 0) return null;
            using (MemoryStream ms = new MemoryStream(content, false))
            {
                return Read(ms);
            }
        }

        /// <summary>Lecture depuis un flux positionnable. Ne tient PAS compte de la
        /// position initiale : on lit depuis l'origine (le flux est rembobine).</summary>
        public static FontFileInfo Read(Stream stream)
        {
            // Every read seeks to an absolute offset, so a non-seekable stream cannot be parsed at
            // all.
            if (stream == null || !stream.CanSeek) return null;
            BigEndianReader br = new BigEndianReader(stream);

            uint sfntVersion = br.UInt32At(0);
            long sfntOffset = 0;

            // For a collection, the first font's offset directory sits at byte 12 of the
            // collection header; all table directory reads then shift by that offset.
            if (sfntVersion == 0x74746366 /*'ttcf'*/)
            {
                // Collection TrueType : l'offset de la premiere police est a l'octet 12.
                sfntOffset = br.UInt32At(12);
            }
            else if (sfntVersion != 0x10000 && sfntVersion != 0x4F54544F /*'OTTO'*/ && sfntVersion != 0x74727565 /*'true'*/)
            {
                // Format non sfnt (WOFF, WOFF2, EOT...) : non pris en charge.
                return null;
            }

            // sfnt OK : nombre de tables, puis scan
            int numTables = br.UInt16At(sfntOffset + 4);
            // The bound on the table count keeps a corrupt header from driving a long scan;
            // out-of-range reads already return 0 rather than throwing.
            if (numTables <= 0 || numTables > 512) return null;

            long ptrName = 0, ptrOs2 = 0, ptrHead = 0;
            bool isVariable = false;
            for (int i = 0; i < numTables; i++)
            {
                // The table directory starts 12 bytes after the sfnt header and each record is 16
                // bytes (tag, checksum, offset, length), so the offset lives at +8. Example: table
                // 2 of a plain font is read at 12 + 32 + 8 = 52.
                long entry = sfntOffset + 12 + (i * 16);
                string tag = br.TagAt(entry);
                long offset = br.UInt32At(entry + 8);
                if (tag == "name") ptrName = offset;
                else if (tag == "OS/2") ptrOs2 = offset;
                else if (tag == "head") ptrHead = offset;
                else if (tag == "fvar") isVariable = true;
            }

            // Without a name table there is no family to report, so the font is rejected outright.
            if (ptrName == 0) return null;

            FontFileInfo info = new FontFileInfo();
            info.IsVariable = isVariable;

            // --- table name : famille + style
            ReadNames(br, ptrName, info);

            // --- OS/2 : graisse (WeightClass)
            if (ptrOs2 != 0)
            {
                // usWeightClass is at offset 4 of OS/2 and fsSelection at 62; a truncated table
                // yields 0 for both, so weight becomes 0 and italic stays false.
                info.Weight = br.UInt16At(ptrOs2 + 4);
                int fsSelection = br.UInt16At(ptrOs2 + 62);
                // bit 0 = italic
                info.IsItalic = (fsSelection & 1) != 0;
            }

            // --- head : italic (bit 1 de macStyle) - fallback pour les polices sans OS/2 italic
            if (!info.IsItalic && ptrHead != 0)
            {
                // macStyle sits at offset 44 of head; bit 1 marks italic. It is only consulted
                // when OS/2 did not already set italic.
                int macStyle = br.UInt16At(ptrHead + 44);
                info.IsItalic = (macStyle & 2) != 0;
            }

            // A font whose name records are all empty or undecodable yields no result, even if
            // weight and style were read.
            if (string.IsNullOrEmpty(info.FamilyName)) return null;
            return info;
        }

        private static void ReadNames(BigEndianReader r, long nameOff, FontFileInfo info)
        {
            // Name table header: format (2), count (2), string storage offset (2), then 12-byte
            // records; string offsets in records are relative to that storage start.
            int count = r.UInt16At(nameOff + 2);
            long strOffset = nameOff + r.UInt16At(nameOff + 4);
            string family = null;
            for (int i = 0; i < count; i++)
            {
                long rec = nameOff + 6 + (i * 12);
                int platformId = r.UInt16At(rec);
                int encodingId = r.UInt16At(rec + 2);
                int nameId = r.UInt16At(rec + 6);
                int length = r.UInt16At(rec + 8);
                int offset = r.UInt16At(rec + 10);
                if (nameId != NameFamily && nameId != NameTypographicFamily) continue;
                string s = r.StringAt(strOffset + offset, length, platformId, encodingId);
                if (string.IsNullOrEmpty(s)) continue;
                // The first non-empty typographic family always wins, even if a legacy family record
                // came first; among legacy records only the first non-empty one is kept.
                if (nameId == NameTypographicFamily) { if (string.IsNullOrEmpty(info.FamilyName)) info.FamilyName = s; }
                else if (family == null) family = s;
            }
            if (string.IsNullOrEmpty(info.FamilyName)) info.FamilyName = family ?? string.Empty;
        }

        private sealed class BigEndianReader
        {
            private readonly Stream _s;
            private readonly byte[] _buf = new byte[4];

            public BigEndianReader(Stream s) { _s = s; }

            /// <summary>
            /// Out-of-range or short reads report failure instead of throwing, so callers see 0 or
            /// an empty string for truncated files.
            /// </summary>
            private bool Fill(long pos, int n)
            {
                if (pos < 0 || pos + n > _s.Length) return false;
                _s.Seek(pos, SeekOrigin.Begin);
                int read = 0;
                while (read < n)
                {
                    int r = _s.Read(_buf, read, n - read);
                    if (r <= 0) return false;
                    read += r;
                }
                return true;
            }

            public int UInt16At(long pos)
            {
                if (!Fill(pos, 2)) return 0;
                return (_buf[0] << 8) | _buf[1];
            }

            public uint UInt32At(long pos)
            {
                if (!Fill(pos, 4)) return 0;
                return ((uint)_buf[0] << 24) | ((uint)_buf[1] << 16) | ((uint)_buf[2] << 8) | _buf[3];
            }

            public string TagAt(long pos)
            {
                if (!Fill(pos, 4)) return string.Empty;
                return Encoding.ASCII.GetString(_buf, 0, 4);
            }

            public string StringAt(long pos, int length, int platformId, int encodingId)
            {
                if (length <= 0 || pos < 0 || pos + length > _s.Length) return string.Empty;
                byte[] buf = new byte[length];
                _s.Seek(pos, SeekOrigin.Begin);
                int read = 0;
                while (read < length)
                {
                    int r = _s.Read(buf, read, length - read);
                    if (r <= 0) return string.Empty;
                    read += r;
                }
                // Platform Unicode (0), Microsoft (3) ou Mac hors Roman : UTF-16BE.
                // Platform 1 (Mac) avec encoding 0 = Roman : ASCII.
                Encoding enc;
                // Mac records with a non-Roman encoding are decoded as UTF-16BE here too; only Mac
                // Roman (encoding 0) and any other platform fall back to ASCII.
                if (platformId == 3 || platformId == 0 || (platformId == 1 && encodingId != 0))
                    enc = Encoding.BigEndianUnicode;
                else
                    enc = Encoding.ASCII;
                // Embedded NULs are stripped so padded names compare and serialize cleanly.
                return enc.GetString(buf).Replace("\0", string.Empty).Trim();
            }
        }
    }
}
