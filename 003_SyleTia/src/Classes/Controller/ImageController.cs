using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using SkiaSharp;
using Svg.Skia;
using SyleTia.Classes.Helper;

namespace SyleTia.Classes.Controller;

/// <summary>
/// Décodage des images du player : fichiers, URL et ressources décodés à la taille d'affichage,
/// SVG rastérisés par Svg.Skia (Avalonia ne décode pas le SVG), avec le cache mémoire
/// <see cref="BitmapMemoryCache"/> quand l'appelant le demande.
/// </summary>
public static class ImageController
{
    private static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

    /// <summary>
    /// Décode <paramref name="source"/> (fichier, http(s) ou avares) à la largeur ou à la hauteur
    /// donnée (l'autre à -1 garde le ratio ; les deux à -1 gardent la taille native). Avec
    /// <paramref name="useCache"/>, la bitmap est prise ou confiée au cache (elle n'est alors pas
    /// à libérer par l'appelant). Null si la source est illisible ; l'échec est signalé par
    /// SendError sauf si <paramref name="reportFailure"/> est faux (simple trace).
    /// </summary>
    public static async Task<Bitmap> BipmapImageFactory(Uri source, string name, double width, double height, bool useCache, bool reportFailure = true)
    {
        string key = CacheKey(source, width, height);
        if (useCache && BitmapMemoryCache.TryGet(key, out Bitmap cached))
            return cached;
        try
        {
            byte[] bytes = await ReadBytesAsync(source).ConfigureAwait(false);
            Bitmap bitmap = await Task.Run(() => Decode(bytes, source.AbsolutePath, width, height)).ConfigureAwait(false);
            if (bitmap != null && useCache)
                BitmapMemoryCache.Add(key, bitmap);
            return bitmap;
        }
        catch (Exception ex)
        {
            string what = $"ImageController.BipmapImageFactory '{name}' {source}";
            if (reportFailure)
                PlayerErrorHelper.SendError(what, ex);
            else
                PlayerErrorHelper.WriteLogError(what, ex);
            return null;
        }
    }

    /// <summary>La bitmap déjà décodée pour cette source à cette taille, ou null.</summary>
    public static Bitmap TryGetCached(Uri source, double width, double height)
    {
        return BitmapMemoryCache.TryGet(CacheKey(source, width, height), out Bitmap bitmap) ? bitmap : null;
    }

    /// <summary>
    /// Vrai si le fichier existe et commence comme une image connue (PNG, JPEG, GIF, BMP, WebP)
    /// ou contient un SVG.
    /// </summary>
    public static async Task<bool> IsValidImage(string path)
    {
        if (string.IsNullOrWhiteSpace(path) || !File.Exists(path))
            return false;
        byte[] head = new byte[512];
        int read;
        await using (var stream = File.OpenRead(path))
            read = await stream.ReadAsync(head, 0, head.Length).ConfigureAwait(false);
        if (read < 4)
            return false;
        bool png = head[0] == 0x89 && head[1] == 'P' && head[2] == 'N' && head[3] == 'G';
        bool jpeg = head[0] == 0xFF && head[1] == 0xD8;
        bool gif = head[0] == 'G' && head[1] == 'I' && head[2] == 'F';
        bool bmp = head[0] == 'B' && head[1] == 'M';
        bool webp = read >= 12 && head[0] == 'R' && head[1] == 'I' && head[2] == 'F' && head[3] == 'F' && head[8] == 'W' && head[9] == 'E' && head[10] == 'B' && head[11] == 'P';
        bool svg = System.Text.Encoding.UTF8.GetString(head, 0, read).Contains("<svg", StringComparison.OrdinalIgnoreCase);
        return png || jpeg || gif || bmp || webp || svg;
    }

    /// <summary>Rastérise un SVG dans un carré width×height, ratio conservé et centré ; null si illisible.</summary>
    public static Bitmap CreateSvgBitmap(byte[] svgBytes, int width, int height)
    {
        using var svg = new SKSvg();
        using var input = new MemoryStream(svgBytes);
        if (svg.Load(input) == null)
            return null;
        return Render(svg.Picture, width, height);
    }

    /// <summary>
    /// Images successives d'un SVG animé : <paramref name="frameCount"/> instants répartis sur
    /// <paramref name="cycleMs"/>. Un SVG sans animation donne une seule image.
    /// </summary>
    public static Bitmap[] CreateSvgAnimationFrames(byte[] svgBytes, int width, int height, int frameCount, int cycleMs)
    {
        using var svg = new SKSvg();
        using var input = new MemoryStream(svgBytes);
        if (svg.Load(input) == null)
            return null;
        int count = svg.HasAnimations ? Math.Max(1, frameCount) : 1;
        var frames = new Bitmap[count];
        for (int i = 0; i < count; i++)
        {
            if (svg.HasAnimations)
            {
                svg.SetAnimationTime(TimeSpan.FromMilliseconds((double)cycleMs * i / count));
                if (svg.HasPendingAnimationFrame)
                    svg.FlushPendingAnimationFrame();
            }
            frames[i] = Render(svg.Picture, width, height);
        }
        return frames;
    }

    /// <summary>Charge une première fois Skia et Svg.Skia pour que le premier picto ne paie pas ce coût.</summary>
    public static void PrewarmSvgPipeline()
    {
        try
        {
            CreateSvgBitmap(System.Text.Encoding.UTF8.GetBytes("<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"8\" height=\"8\"><rect width=\"8\" height=\"8\" fill=\"#000\"/></svg>"), 8, 8)?.Dispose();
        }
        catch (Exception ex)
        {
            PlayerErrorHelper.WriteLogError("ImageController.PrewarmSvgPipeline", ex);
        }
    }

    private static string CacheKey(Uri source, double width, double height)
    {
        return source.AbsoluteUri + (source.IsFile ? "|" + File.GetLastWriteTimeUtc(source.LocalPath).Ticks : "") + "|" + Math.Round(width) + "x" + Math.Round(height);
    }

    private static async Task<byte[]> ReadBytesAsync(Uri source)
    {
        if (source.IsFile)
            return await File.ReadAllBytesAsync(source.LocalPath).ConfigureAwait(false);
        if (source.Scheme == "avares")
        {
            await using var asset = AssetLoader.Open(source);
            using var ms = new MemoryStream();
            await asset.CopyToAsync(ms).ConfigureAwait(false);
            return ms.ToArray();
        }
        return await Http.GetByteArrayAsync(source).ConfigureAwait(false);
    }

    private static Bitmap Decode(byte[] bytes, string path, double width, double height)
    {
        bool isSvg = path.EndsWith(".svg", StringComparison.OrdinalIgnoreCase)
                     || System.Text.Encoding.UTF8.GetString(bytes, 0, Math.Min(bytes.Length, 512)).Contains("<svg", StringComparison.OrdinalIgnoreCase);
        if (isSvg)
        {
            int w = width > 0 ? (int)width : height > 0 ? (int)height : 512;
            int h = height > 0 ? (int)height : w;
            return CreateSvgBitmap(bytes, w, h);
        }
        using var stream = new MemoryStream(bytes);
        if (width > 0)
            return Bitmap.DecodeToWidth(stream, (int)Math.Ceiling(width), BitmapInterpolationMode.HighQuality);
        if (height > 0)
            return Bitmap.DecodeToHeight(stream, (int)Math.Ceiling(height), BitmapInterpolationMode.HighQuality);
        return new Bitmap(stream);
    }

    private static Bitmap Render(SKPicture picture, int width, int height)
    {
        if (picture == null || width <= 0 || height <= 0)
            return null;
        SKRect bounds = picture.CullRect;
        using var surface = new SKBitmap(width, height, SKColorType.Rgba8888, SKAlphaType.Premul);
        using (var canvas = new SKCanvas(surface))
        {
            canvas.Clear(SKColors.Transparent);
            if (bounds.Width > 0 && bounds.Height > 0)
            {
                float scale = Math.Min(width / bounds.Width, height / bounds.Height);
                canvas.Translate((width - bounds.Width * scale) / 2f, (height - bounds.Height * scale) / 2f);
                canvas.Scale(scale);
                canvas.Translate(-bounds.Left, -bounds.Top);
                canvas.DrawPicture(picture);
            }
        }
        using SKData png = surface.Encode(SKEncodedImageFormat.Png, 100);
        using var output = new MemoryStream(png.ToArray());
        return new Bitmap(output);
    }
}
