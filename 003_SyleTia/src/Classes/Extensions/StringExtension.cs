using System.IO;

namespace SyleTia.Classes.Extensions;

public static class StringExtension
{
    /// <summary>
    /// Rooted paths are returned unchanged. Relative paths are resolved under RootDataFolder.
    /// </summary>
    public static string ToFullPath(this string path)
    {
        if (Path.IsPathRooted(path))
        {
            return path;
        }

        // A path starting with ServerRoot, compared without case, is not local and yields an empty
        // string, never a combined path.
        if (!path.StartsWith(AppContextParams.ServerRoot, System.StringComparison.InvariantCultureIgnoreCase))
        {
            return Path.Combine(AppContextParams.RootDataFolder, path);
        }

        return string.Empty;
    }

    /// <summary>
    /// An absolute http or https address, such as a server root or a proxy URL typed in the
    /// configuration. A host without its scheme ("proxy:8080") is not valid.
    /// </summary>
    public static bool IsUrlValid(this string url)
    {
        return System.Uri.TryCreate(url?.Trim(), System.UriKind.Absolute, out var uri)
               && (uri.Scheme == System.Uri.UriSchemeHttp || uri.Scheme == System.Uri.UriSchemeHttps);
    }

    /// <summary>
    /// An address the embedded browser accepts: backslashes become '/', and spaces, quotes and
    /// the other characters a URI cannot hold are percent-encoded.
    /// </summary>
    public static string CleanCefSharpURIFromInvalidChars(this string uri)
    {
        if (string.IsNullOrEmpty(uri))
            return uri;
        var cleaned = new System.Text.StringBuilder(uri.Length);
        foreach (char c in uri.Replace('\\', '/'))
        {
            if (char.IsLetterOrDigit(c) && c < 128 || "-._~:/?#[]@!$&'()*+,;=%".Contains(c))
                cleaned.Append(c);
            else
                foreach (byte b in System.Text.Encoding.UTF8.GetBytes(c.ToString()))
                    cleaned.Append('%').Append(b.ToString("X2"));
        }
        return cleaned.ToString();
    }

    /// <summary>
    /// The address inside a CSS background-image value: url("/a/b.jpg") gives /a/b.jpg; a value
    /// without url(...) is returned trimmed.
    /// </summary>
    public static string ExtractBackGroundURL(this string cssValue)
    {
        var match = System.Text.RegularExpressions.Regex.Match(cssValue ?? string.Empty, @"url\(\s*['""]?([^'"")]*)['""]?\s*\)", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        return (match.Success ? match.Groups[1].Value : cssValue ?? string.Empty).Trim();
    }

    /// <summary>
    /// The full-size image of a background address: the resizing parameters a designer preview
    /// adds (w, h, width, height, thumb) are dropped from its query string.
    /// </summary>
    public static string BackgroundFullsizeURL(this string url)
    {
        if (string.IsNullOrEmpty(url) || !url.Contains('?'))
            return url;
        int q = url.IndexOf('?');
        string[] sizeParams = { "w", "h", "width", "height", "thumb" };
        var kept = url.Substring(q + 1).Split('&')
            .Where(p => p.Length > 0 && !sizeParams.Contains(p.Split('=')[0], System.StringComparer.OrdinalIgnoreCase));
        string query = string.Join("&", kept);
        return query.Length == 0 ? url.Substring(0, q) : url.Substring(0, q + 1) + query;
    }
}
