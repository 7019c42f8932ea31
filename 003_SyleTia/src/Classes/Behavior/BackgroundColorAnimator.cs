using Avalonia;
using Avalonia.Animation;
using Avalonia.Animation.Easings;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Styling;
using Avalonia.Threading;
using SyleTia.Classes.Helper;

namespace SyleTia.Classes.Behavior;

/// <summary>
/// Animates the Background color of a Border, Panel or DataGridRow via Avalonia's animation system,
/// with an optional scale pulse on a second control.
/// </summary>
public class BackgroundColorAnimator
{
    private Animation _animation;
    private CancellationTokenSource _cts;
    private int _startPending;

    /// <summary>Control currently being animated.</summary>
    public Control Target { get; private set; }

    /// <summary>The brush mutated by this animator — null until the animation has started.</summary>
    public SolidColorBrush AnimatedBrush { get; private set; }

    // Duration of one direction of the out-and-back animation.
    public static readonly TimeSpan HalfPeriod = TimeSpan.FromMilliseconds(700);

    private const double PulseScale = 1.06;

    /// <summary>
    /// durationSeconds of 0 or less runs the animation almost indefinitely. The optional
    /// pulseTarget shares the same cancellation, so Stop ends both.
    /// </summary>
    public void Start(Control target, SolidColorBrush endColor, double durationSeconds = 0, Control pulseTarget = null)
    {
        // Stop posts its cancel to the UI thread, so it runs before this Post and cannot cancel
        // the new token.
        Stop();
        Target = target;
        // Stays null until the posted work runs; a reader on the calling thread may still see null
        // right after Start returns.
        AnimatedBrush = null;
        _startPending++;

        // Runs on the UI thread: the target's background is replaced by a SolidColorBrush
        // of our own, whose Color is then animated.
        Dispatcher.UIThread.Post(() =>
        {
            _startPending--;
            SolidColorBrush brush;
            switch (target)
            {
                case Border border:
                    brush = EnsureSolidBrush(border.Background, Avalonia.Media.Colors.White);
                    border.Background = brush;
                    break;
                case Panel panel:
                    brush = EnsureSolidBrush(panel.Background, Avalonia.Media.Colors.White);
                    panel.Background = brush;
                    break;
                case DataGridRow row:
                    brush = EnsureSolidBrush(row.Background, Avalonia.Media.Colors.White);
                    row.Background = brush;
                    break;
                default:
                    // Thrown inside the posted callback, so it goes to the dispatcher, not to the
                    // caller of Start.
                    throw new InvalidOperationException($"Le contrôle {target.GetType().Name} ne supporte pas la propriété Background.");
            }

            AnimatedBrush = brush;

            // Alternate = out and back for durationSeconds (0 = practically infinite).
            _animation = new Animation
            {
                Duration = HalfPeriod,
                Easing = new SineEaseInOut(),
                IterationCount = new IterationCount(IterationsFor(durationSeconds)),
                PlaybackDirection = PlaybackDirection.Alternate
            };

            // Keyframe 0 is the colour the background had before Start, so the alternating run
            // returns to it.
            _animation.Children.Add(new KeyFrame
            { Cue = new Cue(0d), Setters = { new Setter(SolidColorBrush.ColorProperty, brush.Color) } });
            _animation.Children.Add(new KeyFrame
            { Cue = new Cue(1d), Setters = { new Setter(SolidColorBrush.ColorProperty, endColor.Color) } });

            _cts = new CancellationTokenSource();
            _animation.RunAsync(brush, _cts.Token)
                .ContinueWith(t => PlayerErrorHelper.SendError("BackgroundColorAnimator.RunAsync failed", t.Exception?.GetBaseException()),
                              TaskContinuationOptions.OnlyOnFaulted);
            // The pulse uses the same iteration count and half period, so it stays in step with
            // the colour change.
            if (pulseTarget != null)
                StartPulse(pulseTarget, durationSeconds, _cts.Token);
        });

    }

    private static void StartPulse(Control target, double durationSeconds, CancellationToken token)
    {
        // Scale pulse around the centre, from 1 to PulseScale and back.
        if (target.RenderTransform is not ScaleTransform)
            target.RenderTransform = new ScaleTransform(1d, 1d);
        target.RenderTransformOrigin = RelativePoint.Center;

        var anim = new Animation
        {
            Duration = HalfPeriod,
            Easing = new SineEaseInOut(),
            IterationCount = new IterationCount(BackgroundColorAnimator.IterationsFor(durationSeconds)),
            PlaybackDirection = PlaybackDirection.Alternate
        };

        anim.Children.Add(new KeyFrame
        { Cue = new Cue(0d), Setters = { new Setter(ScaleTransform.ScaleXProperty, 1d), new Setter(ScaleTransform.ScaleYProperty, 1d) } });
        anim.Children.Add(new KeyFrame
        { Cue = new Cue(1d), Setters = { new Setter(ScaleTransform.ScaleXProperty, PulseScale), new Setter(ScaleTransform.ScaleYProperty, PulseScale) } });

        anim.RunAsync(target, token)
            .ContinueWith(t => PlayerErrorHelper.SendError("BackgroundColorAnimator pulse failed", t.Exception?.GetBaseException()),
                          TaskContinuationOptions.OnlyOnFaulted);
    }

    /// <summary>Number of half-period iterations covering durationSeconds, made even (at least 2)
    /// so the animation ends on its start value. 0 or less = 10,000,000 iterations.</summary>
    public static ulong IterationsFor(double durationSeconds)
    {
        if (durationSeconds <= 0) return 10_000_000;
        // Example: 5 s / 700 ms = 7.14, which rounds to 7, is raised to 8, and gives 5.6 s of
        // animation.
        var n = (ulong)Math.Round(durationSeconds * 1000d / HalfPeriod.TotalMilliseconds);
        if (n % 2 == 1) n++;
        // Max covers short durations that round to 0, e.g. 0.2 s.
        return Math.Max(2, n);
    }

    /// <summary>
    /// Cancels the running animation.
    /// </summary>
    public void Stop()
    {
        // Also makes a second Stop a no-op once the posted reset has run.
        if (_cts is null && _startPending == 0)
            return;

        // The cancel is posted, so the animation may still run briefly after Stop returns.
        Dispatcher.UIThread.Post(() =>
        {
            _cts?.Cancel();
            _cts = null;
            _animation = null;
        });
    }

    /// <summary>
    /// Returns a new SolidColorBrush with the colour and opacity of the given brush,
    /// or with the fallback colour when the brush is not a SolidColorBrush.
    /// </summary>
    private SolidColorBrush EnsureSolidBrush(IBrush brush, Avalonia.Media.Color fallback)
    {
        if (brush is SolidColorBrush s) // Opacity lives on the brush; copy it.
        {
            // Always a fresh brush, so animating it never changes a brush shared with other
            // controls.
            var solid = new SolidColorBrush(s.Color, 1);
            solid.Opacity = s.Opacity;
            return solid;
        }

        return new SolidColorBrush(fallback, 1);
    }
}
