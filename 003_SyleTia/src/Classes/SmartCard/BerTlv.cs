using System;
using System.Collections.Generic;

namespace SyleTia.Classes.SmartCard;

/// <summary>
/// Nœud BER-TLV : tag (1 à 4 octets, encodé sur int), valeur brute, et s'il
/// est constructé, la liste de ses enfants [B.7].
/// </summary>
public sealed class BerTlvNode
{
    public int Tag { get; }
    public byte[] Value { get; }
    public bool IsConstructed { get; }
    public IReadOnlyList<BerTlvNode> Children { get; }

    internal BerTlvNode(int tag, byte[] value, bool constructed, List<BerTlvNode>? children)
    {
        Tag = tag;
        Value = value ?? Array.Empty<byte>();
        IsConstructed = constructed;
        Children = children ?? new List<BerTlvNode>();
    }
}

/// <summary>
/// Parseur BER-TLV générique partagé [B.7].
/// </summary>
public static class BerTlv
{
    private const int MaxDepth = 16;

    /// <summary>Parse un buffer BER-TLV en liste de nœuds.</summary>
    public static List<BerTlvNode> Parse(byte[] data)
    {
        return Parse(data, 0, data != null ? data.Length : 0, 0);
    }

    private static List<BerTlvNode> Parse(byte[] data, int start, int end, int depth)
    {
        var result = new List<BerTlvNode>();
        if (data == null) return result;

        int i = start;
        while (i < end)
        {
            int tagStart = i;
            byte first = data[i];

            // Padding 0x00 / FF
            if (first == 0x00 || first == 0xFF) { i++; continue; }

            // Bit 0x20 of the first tag byte marks a constructed node, whose value is parsed again
            // as nested TLV.
            bool constructed = (first & 0x20) != 0;

            // Tag (jusqu'à 4 octets)
            i++;
            // A low five bits of 0x1F mean the tag continues, and every following byte with bit
            // 0x80 set adds one more tag byte.
            if ((first & 0x1F) == 0x1F)
            {
                while (i < end && (data[i] & 0x80) != 0) i++;
                if (i < end) i++;
            }
            if (i > end) break;

            // Tag encodé sur int
            int tag = 0;
            // The tag bytes are packed big-endian, so 5F 1F becomes 0x5F1F; more than four tag
            // bytes would shift the first byte out of the int.
            for (int t = tagStart; t < i; t++) tag = (tag << 8) | data[t];

            // A tag with no length byte after it ends parsing, and nodes already read are kept.
            if (i >= end) break;

            // Longueur
            int length;
            byte b = data[i++];
            if ((b & 0x80) == 0)
            {
                length = b;
            }
            else
            {
                int n = b & 0x7F;
                // A long form with zero length bytes, or more than four, stops the parse, as does
                // one that runs past the end; for example, 82 01 2C gives a length of 0x012C,
                // which is 300.
                if (n == 0 || n > 4 || i + n > end) break;
                length = 0;
                for (int k = 0; k < n; k++) length = (length << 8) | data[i++];
            }
            // Four length bytes can give a negative int, and like an overrun it stops the loop
            // without throwing.
            if (length < 0 || i + length > end) break;

            var value = new byte[length];
            Array.Copy(data, i, value, 0, length);
            int valueStart = i;
            i += length;

            List<BerTlvNode> children;
            // Past MaxDepth, a constructed node keeps its raw value but has no children, which
            // bounds the recursion.
            if (constructed && depth < MaxDepth)
            {
                children = Parse(data, valueStart, valueStart + length, depth + 1);
            }
            else
            {
                children = new List<BerTlvNode>();
            }

            result.Add(new BerTlvNode(tag, value, constructed, children));
        }

        return result;
    }

    /// <summary>
    /// Collecte, de façon récursive, tous les nœuds dont le tag correspond à
    /// <paramref name="tag"/> dans l'arbre [B.7].
    /// </summary>
    public static void CollectByTag(IReadOnlyList<BerTlvNode> nodes, int tag, List<BerTlvNode> sink)
    {
        foreach (var n in nodes)
        {
            // A matching node is not searched further, so a match nested inside another match is
            // not collected.
            if (n.Tag == tag)
            {
                sink.Add(n);
            }
            else if (n.IsConstructed && n.Children.Count > 0)
            {
                CollectByTag(n.Children, tag, sink);
            }
        }
    }

    /// <summary>Recherche directe d'un enfant par tag (null si absent).</summary>
    public static BerTlvNode? FindChild(BerTlvNode parent, int tag)
    {
        foreach (var c in parent.Children)
        {
            if (c.Tag == tag) return c;
        }
        return null;
    }
}
