using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text;
using Avalonia.Media;
using HtmlAgilityPack;
using SyleTia.Classes.Extensions;

namespace SyleTia.htmlparser;

/// <summary>
/// Convertit un fragment HTML en XAML de contenu de flux : <c>Section</c>,
/// <c>Paragraph</c> pour chaque bloc, et dans les paragraphes <c>Run</c>/texte, <c>Bold</c>,
/// <c>Italic</c>, <c>Underline</c>, <c>Span</c> (couleur, fond, taille, police, graisse, style,
/// décorations lus dans <c>style</c> et les attributs HTML), <c>LineBreak</c> et <c>Image</c>
/// (<c>Source</c> = l'URL de l'image). Les paragraphes ne s'imbriquent jamais : un bloc dans un
/// bloc ferme le paragraphe courant, et la mise en forme en cours est rouverte dans le suivant.
/// </summary>
public static class HtmlToXamlConverter
{
    private const string XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";

    private static readonly HashSet<string> SkippedElements = new(System.StringComparer.OrdinalIgnoreCase)
    {
        "script", "style", "head", "title", "meta", "link", "noscript", "template",
    };

    private static readonly HashSet<string> BlockElements = new(System.StringComparer.OrdinalIgnoreCase)
    {
        "p", "div", "h1", "h2", "h3", "h4", "h5", "h6", "blockquote", "pre", "center", "section",
        "article", "header", "footer", "address", "li", "dd", "dt", "form", "fieldset", "figure",
        "figcaption", "nav", "main", "aside", "ul", "ol", "dl", "caption",
    };

    /// <summary>Tailles en px des valeurs 1 à 7 de <c>&lt;font size&gt;</c>.</summary>
    private static readonly double[] LegacyFontSizes = { 10, 13, 16, 18, 24, 32, 48 };

    /// <summary>
    /// Convertit <paramref name="html"/>. La racine est une <c>Section</c> et chaque ligne de tableau
    /// devient un paragraphe (cellules séparées par des espaces) ; l'unique appelant passe
    /// <paramref name="asFlowDocument"/> à false, la forme FlowDocument n'est pas produite.
    /// </summary>
    public static string ConvertHtmlToXaml(string html, bool asFlowDocument)
    {
        var document = new HtmlDocument();
        document.LoadHtml(html ?? string.Empty);

        var writer = new XamlWriter();
        writer.Raw("<Section xmlns=\"" + XamlNamespace + "\">");
        foreach (HtmlNode child in document.DocumentNode.ChildNodes)
            writer.Walk(child);
        writer.EndParagraph();
        writer.Raw("</Section>");
        return writer.ToString();
    }

    private sealed class XamlWriter
    {
        private readonly StringBuilder _out = new();
        private readonly List<(string Open, string Close)> _formatting = new();
        private readonly Stack<ListContext> _lists = new();
        private bool _paragraphOpen;
        private string _pendingPrefix;

        public override string ToString() => _out.ToString();

        public void Raw(string xaml) => _out.Append(xaml);

        public void Walk(HtmlNode node)
        {
            switch (node.NodeType)
            {
                case HtmlNodeType.Text:
                    Text(WebUtility.HtmlDecode(((HtmlTextNode)node).Text));
                    return;
                case HtmlNodeType.Element:
                    Element(node);
                    return;
                case HtmlNodeType.Document:
                    WalkChildren(node);
                    return;
                default:
                    return; // comments
            }
        }

        private void WalkChildren(HtmlNode node)
        {
            foreach (HtmlNode child in node.ChildNodes)
                Walk(child);
        }

        private void Element(HtmlNode node)
        {
            string name = node.Name.ToLowerInvariant();
            if (SkippedElements.Contains(name))
                return;

            switch (name)
            {
                case "br":
                    Inline("<LineBreak/>");
                    return;
                case "img":
                    Image(node);
                    return;
                case "hr":
                    EndParagraph();
                    return;
                case "table":
                    TableAsParagraphs(node);
                    return;
            }

            if (BlockElements.Contains(name))
            {
                Block(node, name);
                return;
            }

            string attributes = SpanAttributes(node);
            (string open, string close) = name switch
            {
                "b" or "strong" => ("<Bold" + attributes + ">", "</Bold>"),
                "i" or "em" or "cite" or "dfn" or "var" => ("<Italic" + attributes + ">", "</Italic>"),
                "u" or "ins" => ("<Underline" + attributes + ">", "</Underline>"),
                "s" or "strike" or "del" => ("<Span TextDecorations=\"Strikethrough\"" + attributes + ">", "</Span>"),
                _ => attributes.Length > 0 ? ("<Span" + attributes + ">", "</Span>") : (null, null),
            };

            if (open == null)
            {
                WalkChildren(node);
                return;
            }
            Push(open, close);
            WalkChildren(node);
            Pop();
        }

        private void Block(HtmlNode node, string name)
        {
            EndParagraph();

            if (name == "ul" || name == "ol")
                _lists.Push(new ListContext(name == "ol"));
            if (name == "li" && _lists.Count > 0)
                _pendingPrefix = _lists.Peek().NextPrefix();

            string attributes = SpanAttributes(node);
            bool heading = name.Length == 2 && name[0] == 'h' && char.IsDigit(name[1]);
            bool pushed = false;
            if (heading)
            {
                Push("<Bold" + attributes + ">", "</Bold>");
                pushed = true;
            }
            else if (attributes.Length > 0)
            {
                Push("<Span" + attributes + ">", "</Span>");
                pushed = true;
            }

            WalkChildren(node);

            if (pushed) Pop();
            EndParagraph();
            _pendingPrefix = null;
            if (name == "ul" || name == "ol")
                _lists.Pop();
        }

        private void TableAsParagraphs(HtmlNode table)
        {
            EndParagraph();
            foreach (HtmlNode row in table.Descendants("tr"))
            {
                bool first = true;
                foreach (HtmlNode cell in row.ChildNodes)
                {
                    if (cell.Name != "td" && cell.Name != "th") continue;
                    if (!first) Text("   ");
                    first = false;
                    WalkCell(cell);
                }
                EndParagraph();
            }
        }

        private void WalkCell(HtmlNode cell)
        {
            string attributes = SpanAttributes(cell);
            bool header = cell.Name == "th";
            if (header) Push("<Bold" + attributes + ">", "</Bold>");
            else if (attributes.Length > 0) Push("<Span" + attributes + ">", "</Span>");
            WalkChildren(cell);
            if (header || attributes.Length > 0) Pop();
        }

        private void Image(HtmlNode node)
        {
            string src = node.GetAttributeValue("src", string.Empty);
            if (string.IsNullOrWhiteSpace(src))
                return;
            src = WebUtility.HtmlDecode(src);
            var tag = new StringBuilder("<Image Source=\"").Append(Escape(src)).Append('"');
            Dictionary<string, string> css = Css(node);
            double width = LengthPx(node.GetAttributeValue("width", null));
            double height = LengthPx(node.GetAttributeValue("height", null));
            if (width <= 0 && css.TryGetValue("width", out string cssWidth)) width = LengthPx(cssWidth);
            if (height <= 0 && css.TryGetValue("height", out string cssHeight)) height = LengthPx(cssHeight);
            if (width > 0) tag.Append(" Width=\"").Append(width.ToString(CultureInfo.InvariantCulture)).Append('"');
            if (height > 0) tag.Append(" Height=\"").Append(height.ToString(CultureInfo.InvariantCulture)).Append('"');
            tag.Append("/>");
            Inline(tag.ToString());
        }

        private void Text(string text)
        {
            if (string.IsNullOrEmpty(text))
                return;
            // Layout whitespace between blocks does not open an empty paragraph.
            if (!_paragraphOpen && string.IsNullOrWhiteSpace(text))
                return;
            EnsureParagraph();
            _out.Append(Escape(text));
        }

        private void Inline(string xaml)
        {
            EnsureParagraph();
            _out.Append(xaml);
        }

        private void EnsureParagraph()
        {
            if (_paragraphOpen)
                return;
            _out.Append("<Paragraph>");
            foreach ((string open, _) in _formatting)
                _out.Append(open);
            _paragraphOpen = true;
            if (_pendingPrefix != null)
            {
                _out.Append(Escape(_pendingPrefix));
                _pendingPrefix = null;
            }
        }

        public void EndParagraph()
        {
            if (!_paragraphOpen)
                return;
            for (int i = _formatting.Count - 1; i >= 0; i--)
                _out.Append(_formatting[i].Close);
            _out.Append("</Paragraph>");
            _paragraphOpen = false;
        }

        private void Push(string open, string close)
        {
            _formatting.Add((open, close));
            if (_paragraphOpen)
                _out.Append(open);
        }

        private void Pop()
        {
            (string _, string close) = _formatting[_formatting.Count - 1];
            _formatting.RemoveAt(_formatting.Count - 1);
            if (_paragraphOpen)
                _out.Append(close);
        }
    }

    private sealed class ListContext
    {
        private readonly bool _ordered;
        private int _count;

        public ListContext(bool ordered)
        {
            _ordered = ordered;
        }

        public string NextPrefix()
        {
            _count++;
            return _ordered ? _count.ToString(CultureInfo.InvariantCulture) + ". " : "• ";
        }
    }

    /// <summary>Attributs XAML de mise en forme d'un élément (CSS <c>style</c> puis attributs HTML anciens).</summary>
    private static string SpanAttributes(HtmlNode node)
    {
        Dictionary<string, string> css = Css(node);
        var attributes = new StringBuilder();

        string color = css.TryGetValue("color", out string c) ? c : node.Name == "font" ? node.GetAttributeValue("color", null) : null;
        AppendColor(attributes, "Foreground", color);

        string background = css.TryGetValue("background-color", out string bg) ? bg
            : css.TryGetValue("background", out string bg2) ? bg2
            : node.GetAttributeValue("bgcolor", null);
        AppendColor(attributes, "Background", background);

        double size = css.TryGetValue("font-size", out string fs) ? LengthPx(fs) : 0;
        if (size <= 0 && node.Name == "font" && int.TryParse(node.GetAttributeValue("size", null), NumberStyles.Integer, CultureInfo.InvariantCulture, out int legacy))
            size = LegacyFontSizes[System.Math.Clamp(legacy, 1, 7) - 1];
        if (size > 0)
            attributes.Append(" FontSize=\"").Append(size.ToString("0.##", CultureInfo.InvariantCulture)).Append('"');

        string family = css.TryGetValue("font-family", out string ff) ? ff : node.Name == "font" ? node.GetAttributeValue("face", null) : null;
        if (!string.IsNullOrWhiteSpace(family))
            attributes.Append(" FontFamily=\"").Append(Escape(family.Trim())).Append('"');

        if (css.TryGetValue("font-weight", out string weight) && !string.IsNullOrWhiteSpace(weight))
            attributes.Append(" FontWeight=\"").Append(Escape(weight.Trim())).Append('"');

        if (css.TryGetValue("font-style", out string style) && !string.IsNullOrWhiteSpace(style))
            attributes.Append(" FontStyle=\"").Append(Escape(style.Trim())).Append('"');

        if (css.TryGetValue("text-decoration", out string decoration) || css.TryGetValue("text-decoration-line", out decoration))
        {
            var parts = new List<string>();
            foreach (string token in decoration.Split(' ', System.StringSplitOptions.RemoveEmptyEntries))
            {
                switch (token.ToLowerInvariant())
                {
                    case "underline": parts.Add("Underline"); break;
                    case "line-through": parts.Add("Strikethrough"); break;
                    case "overline": parts.Add("Overline"); break;
                }
            }
            if (parts.Count > 0)
                attributes.Append(" TextDecorations=\"").Append(string.Join(" ", parts)).Append('"');
        }
        return attributes.ToString();
    }

    private static void AppendColor(StringBuilder attributes, string name, string cssColor)
    {
        if (string.IsNullOrWhiteSpace(cssColor))
            return;
        System.Drawing.Color parsed = LorsaRo.Extensions.ExtensionString.GetAsDColor(cssColor);
        if (parsed.IsEmpty)
            return;
        Color color = parsed.ToMediaColor();
        attributes.Append(' ').Append(name).Append("=\"#")
            .Append(color.A.ToString("X2")).Append(color.R.ToString("X2"))
            .Append(color.G.ToString("X2")).Append(color.B.ToString("X2")).Append('"');
    }

    /// <summary>Déclarations du <c>style</c> d'un élément (clés en minuscules).</summary>
    private static Dictionary<string, string> Css(HtmlNode node)
    {
        var result = new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);
        string style = WebUtility.HtmlDecode(node.GetAttributeValue("style", string.Empty));
        foreach (string declaration in style.Split(';'))
        {
            int colon = declaration.IndexOf(':');
            if (colon <= 0) continue;
            string key = declaration.Substring(0, colon).Trim().ToLowerInvariant();
            string value = declaration.Substring(colon + 1).Replace("!important", string.Empty).Trim();
            if (key.Length > 0 && value.Length > 0)
                result[key] = value;
        }
        return result;
    }

    /// <summary>Longueur CSS/HTML en px ("12", "12px", "9pt") ; 0 pour une valeur relative ou illisible.</summary>
    private static double LengthPx(string value)
    {
        if (string.IsNullOrWhiteSpace(value))
            return 0;
        string text = value.Trim().ToLowerInvariant();
        double factor = 1;
        if (text.EndsWith("px")) text = text.Substring(0, text.Length - 2);
        else if (text.EndsWith("pt")) { text = text.Substring(0, text.Length - 2); factor = 4.0 / 3.0; }
        else if (!char.IsDigit(text[text.Length - 1]) && text[text.Length - 1] != '.') return 0;
        return double.TryParse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double number) && number > 0
            ? number * factor
            : 0;
    }

    private static string Escape(string text)
    {
        var sb = new StringBuilder(text.Length + 8);
        foreach (char ch in text)
        {
            switch (ch)
            {
                case '&': sb.Append("&amp;"); break;
                case '<': sb.Append("&lt;"); break;
                case '>': sb.Append("&gt;"); break;
                case '"': sb.Append("&quot;"); break;
                default:
                    // Characters XML 1.0 forbids are dropped rather than breaking the document.
                    if (ch >= 0x20 || ch == '\t' || ch == '\n' || ch == '\r')
                        sb.Append(ch);
                    break;
            }
        }
        return sb.ToString();
    }
}
