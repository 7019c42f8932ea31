/*
 * Turns a XAML fragment whose root is a TextBlock into an Avalonia TextBlock, building it by hand
 * from an XmlDocument. BuildInlineTextBlock parses the text and hands the root to AppendInlines,
 * which walks the child nodes. Text nodes become Runs after whitespace collapsing, and elements go
 * through BuildInline, which makes Runs, LineBreaks, image containers or Spans; Spans recurse back
 * into AppendInlines. One WhitespaceState is shared across the whole walk, so spacing collapses
 * across element boundaries in document order. Recognized attributes are applied through small
 * tolerant parsers, and a final pass trims a trailing space.
 */
using System;
using System.Text;
using System.Xml;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Media;

namespace SyleTia.Classes.Helper;

/// <summary>
/// Aide sur le XAML utilisé dans la rédaction des presentations.
/// </summary>
public static class XamlHelper
{
    /// <summary>
    /// Construit un <see cref="TextBlock"/> Avalonia à partir d'un fragment XAML.
    /// La propriété <see cref="XmlDocument.PreserveWhitespace"/> est activée.
    /// </summary>
    public static TextBlock BuildInlineTextBlock(string xaml)
    {
        // Blank input gives null. Like malformed XML and a non-TextBlock root below, this means
        // the caller gets null rather than an exception.
        if (string.IsNullOrWhiteSpace(xaml))
        {
            return null;
        }

        XmlDocument doc;
        XmlElement root;

        try
        {
            // PreserveWhitespace keeps whitespace-only nodes between tags, so the space in
            // <Bold>a</Bold> <Italic>b</Italic> survives as a node that AppendInlines can see.
            doc = new XmlDocument { PreserveWhitespace = true };
            doc.LoadXml(xaml);
        }
        catch (XmlException ex)
        {
            PlayerErrorHelper.WriteLogError("[XamlHelper] BuildInlineTextBlock : XAML mal-formé", ex);
            return null;
        }

        root = doc.DocumentElement;

        // LocalName ignores any namespace prefix and the comparison ignores case, so <TextBlock>
        // and <textblock> both pass. The root's own attributes are not applied to the created
        // TextBlock.
        if (root == null || !root.LocalName.Equals("TextBlock", StringComparison.OrdinalIgnoreCase))
        {
            return null;
        }

        TextBlock created = new TextBlock();
        WhitespaceState state = new WhitespaceState();

        // A fresh state for each call starts with no content, so leading spaces of the fragment
        // are dropped.
        AppendInlines(created.Inlines, root, state);
        TrimTrailingSpace(created.Inlines);

        return created;
    }

    #region Helpers internes

    /// <summary>
    /// Etat de normalisation des espaces. On ne normalise QUE les noeuds texte
    /// (jamais les balises) et uniquement les espaces ASCII / regle HTML :
    /// un espace en tete est ignore, une sequence d'espaces devient un seul espace.
    /// </summary>
    private sealed class WhitespaceState
    {
        /// <summary>
        /// Stays false until a non-space character, image or container is emitted; while it is
        /// false, whitespace is discarded.
        /// </summary>
        public bool ContentStarted;
        /// <summary>
        /// Set right after a space is emitted, so the next whitespace character is skipped.
        /// </summary>
        public bool LastWasSpace;

        /// <summary>
        /// Called at a line break so the new line starts as if at the beginning of the content.
        /// </summary>
        public void Reset()
        {
            ContentStarted = false;
            LastWasSpace = false;
        }

        /// <summary>
        /// Called for content that is not text, so one following space is kept.
        /// </summary>
        public void MarkContent()
        {
            ContentStarted = true;
            LastWasSpace = false;
        }
    }

    /// <summary>
    /// Text-like nodes, including CDATA and whitespace nodes, are collapsed and added as a Run only
    /// if something remains. Each element becomes one inline.
    /// </summary>
    private static void AppendInlines(InlineCollection target, XmlNode parent, WhitespaceState ws)
    {
        foreach (XmlNode child in parent.ChildNodes)
        {
            if (child is XmlText || child is XmlWhitespace
                || child is XmlSignificantWhitespace || child is XmlCDataSection)
            {
                string normalized = CollapseWhitespace(child.Value, ws);

                if (normalized.Length > 0)
                {
                    target.Add(new Run(normalized));
                }

                continue;
            }

            // Comments and processing instructions end up here and produce nothing.
            if (!(child is XmlElement el))
            {
                continue;
            }

            target.Add(BuildInline(el, ws));
        }
    }

    private static Inline BuildInline(XmlElement el, WhitespaceState ws)
    {
        switch (el.LocalName.ToLowerInvariant())
        {
            // A Run takes the element's InnerText, so markup nested inside a Run is flattened to
            // its text. Attributes are applied before the text is set.
            case "run":
                Run run = new Run();
                ApplyInlineProperties(run, el);
                run.Text = CollapseWhitespace(el.InnerText, ws);

                return run;

            case "linebreak":
                // Resetting the state makes spaces that follow the break disappear, as at the
                // start of the block.
                ws.Reset();

                return new LineBreak();

            case "inlineuicontainer":
            // Both names give the same container holding a new Image; the element's attributes and
            // children are not read.
            case "image":
                ws.MarkContent();

                return new InlineUIContainer { Child = new Image() };

            case "bold":
                return NewSpan(el, ws, weight: FontWeight.Bold);

            case "italic":
                return NewSpan(el, ws, style: FontStyle.Italic);

            case "underline":
                return NewSpan(el, ws, decorations: TextDecorations.Underline);

            // Any other element name, Span for instance, becomes a plain Span carrying the
            // element's attributes and children.
            default:
                return NewSpan(el, ws);
        }
    }

    /// <summary>
    /// Children are appended after styling and share the caller's whitespace state, so a space at
    /// the end of one Span suppresses a leading space in the next sibling.
    /// </summary>
    private static Span NewSpan(XmlElement el, WhitespaceState ws,
                                FontWeight? weight = null, FontStyle? style = null,
                                TextDecorationCollection decorations = null)
    {
        Span span = new Span();

        if (weight.HasValue)
        {
            span.FontWeight = weight.Value;
        }

        if (style.HasValue)
        {
            span.FontStyle = style.Value;
        }

        if (decorations != null)
        {
            span.TextDecorations = decorations;
        }

        // Les attributs de !!l'élément lui-même!! (ex. <bold FontSize="20">) priment sur les
        // defauts de l'element.
        ApplyInlineProperties(span, el);
        AppendInlines(span.Inlines, el, ws);

        return span;
    }

    /// <summary>
    /// Applique les attributs reconnus d'un élément XAML au composant Avalonia.
    /// </summary>
    private static void ApplyInlineProperties(Inline inline, XmlElement el)
    {
        // Attribute names are matched by local name, ignoring case. Unknown attributes and values
        // that fail to parse are ignored, which leaves the inherited value in place.
        foreach (XmlAttribute attr in el.Attributes)
        {
            switch (attr.LocalName.ToLowerInvariant())
            {
                case "fontfamily":
                    if (!string.IsNullOrWhiteSpace(attr.Value))
                    {
                        // Blank family names are skipped; any other value is passed to
                        // FontFamilyResolver.Resolve.
                        inline.FontFamily = FontFamilyResolver.Resolve(attr.Value);
                    }

                    break;

                case "fontsize":
                    if (TryParseFontSize(attr.Value, out double size))
                    {
                        inline.FontSize = size;
                    }

                    break;

                case "fontweight":
                    if (TryParseFontWeight(attr.Value, out FontWeight weight))
                    {
                        inline.FontWeight = weight;
                    }

                    break;

                case "fontstyle":
                    if (TryParseFontStyle(attr.Value, out FontStyle style))
                    {
                        inline.FontStyle = style;
                    }

                    break;

                case "foreground":
                    IBrush foreground = TryParseBrush(attr.Value);

                    if (foreground != null)
                    {
                        inline.Foreground = foreground;
                    }

                    break;

                case "background":
                    IBrush background = TryParseBrush(attr.Value);

                    if (background != null)
                    {
                        inline.Background = background;
                    }

                    break;

                case "textdecorations":
                    TextDecorationCollection decorations = TryParseDecorations(attr.Value);

                    if (decorations != null)
                    {
                        inline.TextDecorations = decorations;
                    }

                    break;
            }
        }
    }

    /// <summary>
    /// Accepts a positive number with an optional pt or px suffix, read with the invariant culture.
    /// For example, "12pt" gives 12 × 4/3 = 16, "14px" and "14" give 14, while "0", "-3" and "1,5"
    /// fail.
    /// </summary>
    private static bool TryParseFontSize(string value, out double size)
    {
        size = 0;

        if (string.IsNullOrWhiteSpace(value))
        {
            return false;
        }

        string text = value.Trim();
        double factor = 1.0;

        if (text.EndsWith("pt", StringComparison.OrdinalIgnoreCase))
        {
            // taille en points (1pt = 1.333px)
            factor = 4.0 / 3.0;
            text = text.Substring(0, text.Length - 2);
        }
        else if (text.EndsWith("px", StringComparison.OrdinalIgnoreCase))
        {
            text = text.Substring(0, text.Length - 2);
        }

        if (double.TryParse(text.Trim(), System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.InvariantCulture, out double parsed) && parsed > 0)
        {
            size = parsed * factor;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Named weights map to Normal, Bold or Light, with bolder and lighter treated as absolute
    /// values. An integer from 1 to 1000 is cast directly, so "600" gives weight 600, while "0",
    /// "1200" and "heavy" fail.
    /// </summary>
    private static bool TryParseFontWeight(string value, out FontWeight weight)
    {
        weight = FontWeight.Normal;

        if (string.IsNullOrWhiteSpace(value))
        {
            return false;
        }

        switch (value.Trim().ToLowerInvariant())
        {
            case "normal":
                weight = FontWeight.Normal;

                return true;

            case "bold":
            case "bolder":
                weight = FontWeight.Bold;

                return true;

            case "light":
            case "lighter":
                weight = FontWeight.Light;

                return true;

            default:
                if (int.TryParse(value.Trim(), System.Globalization.NumberStyles.Integer,
                        System.Globalization.CultureInfo.InvariantCulture, out int numeric)
                    && numeric >= 1 && numeric <= 1000)
                {
                    weight = (FontWeight)numeric;

                    return true;
                }

                break;
        }

        return false;
    }

    /// <summary>
    /// Only normal, italic and oblique are recognized, ignoring case and surrounding spaces.
    /// </summary>
    private static bool TryParseFontStyle(string value, out FontStyle style)
    {
        style = FontStyle.Normal;

        if (string.IsNullOrWhiteSpace(value))
        {
            return false;
        }

        switch (value.Trim().ToLowerInvariant())
        {
            case "normal":
                style = FontStyle.Normal;

                return true;

            case "italic":
                style = FontStyle.Italic;

                return true;

            case "oblique":
                style = FontStyle.Oblique;

                return true;

            default:
                return false;
        }
    }

    /// <summary>
    /// Only FormatException is caught here. A null result leaves the inline's brush unset.
    /// </summary>
    private static IBrush TryParseBrush(string value)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            return null;
        }

        try
        {
            return Brush.Parse(value.Trim());
        }
        catch (FormatException)
        {
            return null;
        }
    }

    private static TextDecorationCollection TryParseDecorations(string value)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            return null;
        }

        TextDecorationCollection collection = new TextDecorationCollection();

        // A null separator array splits on any whitespace, so "Underline Strikethrough" adds both
        // sets. Unknown tokens are ignored, and when no token is recognized the method returns
        // null so the inline keeps its decorations.
        foreach (string token in value.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
        {
            switch (token.ToLowerInvariant())
            {
                case "underline":
                    collection.AddRange(TextDecorations.Underline);
                    break;

                case "strikethrough":
                    collection.AddRange(TextDecorations.Strikethrough);
                    break;

                case "overline":
                    collection.AddRange(TextDecorations.Overline);
                    break;

                case "baseline":
                    collection.AddRange(TextDecorations.Baseline);
                    break;
            }
        }

        return collection.Count > 0 ? collection : null;
    }

    // ------------------------------------------------------------------
    // NORMALISATION DES ESPACES DES NOEUDS TEXTE (regle HTML)
    //
    // Un espace en tete de contenu est ignore, une sequence d'espaces devient un seul espace,
    // on se base Que sur les espaces classiques
    // ------------------------------------------------------------------

    /// <summary>
    /// Normalise les espaces d'un noeud texte.
    /// <para>
    /// Seuls les noeuds <see cref="XmlText"/> passent par ici : les balises
    /// (<c>Bold</c>, <c>Italic</c>, <c>Run</c>, ...) restent intactes.
    /// </para>
    /// </summary>
    private static string CollapseWhitespace(string raw, WhitespaceState ws)
    {
        // Whitespace is dropped before content has started and right after an emitted space;
        // otherwise it is emitted as a single ' '. For example, with a fresh state "  a \t b\n"
        // gives "a b ", and the trailing space leaves LastWasSpace set for the next node.
        if (string.IsNullOrEmpty(raw))
        {
            return string.Empty;
        }

        StringBuilder builder = new StringBuilder(raw.Length);

        foreach (char c in raw)
        {
            // char.IsWhiteSpace also covers tabs, newlines and non-breaking spaces, and all of
            // them collapse into a plain space.
            if (char.IsWhiteSpace(c))
            {
                if (!ws.LastWasSpace && ws.ContentStarted)
                {
                    builder.Append(' ');
                    ws.LastWasSpace = true;
                }

                continue;
            }

            builder.Append(c);
            ws.LastWasSpace = false;
            ws.ContentStarted = true;
        }

        return builder.ToString();
    }

    /// <summary>
    /// Supprime l'eventuel espace laisse en fin de bloc. Sans ce nettoyage, la largeur
    /// naturelle du <see cref="TextBlock"/> est ecrasee et le texte se
    /// reaplique a la ligne.
    /// </summary>
    private static void TrimTrailingSpace(InlineCollection inlines)
    {
        // Only the top-level last inline is examined, and only when it is a Run. For example, a
        // last Run "end " becomes "end", and a Run of just " " is removed.
        if (inlines.Count == 0)
        {
            return;
        }

        if (inlines[inlines.Count - 1] is Run last && last.Text is { Length: > 0 })
        {
            if (!last.Text.EndsWith(' '))
            {
                return;
            }

            string trimmed = last.Text.TrimEnd();

            if (trimmed.Length == 0)
            {
                inlines.RemoveAt(inlines.Count - 1);
            }
            else
            {
                last.Text = trimmed;
            }
        }
    }

    #endregion
}
