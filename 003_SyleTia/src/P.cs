/*
 * Renders a fixed list of weather icons from each available style folder into 128-pixel PNGs with
 * Svg.Skia, and prints one semicolon-separated row per icon to the console. Each SVG is loaded
 * once with its parse time measured. It is then drawn for 16 time steps if it has animations, or
 * once if not, with frame times and the largest dirty-target count recorded.
 */
using System.Diagnostics;
using System.Globalization;
using SkiaSharp;
using Svg.Skia;

internal class P
{
    private static readonly string Root = AppContext.BaseDirectory;
    /// <summary>
    /// Climbs four levels above the binary's directory, then appends the given parts and normalises
    /// the result.
    /// </summary>
    static string Dir(params string[] p) => Path.GetFullPath(Path.Combine(new[] { Root, "..", "..", "..", ".." }.Concat(p).ToArray()));

    const int Size = 128, Frames = 16;

    static void Main()
    {
        string src = Dir("meteocons"), dst = Dir("meteocons", "_rendu");
        Directory.CreateDirectory(dst);
        string[] noms = { "clear-day", "clear-night", "partly-cloudy-day", "partly-cloudy-night", "overcast",
                          "cloudy", "rain", "drizzle", "thunderstorms-rain", "snow", "fog", "wind", "partly-cloudy-day-rain" };
        Console.WriteLine("style;icone;anime;msParse;msFrameMoy;msFrameMax;cibles;octetsSvg");
        foreach (var style in new[] { "fill_svg", "line_svg", "monochrome_svg-static", "fill_svg-static" })
        {
            string sd = Path.Combine(src, style);
            if (!Directory.Exists(sd)) continue;
            string od = Path.Combine(dst, style);
            Directory.CreateDirectory(od);
            foreach (var nom in noms)
            {
                string f = Path.Combine(sd, nom + ".svg");
                if (!File.Exists(f)) continue;
                string contenu = File.ReadAllText(f);
                bool mono = style.StartsWith("monochrome");
                // Line-style icons get one hex colour replaced in the raw text before parsing, so
                // the change lands in the loaded picture.
                if (style.StartsWith("line")) contenu = contenu.Replace("#e2e8f0", "#C9613F");
                byte[] octets = System.Text.Encoding.UTF8.GetBytes(contenu);
                var sw = Stopwatch.StartNew();
                using var svg = new SKSvg();
                using var ms = new MemoryStream(octets);
                var pic0 = svg.Load(ms);
                sw.Stop();
                // A failed load still prints a shorter row, with the marker in the third field,
                // and the icon is skipped.
                if (pic0 == null) { Console.WriteLine($"{style};{nom};KO-LOAD"); continue; }
                double tms = sw.Elapsed.TotalMilliseconds;
                bool anime = svg.HasAnimations;
                int frames = anime ? Frames : 1;
                double tot = 0, max = 0;
                int cibles = 0;
                for (int i = 0; i < frames; i++)
                {
                    // Animated frames are spaced 1.34/16 s apart. For example, i = 8 gives 0.67 s,
                    // and the last frame (i = 15) falls at about 1.256 s.
                    var t = TimeSpan.FromSeconds(anime ? i * 1.34 / Frames : 0);
                    var sw2 = Stopwatch.StartNew();
                    if (anime)
                    {
                        svg.SetAnimationTime(t);
                        if (svg.HasPendingAnimationFrame) svg.FlushPendingAnimationFrame();
                    }
                    var pic = svg.Picture;
                    using var bmp = new SKBitmap(Size, Size, SKColorType.Rgba8888, SKAlphaType.Premul);
                    using (var can = new SKCanvas(bmp))
                    {
                        can.Clear(SKColors.Transparent);
                        var r = pic.CullRect;
                        // The smaller ratio keeps the whole picture inside the square. A 512×256
                        // cull rect gives min(0.25, 0.5) = 0.25.
                        float sc = Math.Min(Size / r.Width, Size / r.Height);
                        can.Scale(sc);
                        if (mono)
                        {
                            // SrcIn keeps each pixel's alpha but replaces its colour, so the drawn
                            // layer becomes a single-colour silhouette.
                            using var paint = new SKPaint { ColorFilter = SKColorFilter.CreateBlendMode(new SKColor(0xC9, 0x61, 0x3F), SKBlendMode.SrcIn) };
                            can.SaveLayer(paint);
                            can.DrawPicture(pic);
                            can.Restore();
                        }
                        else can.DrawPicture(pic);
                    }
                    // The frame time covers animation update, bitmap allocation and drawing, but
                    // not PNG encoding or writing.
                    sw2.Stop();
                    tot += sw2.Elapsed.TotalMilliseconds;
                    max = Math.Max(max, sw2.Elapsed.TotalMilliseconds);
                    cibles = Math.Max(cibles, svg.LastAnimationDirtyTargetCount);
                    using var img = SKImage.FromBitmap(bmp);
                    using var data = img.Encode(SKEncodedImageFormat.Png, 100);
                    using var fs = File.OpenWrite(Path.Combine(od, anime ? $"{nom}_{i:00}.png" : nom + ".png"));
                    data.SaveTo(fs);
                }
                // Invariant culture keeps decimals as '.' so they never collide with the
                // separators.
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0};{1};{2};{3:F1};{4:F2};{5:F2};{6};{7}",
                    style, nom, anime ? "oui" : "non", tms, tot / frames, max, cibles, octets.Length));
            }
        }
        Console.WriteLine("FIN -> " + dst);
    }
}
