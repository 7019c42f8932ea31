/*
 * Plays an animated image file in an Avalonia control by decoding its frames up front with
 * SkiaSharp and cycling them with a UI timer. A Source change, or re-attachment after a detach,
 * runs LoadGifAsync. That method cancels any earlier load and frees the current frames, then
 * decodes on a thread-pool task. It installs the new frames and delays only if its token was not
 * cancelled in the meantime. StartAnimation and OnFrameTick advance _currentFrame and retime the
 * DispatcherTimer to each frame's delay, scaled by SpeedRatio. Render draws the current frame.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Threading;
using SyleTia.Classes.Helper;
using SkiaSharp;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace SyleTia.Controls.UI
{
    public class AnimatedGifControl : Control
    {
        /// <summary>
        /// Parallel arrays of equal length: slot i pairs a bitmap with its delay in milliseconds.
        /// Both are null while nothing is loaded.
        /// </summary>
        private Bitmap[] _frames;
        private int[] _durations;
        /// <summary>
        /// Index into both arrays. It is reset to 0 on every load and release, and OnFrameTick
        /// keeps it within bounds.
        /// </summary>
        private int _currentFrame;
        private DispatcherTimer _frameTimer;
        /// <summary>
        /// Token of the newest load. Detach sets it to null, and OnAttachedToVisualTree takes that
        /// null as the signal to reload.
        /// </summary>
        private CancellationTokenSource _loadCts;

        // Cap on total decoded memory of all frames
        // (width*height*4 per frame). Beyond this threshold we display
        // only the first frame statically instead of animating: it avoids
        // OOM crashes on huge "BIG" GIFs while keeping a visual fallback.
        private static readonly long MaxDecodedFramesBytes = OperatingSystem.IsAndroid()
            ? 64L * 1024 * 1024
            : 256L * 1024 * 1024;

        public static readonly StyledProperty<string> SourceProperty =
            AvaloniaProperty.Register<AnimatedGifControl, string>(nameof(Source));

        public static readonly StyledProperty<bool> LoopProperty =
            AvaloniaProperty.Register<AnimatedGifControl, bool>(nameof(Loop), true);

        public static readonly StyledProperty<bool> AutoStartProperty =
            AvaloniaProperty.Register<AnimatedGifControl, bool>(nameof(AutoStart), true);

        public static readonly StyledProperty<double> SpeedRatioProperty =
            AvaloniaProperty.Register<AnimatedGifControl, double>(nameof(SpeedRatio), 1.0);

        // Optional decode target size (XAML property). When set,
        // frames are downscaled to fit within this size if the GIF
        // is larger. (0,0) = native size, no downscaling.
        public static readonly StyledProperty<PixelSize> DecodeTargetSizeProperty =
            AvaloniaProperty.Register<AnimatedGifControl, PixelSize>(nameof(DecodeTargetSize));

        public string Source
        {
            get => GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public bool Loop
        {
            get => GetValue(LoopProperty);
            set => SetValue(LoopProperty, value);
        }

        public bool AutoStart
        {
            get => GetValue(AutoStartProperty);
            set => SetValue(AutoStartProperty, value);
        }

        public double SpeedRatio
        {
            get => GetValue(SpeedRatioProperty);
            set => SetValue(SpeedRatioProperty, value);
        }

        public PixelSize DecodeTargetSize
        {
            get => GetValue(DecodeTargetSizeProperty);
            set => SetValue(DecodeTargetSizeProperty, value);
        }

        static AnimatedGifControl()
        {
            // Runs for every Source change on any instance, whether or not the control is
            // attached. LoadGifAsync catches its own decode errors.
            SourceProperty.Changed.Subscribe(args =>
            {
                if (args.Sender is AnimatedGifControl ctrl)
                    ctrl.LoadGifAsync(args.NewValue.HasValue ? args.NewValue.ToString() : null);
            });
        }

        /// <summary>
        /// The old token is cancelled and the new one is created before the first await, so a later
        /// call always supersedes this one. Old frames are cleared synchronously, so nothing is
        /// drawn while decoding.
        /// </summary>
        private async Task LoadGifAsync(string path)
        {
            // Cancels any in-progress load (Source changed rapidly).
            _loadCts?.Cancel();
            _loadCts?.Dispose();
            _loadCts = new CancellationTokenSource();
            var token = _loadCts.Token;

            StopAndDisposeFrames();

            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return;

            // Read here on the UI thread so the background decode works only on the captured
            // value.
            var target = DecodeTargetSize;
            (Bitmap[] frames, int[] durations) result;
            try
            {
                // ConfigureAwait(true) resumes on the UI thread, which the field writes, the
                // DispatcherTimer and InvalidateVisual below rely on. Cancellation and any decode
                // exception both leave the control empty.
                result = await Task.Run(() => DecodeFrames(path, target, token), token)
                                   .ConfigureAwait(true);
            }
            catch (OperationCanceledException)
            {
                return;
            }
            catch (Exception)
            {
                return;
            }

            // frames is null when decoding produced nothing or stopped on the token. DisposeFrames
            // accepts null.
            if (token.IsCancellationRequested || result.frames == null)
            {
                // Une source plus récente a remplacé celle-ci pendant le décodage :
                // on libère les frames qu'on vient de produire pour rien.
                DisposeFrames(result.frames);
                return;
            }

            _frames = result.frames;
            _durations = result.durations;
            _currentFrame = 0;

            // With AutoStart off, the first frame stays shown until StartAnimation is called.
            if (AutoStart)
                StartAnimation();

            InvalidateVisual();
        }

        /// <summary>
        /// Reads only the intrinsic dimensions of the animation WITHOUT
        /// decoding its frames (cheap: it only reads the header). Returns
        /// true on success.
        /// </summary>
        public static bool TryReadIntrinsicSize(string path, out PixelSize size)
        {
            size = default;
            try
            {
                if (string.IsNullOrEmpty(path) || !File.Exists(path))
                    return false;
                using var stream = File.OpenRead(path);
                using var codec = SKCodec.Create(stream);
                if (codec == null)
                    return false;
                var info = codec.Info;
                if (info.Width <= 0 || info.Height <= 0)
                    return false;
                size = new PixelSize(info.Width, info.Height);
                return true;
            }
            catch
            {
                return false;
            }
        }

        // --- Synchronous frame extraction (executed off the UI thread).
        // Uses SkiaSharp on every platform (disposal + per-frame decoding).
        private static (Bitmap[] frames, int[] durations) DecodeFrames(
            string path,
            PixelSize target,
            CancellationToken ct)
        {
            // Decodes each frame at full size into one reused SKBitmap, optionally scales it, then
            // converts it to an Avalonia bitmap. Returns (null, null) when there is no codec, zero
            // frames, an invalid size, a cancellation, or no frame decoded.
            using var stream = File.OpenRead(path);
            using var codec = SKCodec.Create(stream);
            if (codec == null || codec.FrameCount == 0)
                return (null, null);

            var info = codec.Info;
            if (info.Width <= 0 || info.Height <= 0)
                return (null, null);

            var count = codec.FrameCount;
            var frameInfos = codec.FrameInfo;

            // Decode size: if a smaller size has been requested, we
            // downscale to minimize RAM.
            int decW = info.Width, decH = info.Height;
            // Scaling only shrinks, never enlarges, and keeps the aspect ratio. Example: 800x600
            // with target 400x400 gives s = min(0.5, 0.667) = 0.5, so 400x300. A target of
            // 1000x1000 leaves native size.
            if (target.Width > 0 && target.Height > 0
                && (target.Width < info.Width || target.Height < info.Height))
            {
                double s = Math.Min((double)target.Width / info.Width,
                                    (double)target.Height / info.Height);
                decW = Math.Max(1, (int)Math.Round(info.Width * s));
                decH = Math.Max(1, (int)Math.Round(info.Height * s));
            }

            // The cap is checked on the decoded size, so downscaling can keep a GIF animated. The
            // long cast keeps the product from overflowing int. Example on Android: 100 frames at
            // 400x300 is 48,000,000 bytes, under 67,108,864, so it animates. 200 frames is
            // 96,000,000 bytes, so only frame 0 is kept.
            long totalBytes = (long)count * decW * decH * 4;
            int allowedFrames = count;
            if (totalBytes > MaxDecodedFramesBytes)
            {
                allowedFrames = 1;
                PlayerErrorHelper.WriteLogInfo(
                    $"[GIF] '{Path.GetFileName(path)}' {info.Width}x{info.Height}×{count} décodé {decW}x{decH} ≈ {totalBytes / (1024 * 1024)} Mo > {MaxDecodedFramesBytes / (1024 * 1024)} Mo" +
                    " → frame unique (statique)");
            }

            var frames = new Bitmap[allowedFrames];
            var durations = new int[allowedFrames];

            // The full-size bitmap keeps its pixels between iterations. A frame that depends on an
            // earlier one is therefore decoded on top of what was decoded before. The fixed
            // Bgra8888/Premul layout matches the buffer handed to GetPixels.
            var infoFull = new SKImageInfo(info.Width, info.Height,
                SKColorType.Bgra8888, SKAlphaType.Premul);
            using var bitmap = new SKBitmap(infoFull);

            // small is allocated once and reused for every frame. It is released in the finally
            // block, and bitmap is released by its using.
            bool needsDownscale = decW != info.Width || decH != info.Height;
            SKBitmap small = needsDownscale
                ? new SKBitmap(new SKImageInfo(decW, decH, SKColorType.Bgra8888, SKAlphaType.Premul))
                : null;

            try
            {
                var sampling = new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.None);

                int produced = 0;
                for (int i = 0; i < allowedFrames; i++)
                {
                    // Checked once per frame. Slots filled so far are released, and empty slots
                    // are skipped by DisposeFrames.
                    if (ct.IsCancellationRequested)
                    {
                        DisposeFrames(frames);
                        return (null, null);
                    }

                    int reqFrame = frameInfos[i].RequiredFrame;
                    SKCodecOptions options;
                    // A negative RequiredFrame marks an independent frame. The canvas is cleared
                    // first so the previous frame does not show through its transparent pixels.
                    if (reqFrame >= 0)
                        options = new SKCodecOptions(i, reqFrame);
                    else
                    {
                        bitmap.Erase(SKColors.Transparent);
                        options = new SKCodecOptions(i);
                    }

                    var result = codec.GetPixels(infoFull, bitmap.GetPixels(), options);
                    // IncompleteInput still yields a partly decoded frame from a truncated file.
                    // Any other failure stops the loop and keeps the frames already made.
                    if (result != SKCodecResult.Success && result != SKCodecResult.IncompleteInput)
                        break;

                    SKBitmap source = bitmap;
                    if (needsDownscale)
                    {
                        bitmap.ScalePixels(small, sampling);
                        source = small;
                    }

                    // produced counts only successful frames, and the arrays are trimmed to that
                    // count below.
                    frames[produced] = SkiaBitmapInterop.ToWriteableBitmap(source);
                    durations[produced] = frameInfos[i].Duration;
                    produced++;
                }

                if (produced == 0)
                {
                    DisposeFrames(frames);
                    return (null, null);
                }

                // Example: 10 frames allowed, failure at frame 7. produced is 7, both arrays
                // shrink to 7, and the timer and Render never reach an empty slot.
                if (produced < allowedFrames)
                {
                    Array.Resize(ref frames, produced);
                    Array.Resize(ref durations, produced);
                }

                return (frames, durations);
            }
            finally
            {
                small?.Dispose();
            }
        }

        /// <summary>
        /// No timer is started for zero or one frame. The first interval uses _currentFrame, so a
        /// stopped animation resumes where it paused. DisposeTimer first drops any earlier timer
        /// and its Tick handler.
        /// </summary>
        public void StartAnimation()
        {
            if (_frames == null || _frames.Length <= 1)
                return;

            DisposeTimer();
            _frameTimer = new DispatcherTimer(DispatcherPriority.Normal)
            {
                Interval = TimeSpan.FromMilliseconds(GetAdjustedDuration(_currentFrame))
            };
            _frameTimer.Tick += OnFrameTick;
            _frameTimer.Start();
        }

        /// <summary>
        /// Each tick moves to the next frame and resets the running timer's interval to that
        /// frame's delay.
        /// </summary>
        private void OnFrameTick(object sender, EventArgs e)
        {
            if (_frames == null || _frames.Length == 0)
            {
                _frameTimer?.Stop();
                return;
            }

            _currentFrame++;
            if (_currentFrame >= _frames.Length)
            {
                if (Loop)
                    _currentFrame = 0;
                else
                {
                    // Without Loop, the index is held on the last frame, so Render and any later
                    // StartAnimation stay within _frames and _durations.
                    _currentFrame = _frames.Length - 1;
                    _frameTimer.Stop();
                    return;
                }
            }

            _frameTimer.Interval = TimeSpan.FromMilliseconds(GetAdjustedDuration(_currentFrame));
            InvalidateVisual();
        }

        public void StopAnimation()
        {
            _frameTimer?.Stop();
        }

        /// <summary>
        /// Example: a 100 ms delay at SpeedRatio 2 gives 50 ms. A zero or negative ratio counts as
        /// 1. A 0 ms delay is raised to the 10 ms floor, so the timer never runs at zero interval.
        /// </summary>
        private double GetAdjustedDuration(int frameIndex)
        {
            double speed = SpeedRatio > 0 ? SpeedRatio : 1.0;
            double duration = _durations[frameIndex];
            return Math.Max(10, duration / speed);
        }

        /// <summary>
        /// The whole bitmap is stretched to the control's bounds without keeping its aspect ratio.
        /// </summary>
        public override void Render(DrawingContext context)
        {
            base.Render(context);

            if (_frames == null || _frames.Length == 0)
                return;

            var bmp = _frames[_currentFrame];
            context.DrawImage(bmp, new Rect(bmp.Size), new Rect(0, 0, Bounds.Width, Bounds.Height));
        }

        /// <summary>
        /// The timer stops first so no tick reads freed frames. The fields are cleared and a redraw
        /// is requested before the bitmaps are released, so Render finds null instead.
        /// </summary>
        private void StopAndDisposeFrames()
        {
            DisposeTimer();
            var oldFrames = _frames;
            _frames = null;
            _durations = null;
            _currentFrame = 0;
            InvalidateVisual();
            DisposeFrames(oldFrames);
        }

        /// <summary>
        /// Skips a null array and null slots, which appear when cancellation interrupts a partly
        /// filled array.
        /// </summary>
        private static void DisposeFrames(Bitmap[] frames)
        {
            if (frames == null) return;
            foreach (var f in frames)
            {
                if (f != null)
                    BitmapMemoryCache.DisposeDeferred(f);
            }
        }

        /// <summary>
        /// Unsubscribing OnFrameTick leaves the discarded timer with no link back to this control.
        /// </summary>
        private void DisposeTimer()
        {
            if (_frameTimer != null)
            {
                _frameTimer.Stop();
                _frameTimer.Tick -= OnFrameTick;
                _frameTimer = null;
            }
        }

        protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
        {
            base.OnAttachedToVisualTree(e);
            // Frames released on a previous detach are loaded again from the current Source.
            if (_loadCts == null && !string.IsNullOrEmpty(Source))
                _ = LoadGifAsync(Source);
        }

        /// <summary>
        /// Cancels any running decode and sets the token to null, which marks the control for
        /// reload when it is attached again.
        /// </summary>
        protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e)
        {
            _loadCts?.Cancel();
            _loadCts?.Dispose();
            _loadCts = null;
            StopAndDisposeFrames();
            base.OnDetachedFromVisualTree(e);
        }
    }
}
