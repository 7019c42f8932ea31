using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using Avalonia.Threading;

namespace SyleTia.Classes.Helper
{
    /// <summary>
    /// Drag-to-scroll with inertia for horizontal ScrollViewers; per-viewer state lives in a weak
    /// table, so a viewer with no state ignores moves and releases.
    /// </summary>
    public static class HorizontalScrollInertiaHelper
    {
        /// <summary>
        /// Horizontal distance in device-independent pixels a press must travel before it becomes a
        /// drag; shorter gestures stay taps.
        /// </summary>
        private const double DragThreshold = 8.0;

        /// <summary>
        /// Mutable per-viewer gesture state, touched only from pointer handlers and animations on
        /// the UI thread.
        /// </summary>
        private class ScrollState
        {
            public Point? LastPointerPos;
            public double Velocity;
            public DateTime PrevTime;
            public double PrevX;
            public bool IsCapturing;
            public bool Endless;

            // Position où le bouton a été pressé (nullable = pas encore déclenché).
            // Permet d'attendre DragThreshold avant de capturer, afin qu'un
            // PointerPressed+PointerReleased simple (tap) ne soit PAS consommé
            // et puisse remonter jusqu'au Button.
            public Point? PressPos;

            // Jeton d'animation monotone : chaque nouvelle animation incrémente
            // le jeton ; la boucle en cours se termine dès qu'elle voit le jeton
            // changer.
            public int AnimationToken;
        }

        // Weak tie state to the ScrollViewer instance so removal is leak-free
        private static readonly ConditionalWeakTable<ScrollViewer, ScrollState> _states = new();

        /// <summary>
        /// Enable runs first, so the handlers are attached before the loop flag is set on the same
        /// state that the handlers read.
        /// </summary>
        public static void EnableEndless(ScrollViewer viewer) {
            Enable(viewer);
            // GetValue creates the state if it is missing, so the pattern always matches and
            // Endless is always set.
            if (_states.GetValue(viewer, _ => new ScrollState()) is { } st)
                st.Endless = true;
        }

        /// <summary>
        /// Maps a raw offset to a valid one. In endless mode the strip is taken as two copies of
        /// the content, and the offset wraps modulo half the extent; for example, with an extent of
        /// 2000 and x = -50 the result is 950. Otherwise the offset is clamped to [0,
        /// ScrollBarMaximum.X].
        /// </summary>
        private static double Position(ScrollViewer viewer, double x) {
            double half = viewer.Extent.Width / 2;
            // A half of zero means no extent has been measured yet, so the clamp path runs instead
            // of a modulo by zero.
            if (_states.TryGetValue(viewer, out var st) && st.Endless && half > 0) {
                // C# remainder keeps the sign of x, so negative results are shifted up by half
                // below.
                x %= half;
                return x < 0 ? x + half : x;
            }
            return Math.Max(0, Math.Min(viewer.ScrollBarMaximum.X, x));
        }

        /// <summary>
        /// Enable horizontal drag scrolling with inertia on this ScrollViewer.
        /// </summary>
        /// <param name="viewer">Target ScrollViewer</param>
        public static void Enable(ScrollViewer viewer) {
            if (viewer is null)
                throw new ArgumentNullException(nameof(viewer));

            // Ensure hit-testing works when the viewer background is transparent
            if (viewer.Background is null)
                viewer.Background = Brushes.Transparent;

            // Tunnel on press records the start before child Buttons see it, and the event is not
            // marked handled, so taps still reach them.
            viewer.AddHandler(InputElement.PointerPressedEvent, OnPointerPressed, RoutingStrategies.Tunnel);
            // Listening on both tunnel and bubble means moves arrive even when a child marks them
            // handled. One move can then reach the handler twice; the second pass gives a zero
            // delta because LastPointerPos is already updated.
            viewer.AddHandler(InputElement.PointerMovedEvent, OnPointerMoved, RoutingStrategies.Tunnel | RoutingStrategies.Bubble);
            viewer.AddHandler(InputElement.PointerReleasedEvent, OnPointerReleased, RoutingStrategies.Tunnel | RoutingStrategies.Bubble);
            // Unloading detaches everything; a viewer that is loaded again needs another call to
            // Enable.
            viewer.Unloaded += Viewer_Unloaded;
        }

        private static void Viewer_Unloaded(object? sender, Avalonia.Interactivity.RoutedEventArgs e) {
            if (sender is ScrollViewer viewer)
                Disable(viewer);
        }

        /// <summary>
        /// Disable horizontal mouse dragging inertia on this ScrollViewer.
        /// </summary>
        /// <param name="viewer">Target ScrollViewer</param>
        public static void Disable(ScrollViewer? viewer) {
            // Null is accepted so that Disable can be called unconditionally from teardown code.
            if (viewer is null) return;

            viewer.RemoveHandler(InputElement.PointerPressedEvent, OnPointerPressed);
            viewer.RemoveHandler(InputElement.PointerMovedEvent, OnPointerMoved);
            viewer.RemoveHandler(InputElement.PointerReleasedEvent, OnPointerReleased);
            viewer.Unloaded -= Viewer_Unloaded;

            // Removing the state also leaves any running animation with a state that Disable no
            // longer tracks; that animation keeps its own reference and finishes its run.
            _states.Remove(viewer);
        }

        /// <summary>
        /// Mouse drags need the left button held; touch always drags; pen and other pointer types
        /// never drag.
        /// </summary>
        private static bool IsDragPointer(PointerEventArgs e, ScrollViewer viewer) {
            if (e.Pointer.Type == PointerType.Mouse)
                return e.GetCurrentPoint(viewer).Properties.IsLeftButtonPressed;
            // Touch : toujours suivre le doigt ; stylet ignoré
            return e.Pointer.Type == PointerType.Touch;
        }

        private static void OnPointerPressed(object? sender, PointerPressedEventArgs e) {
            if (sender is not ScrollViewer viewer) return;
            if (!IsDragPointer(e, viewer)) return;

            var st = _states.GetValue(viewer, _ => new ScrollState());
            st.PressPos = e.GetPosition(viewer);
            // Each new press resets capture and last position, so a stale drag from a lost release
            // cannot continue.
            st.IsCapturing = false;
            st.LastPointerPos = null;
            // A new press stops any running inertia animation.
            st.AnimationToken++;
        }

        private static void OnPointerMoved(object? sender, PointerEventArgs e) {
            if (sender is not ScrollViewer viewer) return;
            if (!_states.TryGetValue(viewer, out var st)) return;

            // Pen moves are ignored so they never scroll, matching IsDragPointer.
            if (e.Pointer.Type == PointerType.Pen) return;

            var pos = e.GetPosition(viewer);

            if (!st.IsCapturing && st.PressPos is { } press) {
                // Phase d'attente : vérifier si le mouvement dépasse le seuil
                if (!IsDragPointer(e, viewer)) {
                    st.PressPos = null;
                    return;
                }
                // Only horizontal travel counts, so vertical movement inside the strip never
                // triggers capture.
                if (Math.Abs(pos.X - press.X) < DragThreshold)
                    return;

                // Seuil dépassé : on commence le drag — capturer le pointeur
                // L'utilisateur bouge le doigt/souris d'au moins 8px :
                // c'est un drag. On capture et on défilé depuis la position
                // de déclenchement pour ne perdre aucun pixel de mouvement.
                st.LastPointerPos = press;
                st.PrevTime = DateTime.UtcNow;
                st.PrevX = press.X;
                st.Velocity = 0.0;
                st.IsCapturing = true;
                st.PressPos = null;
                // Capture is taken only after the threshold, so a plain tap is never consumed and
                // the child Button still receives its click.
                e.Pointer.Capture(viewer);
                // Continuer ci-dessous (défilement immédiat)
            }

            if (!st.IsCapturing || st.LastPointerPos is not { } last)
                return;

            double deltaX = pos.X - last.X;
            // Moving right (positive delta) decreases the offset, so the content follows the
            // finger.
            viewer.Offset = new Vector(
                Position(viewer, viewer.Offset.X - deltaX),
                viewer.Offset.Y);

            // measure velocity using elapsed time between move events
            var now = DateTime.UtcNow;
            // Despite its name, ms holds seconds, so Velocity is in pixels per second.
            var ms = (now - st.PrevTime).TotalSeconds;
            // Two moves with the same timestamp would divide by zero, so the previous sample is
            // kept instead.
            if (ms > 0.0 && pos != last) {
                st.Velocity = (pos.X - st.PrevX) / ms; // px/sec
                st.PrevTime = now;
                st.PrevX = pos.X;
            }
            st.LastPointerPos = pos;
        }

        private static void OnPointerReleased(object? sender, PointerReleasedEventArgs e) {
            if (sender is not ScrollViewer viewer) return;
            if (!_states.TryGetValue(viewer, out var st)) return;

            // Phase d'attente (tap sans dépasser le seuil) : on ne capture pas,
            // l'événement Released remonte normalement au Button.
            st.PressPos = null;

            // Inertia starts only after a real drag; a tap falls through with the capture
            // untouched.
            if (st.IsCapturing && st.LastPointerPos is not null) {
                // release pointer capture before the inertia animation
                e.Pointer.Capture(null);
                st.IsCapturing = false;

                // start horizontal inertial animation
                _ = StartMouseInertiaAsync(viewer, st.Velocity);
                // Runs after the animation has started synchronously up to its first await, which
                // has no bearing on the cleared position.
                st.LastPointerPos = null;
            }
        }

        // Lancement inertie souris — doit être appelé depuis le thread UI / Avalonia dispatcher.
        private static Task StartMouseInertiaAsync(ScrollViewer viewer, double velocity) {
            double start = viewer.Offset.X;
            // Travel is 0.2 s of the release velocity; for example, 1500 px/s to the right gives
            // target = start - 300.
            double target = start - velocity * 0.2; // tweak multiplier for light/quick movements 0.2
            return AnimateHorizontalAsync(viewer, start, target, 500); // adjust animation time here ms
        }

        /// <summary>
        /// Animate horizontal scroll from 'from' to 'to' over the given duration using easing.
        /// </summary>
        /// <param name="viewer">The ScrollViewer to animate</param>
        /// <param name="from">Start horizontal offset</param>
        /// <param name="to">Target horizontal offset</param>
        /// <param name="durationMs">Duration of the animation in milliseconds</param>
        public static void AnimateHorizontal(ScrollViewer viewer, double from, double to, int durationMs) {
            if (viewer is null) return;

            // fire-and-forget the async method
            _ = AnimateHorizontalAsync(viewer, from, to, durationMs);
        }

        /// <summary>
        /// Uses a cubic ease-out over durationMs at about 60 frames per second; each frame goes
        /// through Position, so endless mode wraps and normal mode clamps.
        /// </summary>
        private static async Task AnimateHorizontalAsync(ScrollViewer viewer, double from, double to, int durationMs) {
            try {
                // GetValue recreates the state if Disable removed it, so a public call on a
                // disabled viewer still animates.
                var st = _states.GetValue(viewer, _ => new ScrollState());
                // nouveau jeton : tout lancement d'animation invalide les précédentes
                int token = ++st.AnimationToken;

                var sw = System.Diagnostics.Stopwatch.StartNew();
                // If durationMs is zero or negative the loop never runs, and the offset jumps
                // straight to the target below.
                while (sw.ElapsedMilliseconds < durationMs) {
                    // une animation plus récente a repris la main : on cède sans
                    // toucher à l'offset
                    if (token != st.AnimationToken) return;
                    double progress = (double)sw.ElapsedMilliseconds / durationMs;
                    double easing = 1 - Math.Pow(1 - progress, 3);
                    double offset = from + (to - from) * easing;

                    viewer.Offset = new Vector(Position(viewer, offset), viewer.Offset.Y);

                    // ConfigureAwait(true) resumes on the UI thread, which Offset writes require.
                    await Task.Delay(16).ConfigureAwait(true);
                }

                // final safety clamp
                if (token == st.AnimationToken)
                    viewer.Offset = new Vector(Position(viewer, to), viewer.Offset.Y);
            }
            catch {
                // swallow — animation is best-effort
            }
        }
    }
}
