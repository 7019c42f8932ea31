using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Threading;
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using SyleTia.Classes.Diagnostics;
using SyleTia.Classes.Helper;

/* Rasterisation du marquee par tuiles.
 * ------------------------------------
 * La rangée de texte est découpée en tuiles de ≤ 2048 device-px rendues dans des
 * RenderTargetBitmap. Si le raster complet dépasse le budget mémoire, le mode
 * fenêtré ne garde vivantes que les tuiles proches de la zone visible : un
 * DispatcherTimer (~250 ms) matérialise les tuiles qui entrent et libère celles
 * qui sortent.
 */
namespace SyleTia.Classes.Behavior
{
    /// <summary>
    /// Fabrique de l'image raster du contenu marquee.
    /// Retourne null (fallback TextBlock vivant) si l'extent transverse dépasse une tuile,
    /// si le nombre de tuiles dépasse le cap, ou en cas d'exception.
    /// </summary>
    public static class MarqueeTileFactory
    {
        /// <summary>Taille maximale (device-px) d'une tuile.</summary>
        private const int MaxTileDevicePixels = 2048;

        /// <summary>Budget mémoire du raster complet (8 MiB) : au-delà on bascule WINDOWED.</summary>
        private const long FullRasterMaxBytes = 8L * 1024 * 1024;

        /// <summary>Cap du nombre de tuiles : au-delà, fallback TextBlock.</summary>
        private const int MaxTileCount = 4096;

        /// <summary>Largeur maximale de l'échantillon utilisé par la mesure d'encre.</summary>
        private const double InkSampleWidthDip = 2500.0;

        /// <summary>Largeur dip max d'UNE tuile physique : 2048 / scale.</summary>
        private static double TileDipFor(double scale)
        {
            // With the fixed scale of 1.0 this gives 2048 dip per tile; a scale of 2.0 would give
            // 1024 dip, so one tile never exceeds 2048 device pixels.
            return MaxTileDevicePixels / scale;
        }

        /// <summary>
        /// Convertit le TextBlock source en objet visuel rastérisé par tuiles.
        /// Retourne null ⇒ fallback TextBlock vivant.
        /// </summary>
        public static RasterizedMarqueeContent TryRasterize(TextBlock source, bool horizontal, double renderScaling, double bandCrossDip = 0, VerticalAlignment crossAlign = VerticalAlignment.Center, bool hasInlineImages = false)
        {
            try
            {
                // The raster scale stays fixed at 1.0, so renderScaling is only logged and never
                // changes bitmap sizes.
                const double scale = 1.0; // Échelle raster fixe.
                // Measuring with infinite space gives the unwrapped natural size of the whole row,
                // which sets both the scroll length and the line height.
                source.Measure(Avalonia.Size.Infinity);
                var contentSize = source.DesiredSize;
                double extent = Math.Ceiling(contentSize.Width);
                double cross = Math.Ceiling(contentSize.Height);
                // Empty or zero-size text has nothing to rasterize, so the caller keeps the live
                // TextBlock.
                if (extent <= 0 || cross <= 0) return null;

                double tileDip = TileDipFor(scale);
                double scrollExtent = horizontal ? extent : cross;
                // For a horizontal row the band height wins over the text height when given, so
                // the tiles cover the full band. For a vertical row the cross axis is the text
                // width.
                double crossExtent = horizontal
                    ? (bandCrossDip > 0 ? bandCrossDip : cross)
                    : extent;

                // Tiles are split only along the scroll axis, so the cross axis has to fit inside
                // a single tile.
                if (crossExtent > tileDip)
                {
                    PlayerErrorHelper.WriteLogInfo($"[MARQUEE-RASTER] extent transverse {crossExtent:F0}dip > tuile max {tileDip:F0}dip → fallback TextBlock vivant");
                    return null;
                }

                // Example: a 5000 dip row with 2048 dip tiles needs ceil(5000 / 2048) = 3 tiles.
                // At least one tile is always counted.
                int tileCount = Math.Max(1, (int)Math.Ceiling(scrollExtent / tileDip));
                if (tileCount > MaxTileCount)
                {
                    PlayerErrorHelper.WriteLogInfo($"[MARQUEE-RASTER] {tileCount} tuiles (extent {scrollExtent:F0}dip) > cap {MaxTileCount} → fallback TextBlock vivant");
                    return null;
                }

                double verticalInkShift = 0d;
                // The ink shift is computed only for horizontal rows inside a known band. It must
                // run before the raster object is built, because the probe temporarily parents the
                // source and the constructor then adds it to its own host.
                if (horizontal && bandCrossDip > 0d)
                {
                    verticalInkShift = ComputeVerticalInkShift(source, scale, contentSize.Height, scrollExtent, bandCrossDip, crossAlign, hasInlineImages);
                }

                double fullRasterHeight = crossExtent;
                // Size at 4 bytes per BGRA pixel. Example: 30000 × 80 dip gives 9,600,000 bytes,
                // which is above 8,388,608, so windowed mode is used.
                long fullRasterBytes = (long)(scrollExtent * scale) * (long)(fullRasterHeight * scale) * 4L;
                bool windowed = fullRasterBytes > FullRasterMaxBytes;
                var raster = new RasterizedMarqueeContent(source, horizontal, scale, scrollExtent, fullRasterHeight, verticalInkShift, windowed);
                // Measuring the container now gives it a desired size before it is placed in the
                // scroller.
                raster.Visual.Measure(Avalonia.Size.Infinity);
                ScrollerDiag.Log($"[MARQUEE-RASTER] OK {scrollExtent:F0}×{crossExtent:F0}dip @x{scale:F2} (renderScaling={renderScaling:F2}, design-size) vShift={verticalInkShift:F1} mode={(windowed ? "WINDOWED" : "full")} tuiles={tileCount}");
                return raster;
            }
            catch (Exception ex)
            {
                // Jamais d'exception hors de la méthode ⇒ fallback TextBlock vivant.
                PlayerErrorHelper.SendError("[MARQUEE-RASTER] rasterisation failed → fallback TextBlock vivant", ex);
                return null;
            }
        }

        /// <summary>
        /// Décalage vertical (dip) pour placer l'encre de la rangée dans la bande.
        /// Rangée avec image inline ⇒ centrage géométrique sur la hauteur de ligne ;
        /// rangée texte seule ⇒ centrage sur l'encre réelle mesurée.
        /// </summary>
        private static double ComputeVerticalInkShift(TextBlock source, double scale, double lineH, double scrollExtent, double bandCrossDip, VerticalAlignment crossAlign, bool hasInlineImages = false)
        {
            try
            {
                if (hasInlineImages)
                {
                    // Rows with inline images are placed by line geometry, because ink scanning
                    // would pick up the image pixels rather than the glyphs.
                    double geomTop = crossAlign switch
                    {
                        VerticalAlignment.Top => 0d,
                        VerticalAlignment.Bottom => bandCrossDip - lineH,
                        _ => (bandCrossDip - lineH) / 2d
                    };
                    // Clamped to [0, band - lineH]. A line taller than the band is pinned to the
                    // top instead of going negative.
                    geomTop = Math.Max(0d, Math.Min(geomTop, Math.Max(0d, bandCrossDip - lineH)));
                    ScrollerDiag.Log($"[MARQUEE-RASTER] vshift (image inline) lineH={lineH:F1} band={bandCrossDip:F1} align={crossAlign} → vShift={geomTop:F1}");
                    return geomTop;
                }
                // Without ink, null falls back to top 0 and the full line height, which amounts to
                // metric centring.
                var ink = MeasureRealInk(source, scale, lineH, scrollExtent);
                double inkTopRel = ink?.Top ?? 0d;
                double inkH = ink?.Height ?? lineH;
                double top = crossAlign switch
                {
                    VerticalAlignment.Top => 0d,
                    VerticalAlignment.Bottom => bandCrossDip - inkH,
                    _ => (bandCrossDip - inkH) / 2d
                };
                // Clamped the same way so that the ink stays inside the band. Ink taller than the
                // band starts at 0.
                top = Math.Max(0d, Math.Min(top, Math.Max(0d, bandCrossDip - inkH)));
                // Moves the line so that its ink, not its layout box, lands at top. Example: band
                // 40, ink height 20 starting 6 dip into the line, centred: top = 10, shift = 4.
                double shift = top - inkTopRel;
                ScrollerDiag.Log($"[MARQUEE-RASTER] ink inkTopRel={inkTopRel:F1} inkH={inkH:F1} band={bandCrossDip:F1} align={crossAlign} → top={top:F1} vShift={shift:F1}");
                return shift;
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("[MARQUEE-RASTER] ComputeVerticalInkShift ERROR → centrage métrique", ex);
                // Falls back to metric placement of the whole line, with the same clamping, if
                // measuring throws.
                double fallbackTop = crossAlign switch
                {
                    VerticalAlignment.Top => 0d,
                    VerticalAlignment.Bottom => Math.Max(0d, bandCrossDip - lineH),
                    _ => Math.Max(0d, bandCrossDip - lineH) / 2d
                };
                return fallbackTop;
            }
        }

        /// <summary>
        /// Mesure l'encre réelle d'une rangée en la rendant, décalée d'une lineH,
        /// dans un bitmap de hauteur 3·lineH (1 lineH de marge haute et basse).
        /// Retourne (haut, hauteur) relatifs à la ligne, ou null si aucune encre.
        /// </summary>
        private static (double Top, double Height)? MeasureRealInk(TextBlock source, double scale, double lineH, double scrollExtent)
        {
            // Only the first 2500 dip are sampled, which keeps the probe bitmap bounded for very
            // long rows.
            double widthTile = Math.Min(scrollExtent, InkSampleWidthDip);
            // Adds one line height of margin above and one below, so ink that overshoots the
            // layout box, such as tall accents or descenders, is still caught.
            double tallH = lineH + 2d * lineH;
            int bmpW = Math.Max(1, (int)Math.Ceiling(widthTile * scale));
            int bmpH = Math.Max(1, (int)Math.Ceiling(tallH * scale));
            var probe = new Canvas { ClipToBounds = true, Background = null, UseLayoutRounding = false };
            Canvas.SetLeft(source, 0d);
            // The line starts one lineH down, which is why lineH is subtracted again when the
            // result is converted.
            Canvas.SetTop(source, lineH);
            probe.Children.Add(source);
            probe.Width = widthTile;
            probe.Height = tallH;
            probe.Measure(new Size(widthTile, tallH));
            probe.Arrange(new Rect(0, 0, widthTile, tallH));

            RenderTargetBitmap? rtb = null;
            try
            {
                rtb = new RenderTargetBitmap(new PixelSize(bmpW, bmpH), new Vector(96.0 * scale, 96.0 * scale));
                rtb.Render(probe);
                var (firstInk, lastInk) = ScanInkRows(rtb, bmpW, bmpH);
                if (firstInk < 0) return null;
                // Converts pixel rows to line-relative dip. A negative top means the ink rises
                // above the layout box.
                double top = firstInk / scale - lineH;
                // lastInk is inclusive, hence the +1. Example: rows 30 to 49 with lineH 20 give
                // top 10 and bottom 30.
                double bottom = (lastInk + 1) / scale - lineH;
                return (top, Math.Max(0d, bottom - top));
            }
            finally
            {
                // A control can have only one parent, so the source must leave the probe before
                // the raster host adopts it.
                probe.Children.Remove(source);
                rtb?.Dispose();
            }
        }

        /// <summary>Recherche la première et la dernière ligne de pixels dont
        /// l'alpha dépasse le seuil dans le buffer du bitmap.</summary>
        private static (int First, int Last) ScanInkRows(RenderTargetBitmap rtb, int w, int h)
        {
            int stride = w * 4;
            int len = stride * h;
            // The rented array can be longer than len. Only the first len bytes are written and
            // read.
            byte[] pixels = ArrayPool<byte>.Shared.Rent(len);
            try
            {
                // CopyPixels writes through a raw pointer, so the array is pinned only for the
                // copy and released right after.
                var handle = GCHandle.Alloc(pixels, GCHandleType.Pinned);
                try
                {
                    rtb.CopyPixels(new PixelRect(0, 0, w, h), handle.AddrOfPinnedObject(), len, stride);
                }
                finally
                {
                    handle.Free();
                }
                int firstInk = -1, lastInk = -1;
                for (int y = 0; y < h; y++)
                {
                    // Offset 3 selects the alpha byte of each BGRA pixel. Scanning alpha works
                    // whatever the text colour is.
                    int row = y * stride + 3; // A octet du BGRA
                    for (int x = 0; x < w; x++)
                    {
                        // Alpha up to 16 counts as empty, so faint antialiasing fringes do not
                        // widen the ink box. One inked pixel is enough to mark the row.
                        if (pixels[row + x * 4] > 16)
                        {
                            if (firstInk < 0) firstInk = y;
                            lastInk = y;
                            break;
                        }
                    }
                }
                return (firstInk, lastInk);
            }
            finally
            {
                ArrayPool<byte>.Shared.Return(pixels);
            }
        }

        /// <summary>Période de mise à jour de la fenêtre de tuiles.</summary>
        private static readonly TimeSpan WindowUpdateInterval = TimeSpan.FromMilliseconds(250);

        #region RasterizedMarqueeContent (rasterisation par tuiles, mode GPU)

        /// <summary>
        /// Contenu marquee rendu en tuiles raster non chevauchantes. Le conteneur Canvas
        /// fait scrollExtent × crossExtent ; chaque tuile porte le contenu décalé de
        /// -index*tileDip.
        /// </summary>
        public sealed class RasterizedMarqueeContent : IDisposable
        {
            private readonly Canvas _container;
            private readonly Canvas _renderHost;
            private readonly TextBlock _source;
            private readonly bool _horizontal;
            private readonly double _scale;
            private readonly double _tileDip;
            private readonly double _scrollExtent;
            private readonly double _crossExtent;
            private readonly double _verticalInkShift;
            private readonly int _tileCount;
            private readonly bool _windowed;

            // Mode fenêtré : seules les tuiles proches de la zone visible sont
            // matérialisées dans le Canvas ; le timer les met à jour.
            private DispatcherTimer? _windowTimer;
            /// <summary>
            /// Keyed by tile index. Each entry owns its bitmap until it is evicted or disposed.
            /// </summary>
            private readonly Dictionary<int, TileEntry> _tiles = new();

            /// <summary>Élément visuel à placer dans le conteneur de défilement.</summary>
            public Control Visual => _container;

            private struct TileEntry
            {
                public Image Image;
                public RenderTargetBitmap Bitmap;
            }

            internal RasterizedMarqueeContent(TextBlock source, bool horizontal, double scale, double scrollExtent, double crossExtent, double verticalInkShift, bool windowed)
            {
                _source = source;
                _horizontal = horizontal;
                _scale = scale;
                _windowed = windowed;
                _verticalInkShift = verticalInkShift;
                _tileDip = TileDipFor(scale);
                _scrollExtent = scrollExtent;
                _crossExtent = crossExtent;
                // Same formula as in TryRasterize, so the tile count logged there matches the
                // tiles built here.
                _tileCount = Math.Max(1, (int)Math.Ceiling(_scrollExtent / _tileDip));
                double containerW = horizontal ? scrollExtent : crossExtent;
                double containerH = horizontal ? crossExtent : scrollExtent;

                _container = new Canvas
                {
                    Width = containerW,
                    Height = containerH,
                    Background = null,
                    UseLayoutRounding = false
                };

                // Host de rendu des tuiles, jamais attaché à l'arbre visuel de l'UI.
                _renderHost = new Canvas
                {
                    ClipToBounds = true,
                    Background = null,
                    UseLayoutRounding = false
                };
                // The source lives in the host for the lifetime of this object. Every tile render
                // repositions it.
                _renderHost.Children.Add(_source);

                if (_windowed)
                {
                    // Le timer de fenêtrage démarre à l'attachement du conteneur
                    // et s'arrête au détachement.
                    _container.AttachedToVisualTree += Container_AttachedToVisualTree;
                    _container.DetachedFromVisualTree += Container_DetachedFromVisualTree;
                    // Only tile 0 exists until the first timer tick computes the real window.
                    EnsureTiles(0, 0);
                }
                else
                {
                    EnsureTiles(0, _tileCount - 1);
                }
            }

            private void Container_AttachedToVisualTree(object? sender, VisualTreeAttachmentEventArgs e)
            {
                // An attach after Dispose must not restart a timer that has already been torn
                // down.
                if (_disposed)
                {
                    return;
                }
                if (_windowTimer == null)
                {
                    _windowTimer = new DispatcherTimer(DispatcherPriority.Normal) { Interval = WindowUpdateInterval };
                    _windowTimer.Tick += WindowTimer_Tick;
                }
                _windowTimer.Start();
            }

            private void Container_DetachedFromVisualTree(object? sender, VisualTreeAttachmentEventArgs e)
            {
                _windowTimer?.Stop();
            }

            private void WindowTimer_Tick(object? sender, EventArgs e)
            {
                if (_disposed) return;
                try
                {
                    // Le défilement est porté par un TranslateTransform sur le conteneur.
                    if (_container.RenderTransform is not TranslateTransform tr) return;
                    double translateX = _horizontal ? tr.X : tr.Y;
                    double viewport = 0d;
                    if (_container.Parent is Control parent) viewport = _horizontal ? parent.Bounds.Width : parent.Bounds.Height;
                    // A parent that has not been laid out yet reports 0, so a 1920 dip viewport is
                    // assumed.
                    if (viewport <= 0) viewport = 1920d;
                    // px de contenu visibles : [-translateX, -translateX + viewport],
                    // avec une marge pour éviter les coutures vides en bordure.
                    double winLo = -translateX - _tileDip * 0.5;
                    double winHi = -translateX + viewport + _tileDip;
                    int first = Math.Max(0, (int)Math.Floor(winLo / _tileDip));
                    int last = Math.Min(_tileCount - 1, (int)Math.Floor(Math.Max(0d, winHi) / _tileDip));
                    // If the content has not yet entered the viewport, winHi is negative, and tile
                    // 0 is kept ready.
                    if (winHi < 0d) { first = 0; last = 0; }
                    EnsureTiles(first, last);
                    // Eviction keeps one extra tile on each side, so a tile at the window edge is
                    // not rendered and freed again on alternating ticks.
                    EvictOutside(first - 1, last + 1);
                }
                catch (Exception ex)
                {
                    PlayerErrorHelper.SendError("[MARQUEE-RASTER] window update ERROR", ex);
                }
            }

            /// <summary>Rend les tuiles absentes dans [first,last].</summary>
            private void EnsureTiles(int first, int last)
            {
                for (int k = first; k <= last; k++)
                {
                    // Indices that already have a tile are skipped, so calling this every tick
                    // costs nothing for tiles already rendered.
                    if (!_tiles.ContainsKey(k)) RenderTile(k);
                }
            }

            private void RenderTile(int index)
            {
                double tileStart = index * _tileDip;
                // The last tile holds the remainder. Example: 5000 dip gives tile 2 a length of
                // 904. An index past the end renders nothing.
                double tileLength = Math.Min(_tileDip, _scrollExtent - tileStart);
                if (tileLength <= 0) return;

                double tileW = _horizontal ? tileLength : _crossExtent;
                double tileH = _horizontal ? _crossExtent : tileLength;

                // The source is shifted back by tileStart, so the slice for this tile sits at the
                // host origin. ClipToBounds on the host crops the rest.
                Canvas.SetLeft(_source, _horizontal ? -tileStart : 0d);
                Canvas.SetTop(_source, _horizontal ? _verticalInkShift : -tileStart);
                _renderHost.Width = tileW;
                _renderHost.Height = tileH;
                _renderHost.Measure(new Size(tileW, tileH));
                _renderHost.Arrange(new Rect(0, 0, tileW, tileH));

                // Clamped to 2048 px and at least 1, so rounding up can never exceed the tile size
                // or produce an empty bitmap.
                int bitmapW = Math.Max(1, Math.Min(MaxTileDevicePixels, (int)Math.Ceiling(tileW * _scale)));
                int bitmapH = Math.Max(1, Math.Min(MaxTileDevicePixels, (int)Math.Ceiling(tileH * _scale)));
                var rtb = new RenderTargetBitmap(new PixelSize(bitmapW, bitmapH), new Vector(96.0 * _scale, 96.0 * _scale));
                rtb.Render(_renderHost);

                var img = new Image
                {
                    Source = rtb,
                    Width = tileW,
                    Height = tileH,
                    Stretch = Stretch.Fill,
                    UseLayoutRounding = false
                };
                RenderOptions.SetBitmapInterpolationMode(img, BitmapInterpolationMode.HighQuality);
                Canvas.SetLeft(img, _horizontal ? tileStart : 0d);
                Canvas.SetTop(img, _horizontal ? 0d : tileStart);
                _container.Children.Add(img);
                // Registered only after it is added to the container, so the dictionary and the
                // children stay in step.
                _tiles[index] = new TileEntry { Image = img, Bitmap = rtb };
                if (_windowed)
                {
                    ScrollerDiag.Log($"[MARQUEE-RASTER] tile#{index}/{_tileCount} rendered ({tileW:F0}×{tileH:F0}dip) live={_tiles.Count}");
                }
            }

            /// <summary>Retire les tuiles hors [keepFirst,keepLast] et libère
            /// leurs bitmaps.</summary>
            private void EvictOutside(int keepFirst, int keepLast)
            {
                List<int>? toRemove = null;
                foreach (var kvp in _tiles)
                {
                    // Keys are collected first, because the dictionary cannot be modified while it
                    // is being enumerated.
                    if (kvp.Key < keepFirst || kvp.Key > keepLast) (toRemove ??= new List<int>()).Add(kvp.Key);
                }
                if (toRemove == null) return;
                foreach (int key in toRemove)
                {
                    var entry = _tiles[key];
                    _tiles.Remove(key);
                    _container.Children.Remove(entry.Image);
                    // The Image drops its source before the bitmap is queued for disposal.
                    entry.Image.Source = null;
                    DisposeBitmapDeferred(entry.Bitmap);
                }
                ScrollerDiag.Log($"[MARQUEE-RASTER] evicted {toRemove.Count} tile(s) live={_tiles.Count}");
            }

            /// <summary>Dispose différé du bitmap via le dispatcher UI : un rendu
            /// en cours peut encore le référencer.</summary>
            private static void DisposeBitmapDeferred(RenderTargetBitmap bmp)
            {
                if (bmp == null) return;
                // Errors from Dispose are swallowed, because this runs later on the dispatcher
                // with no caller to report to.
                Dispatcher.UIThread.Post(() => { try { bmp.Dispose(); } catch { } }, DispatcherPriority.Normal);
            }

            private bool _disposed;

            /// <summary>Arrête le timer, libère les tuiles et vide les conteneurs.</summary>
            public void Dispose()
            {
                if (_disposed)
                {
                    return;
                }
                // Set first, so that a timer tick or an attach that is already queued sees the
                // flag and returns.
                _disposed = true;
                if (_windowTimer != null)
                {
                    _windowTimer.Stop();
                    _windowTimer.Tick -= WindowTimer_Tick;
                    _windowTimer = null;
                }
                _container.AttachedToVisualTree -= Container_AttachedToVisualTree;
                _container.DetachedFromVisualTree -= Container_DetachedFromVisualTree;
                foreach (var entry in _tiles.Values)
                {
                    entry.Image.Source = null;
                    DisposeBitmapDeferred(entry.Bitmap);
                }
                _tiles.Clear();
                // Both canvases are emptied, which also detaches the source from the render host.
                TextLayoutReleaseHelper.ClearChildrenReleasingText(_container);
                TextLayoutReleaseHelper.ClearChildrenReleasingText(_renderHost);
            }
        }

        #endregion
    }
}
