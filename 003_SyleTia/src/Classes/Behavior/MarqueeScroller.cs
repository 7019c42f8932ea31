using System;
using System.Diagnostics;
using System.Numerics;
using System.Threading;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Animation.Easings;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Rendering.Composition;
using Avalonia.Rendering.Composition.Animations;
using Avalonia.Threading;
using SyleTia.Classes.Diagnostics;
using SyleTia.Classes.Helper;

namespace SyleTia.Classes.Behavior
{
    /// <summary>
    /// Generic marquee scroller backed by a single CompositionVisual offset
    /// animation (render-thread path) or a RenderFrameLoop-driven offset update.
    ///
    /// Scrolls horizontally or vertically at a fixed speed, raises PrefetchReached
    /// shortly before the end of each cycle and CycleCompleted at its end.
    ///
    /// The animation tick subscribes to `RenderFrameLoop.For(container)`.
    /// With `useCompositionOffset: true` the animation runs entirely on the
    /// compositor render thread; the RenderFrameLoop path remains the fallback.
    /// </summary>
    public sealed class MarqueeScroller : IDisposable
    {
        // Diag : intervalle de résumé prod (cycles agrégés dans Tasks.Run)
        private static readonly TimeSpan ProdSummaryInterval = TimeSpan.FromMinutes(10);

        // Intervalle absolu AU-DESSUS duquel un tick compte comme "drop" (mode non capé).
        private const double DroppedFrameThresholdMs = 32.0;

        // Seuil pour un DROP-SEVERE (log individuel). Plus haut que le seuil drop classique.
        private const double DroppedFrameLogThresholdMs = 250.0;

        // Raise PrefetchReached this many seconds BEFORE the current scroll cycle ends,
        // so the next source can be prepared off the animation's critical path.
        private const double PrefetchLeadSeconds = 5.0;

        private readonly Control _container;
        private readonly bool _horizontal;
        private readonly TranslateTransform _transform = new TranslateTransform();
        private readonly bool _useComposition;
        private CompositionVisual _compVisual;
        private CancellationTokenSource _compCts;
        private DispatcherTimer _compAcquireTimer;
        private int _compAcquireTries;

        private Control _content;

        private readonly double _speed;          // px/s, > 0
        private bool _running;
        private bool _disposed;
        private double _current;                 // px, current offset target
        private double _startPos;                // px
        private double _endPos;                  // px (negative)
        private bool _prefetchFired;             // fire PrefetchReached once per cycle

        // Cadence cap. Fréquence d'update de l'offset plafonnée à _capFps via
        // accumulation du dt réel : on applique le scroll pour le temps écoulé
        // tous les _capPeriodSec (wall clock préservée). 0 = pas de cap.
        private readonly double _capPeriodSec;   // 0 = pas de cap
        private double _capAccumSec;
        private readonly int _capFps;

        // FPS RÉEL côté compositeur (composition-path). On échantillonne le rythme réel
        // du RenderTarget via RequestAnimationFrame (callback = passe de rendu) sur une
        // fenêtre de 3 s, uniquement pour les cycles qui seront résumés.
        private double _sampledCompositorFps;
        private int _sampledCompositorFrames;
        private const double CompositorSampleSeconds = 3.0;
        private static int _fluidityOwnerId;   // 0 = pas de proprio ; sinon id de l'instance qui a revendiqué le "live" fps. Latching : la 1re marquee live gagne (élimine l'oscillation entre instances).

        // Slide fluidity tracker — single-meter chip header. Alimenté uniquement par
        // l'instance propriétaire.
        public static Classes.Diagnostics.FluidityMeter FluidityMeter { get; set; }
        public static bool FluidityFedByBand => _fluidityOwnerId != 0;
        private readonly double _dropThresholdMs;

        public event Action PrefetchReached;
        public event Action CycleCompleted;

        // Cache d'abonnement RenderFrameLoop (null tant qu'inactif)
        private IDisposable _frameSub;
        private bool _attachHookPending;

        // ---- Diag ----
        private int _tickCount;
        private int _dropCount;
        private double _minDeltaMs = double.MaxValue;
        private double _maxDeltaMs;
        private double _sumDeltaMs;
        private readonly Stopwatch _cycleClock = new Stopwatch();
        // Accumulateur résumé prod (non gaté) — tranché vers Tasks.Run dans EmitCycleSummary
        private readonly Stopwatch _prodSummaryClock = Stopwatch.StartNew();
        private long _cycleCount;
        private static int _instanceCounter = 0;
        private readonly int _instanceId = Interlocked.Increment(ref _instanceCounter);

        // Compteurs GC (diag) et alerte WARN si la cadence effective (pompe centrale
        // RenderFrameLoop) tombe sous ~10 fps.
        private int _gc0Start, _gc1Start, _gc2Start;
        private bool _lowCadenceWarned;

        public MarqueeScroller(Control container, bool horizontal, double speedPxPerSec, bool useCompositionOffset = false)
        {
            _container = container;
            _horizontal = horizontal;
            // Speed is at least 1 px/s, which keeps later divisions by _speed finite.
            _speed = Math.Max(1.0, speedPxPerSec);
            _useComposition = useCompositionOffset;

            int capFps = SyleTia.Classes.Helper.SettingsHelper.AppSettings?.ScrollerFrameCapFps ?? 0;
            _capFps = capFps;
            _capPeriodSec = capFps > 0 ? 1.0 / capFps : 0.0;
            // Seuil drop dérivé de la cadence cible : en mode capé à N fps,
            // "drop" = frame > 2× la période réelle. Non capé → DroppedFrameThresholdMs.
            _dropThresholdMs = _capPeriodSec > 0 ? _capPeriodSec * 2000.0 : DroppedFrameThresholdMs;
            ScrollerDiag.Log($"[MARQUEE#{_instanceId}] ctor horizontal={horizontal} speed={_speed}px/s composition={_useComposition} capFps={capFps}");
            if (_capPeriodSec > 0)
            {
                PlayerErrorHelper.WriteLogInfo(
                    $"[AN-S3] MARQUEE#{_instanceId} cap cadence ACTIF : {capFps} fps (période {_capPeriodSec*1000:F1} ms)");
            }
        }

        /// <summary>
        /// Replace the content visual being scrolled (e.g. when the next source becomes active).
        /// Must be called from the UI thread.
        /// </summary>
        public void SetContent(Control content)
        {
            if (_disposed || content == null) return;

            // The transform is removed from the previous content only; when the same control is
            // set again, the shared transform stays in place and its offset is reset below.
            if (_content != null && !ReferenceEquals(_content, content))
                _content.RenderTransform = null;

            _content = content;

            // Disable layout rounding so the per-frame offset update is
            // consumed continuously instead of being quantized by the
            // layout pipeline.
            _content.UseLayoutRounding = false;
            RecomputeStartPos();
            // Each content swap restarts the pass at the container's far edge, so the content
            // enters fully from outside the container.
            _current = _startPos;
            ApplyTransform(_current);
            _content.RenderTransform = _transform;
            _endPos = ComputeEndPos();
            _prefetchFired = false;
            ResetCycleStats();

            ScrollerDiag.Log($"[MARQUEE#{_instanceId}] SetContent start={_startPos:F0} end={_endPos:F0} containerBounds=({_container.Bounds.Width:F0}×{_container.Bounds.Height:F0})");
        }

        public void Start()
        {
            if (_disposed || _running) return;
            _running = true;
            _cycleClock.Restart();
            SnapshotGcCounters();

            if (_useComposition)
            {
                // If the visual is not yet created, polling continues for up to about 3 s before
                // switching to the frame-loop path.
                if (!TryStartCompositionLoop())
                    BeginCompositionAcquire();
                return;
            }

            if (!TrySubscribeToLoop())
            {
                // Container not yet attached — defer subscription until it is attached.
                if (!_attachHookPending)
                {
                    _attachHookPending = true;
                    // The flag stops repeated Start/Stop calls from attaching the handler more
                    // than once; both OnContainerAttached and Stop() remove it.
                    _container.AttachedToVisualTree += OnContainerAttached;
                }
                ScrollerDiag.Log($"[MARQUEE#{_instanceId}] Start différé (container pas encore attaché)");
            }
        }

        private bool TrySubscribeToLoop()
        {
            if (_frameSub != null) return true;
            var loop = RenderFrameLoop.For(_container);
            if (loop == null) return false;
            _frameSub = loop.Subscribe(OnFrame);
            ScrollerDiag.Log($"[MARQUEE#{_instanceId}] Start (RenderFrameLoop)");
            return true;
        }

        private void OnContainerAttached(object sender, VisualTreeAttachmentEventArgs e)
        {
            _container.AttachedToVisualTree -= OnContainerAttached;
            _attachHookPending = false;
            if (_running && !_disposed)
            {
                TrySubscribeToLoop();
            }
        }

        public void Stop()
        {
            if (!_running) return;
            _running = false;
            StopCompositionAcquire();
            _compCts?.Cancel();
            _compCts = null;
            if (_compVisual != null)
            {
                try { _compVisual.StopAnimation(nameof(CompositionVisual.Offset)); } catch { }
                _compVisual = null;
            }
            _frameSub?.Dispose();
            _frameSub = null;
            // Relâcher la propriété du FluidityMeter si cette instance était propriétaire.
            // CompareExchange (pas Interlocked.Exchange) pour NE PAS libérer un successeur
            // qui aurait déjà revendiqué pendant ce Stop().
            Interlocked.CompareExchange(ref _fluidityOwnerId, 0, _instanceId);
            if (_attachHookPending)
            {
                _container.AttachedToVisualTree -= OnContainerAttached;
                _attachHookPending = false;
            }
            ScrollerDiag.Log($"[MARQUEE#{_instanceId}] Stop after {_tickCount} ticks");
        }

        public void Dispose()
        {
            if (_disposed) return;
            _disposed = true;
            // Stop() runs before the handlers are cleared so that a composition loop still
            // awaiting a delay is cancelled and cannot raise events afterwards.
            Stop();
            PrefetchReached = null;
            CycleCompleted = null;
            if (_content != null)
            {
                _content.RenderTransform = null;
                _content = null;
            }
        }

        private void OnFrame(TimeSpan delta)
        {
            // Pas de contenu → rien à faire.
            if (_content == null) return;
            double deltaSec = delta.TotalSeconds;
            if (deltaSec <= 0) return;

            // Cadence cap : n'appliquer qu'un update tous les _capPeriodSec de dt cumulé,
            // avec le dt total accumulé → la wall-clock reste correcte, seuls les updates
            // de position sont sous-échantillonnés (pas de recalcul d'animation).
            if (_capPeriodSec > 0)
            {
                _capAccumSec += deltaSec;
                // Frames are skipped until a whole cap period has built up, then the full
                // accumulated time is applied at once. Example: at a cap of 30 fps (33.3 ms) on a
                // 60 Hz loop, every second tick moves the content by about 33 ms of travel, so
                // speed in px/s stays the same.
                if (_capAccumSec < _capPeriodSec) return;
                deltaSec = _capAccumSec;
                _capAccumSec = 0;
            }

            // With a cap, the statistics see the accumulated interval, so the average sits near
            // the cap period and not the loop's own frame interval.
            AccumulateStats(deltaSec * 1000.0);

            // Single-meter chip : la première instance active revendique la propriété ;
            // seule la propriétaire alimente le meter.
            if (_fluidityOwnerId == 0)
                Interlocked.CompareExchange(ref _fluidityOwnerId, _instanceId, 0);
            if (_fluidityOwnerId == _instanceId)
                MarqueeScroller.FluidityMeter?.Feed(deltaSec * 1000.0);

            // Moniteur de cadence (Android) : WARN une seule fois si la cadence effective
            // tombe sous ~10 fps après 2,5 s de cycle.
            if (!_lowCadenceWarned && _tickCount >= 2 && _cycleClock.Elapsed.TotalSeconds > 2.5
                && OperatingSystem.IsAndroid())
            {
                double avg = _sumDeltaMs / _tickCount;
                if (avg > 100) // cadence effective < 10 fps
                {
                    _lowCadenceWarned = true;
                    double fps = 1000.0 / avg;
                    Task.Run(() => PlayerErrorHelper.WriteLogInfo(
                        $"[MARQUEE#{_instanceId}] WARN cadence={fps:F1}fps (avg {avg:F0}ms) — pompe centrale RenderFrameLoop affamée (thread UI saturé ?)."));
                }
            }

            // Update endpoints on every frame so a content swap (new source active)
            // adapts correctly even mid-cycle.
            _endPos = ComputeEndPos();
            _current -= _speed * deltaSec;

            // Fire prefetch once when the remaining distance corresponds to <= PrefetchLeadSeconds
            if (!_prefetchFired)
            {
                // Example: at 100 px/s with _current = 400 and _endPos = -100, 5 s of travel
                // remain, so the prefetch fires on this frame.
                double remainingSec = (_current - _endPos) / _speed;
                if (remainingSec <= PrefetchLeadSeconds)
                {
                    _prefetchFired = true;
                    PrefetchReached?.Invoke();
                }
            }

            if (_current <= _endPos)
            {
                EmitCycleSummary();
                _cycleCount++;
                // Cycle complete — ALWAYS raise; the subscriber decides what comes next.
                CycleCompleted?.Invoke();
                // A CycleCompleted handler may call Stop() or Dispose(); returning here keeps a
                // stopped scroller from resetting its position and stats.
                if (_disposed || !_running) return;
                // Reset for the next iteration (content may have been swapped via SetContent)
                RecomputeStartPos();
                _current = _startPos;
                _endPos = ComputeEndPos();
                _prefetchFired = false;
                ResetCycleStats();
            }
            ApplyTransform(_current);
        }
        /// <summary>
        /// Returns false when there is no content or its composition visual has not been created
        /// yet; the caller then polls every 100 ms.
        /// </summary>
        private bool TryStartCompositionLoop()
        {
            if (_disposed || !_running || _content == null)
                return false;
            var visual = ElementComposition.GetElementVisual(_content);
            if (visual == null)
                return false;
            _compVisual = visual;
            _compCts?.Cancel();
            _compCts = new CancellationTokenSource();
            _ = RunCompositionLoopAsync(_compCts.Token);
            ScrollerDiag.Log($"[MARQUEE#{_instanceId}] Start (composition Offset, render-thread)");
            return true;
        }

        // Reintentos si el visual del contenido aún no está realizado al arrancar
        // (ElementComposition.GetElementVisual devuelve null en ese instante). Se
        // conmuta a RAF tras ~3 s SIN haber obtenido visual.
        private void BeginCompositionAcquire()
        {
            if (_compAcquireTimer != null) return;
            _compAcquireTries = 0;
            _compAcquireTimer = new DispatcherTimer(DispatcherPriority.Normal) { Interval = TimeSpan.FromMilliseconds(100) };
            _compAcquireTimer.Tick += OnCompAcquireTick;
            _compAcquireTimer.Start();
            ScrollerDiag.Log($"[MARQUEE#{_instanceId}] composition acquire (visual pas encore réalisé)");
        }

        private void OnCompAcquireTick(object sender, EventArgs e)
        {
            if (!_running || _disposed)
            {
                StopCompositionAcquire();
                return;
            }
            if (TryStartCompositionLoop())
            {
                StopCompositionAcquire();
                return;
            }
            // 30 tries at 100 ms is about 3 s before falling back to the RenderFrameLoop path,
            // which does not need a composition visual.
            if (++_compAcquireTries >= 30) // ~3 s
            {
                StopCompositionAcquire();
                ScrollerDiag.Log($"[MARQUEE#{_instanceId}] composition visual indispo (~3 s) → repli RAF");
                if (!TrySubscribeToLoop() && !_attachHookPending) // fallback RenderFrameLoop
                {
                    _attachHookPending = true;
                    _container.AttachedToVisualTree += OnContainerAttached;
                }
            }
        }

        private void StopCompositionAcquire()
        {
            if (_compAcquireTimer != null)
            {
                _compAcquireTimer.Stop();
                _compAcquireTimer.Tick -= OnCompAcquireTick;
                _compAcquireTimer = null;
            }
        }

        // Infinite loop : the render thread computes interpolation itself,
        // so the UI thread is free between cycles — we just schedule the next cycle.
        private async Task RunCompositionLoopAsync(CancellationToken ct)
        {
            try
            {
                while (!ct.IsCancellationRequested && _running && !_disposed && _content != null)
                {
                    // Visual peut disparaître si le contenu est retiré de l'arbre visuel
                    // entre deux itérations.
                    var visual = ElementComposition.GetElementVisual(_content);
                    if (visual == null)
                    {
                        ScrollerDiag.Log($"[MARQUEE#{_instanceId}] composition visual perdu en boucle → repli RAF");
                        if (_running && !_disposed && !TrySubscribeToLoop() && !_attachHookPending)
                        {
                            _attachHookPending = true;
                            _container.AttachedToVisualTree += OnContainerAttached;
                        }
                        return;
                    }
                    _compVisual = visual;

                    RecomputeStartPos();
                    _current = _startPos;
                    ApplyTransform(_current);
                    _endPos = ComputeEndPos();
                    // The distance is container extent plus content extent. Example: a 1920 px
                    // wide container with 3000 px of content at 120 px/s gives 4920 px, a 41 s
                    // pass.
                    double total = Math.Abs(_startPos - _endPos);
                    double durationSec = total > 0 ? total / _speed : 0;
                    // Zero distance means neither container nor content has been measured yet, so
                    // the loop polls every 100 ms instead of starting a zero-length animation.
                    if (durationSec <= 0)
                    {
                        await Task.Delay(TimeSpan.FromMilliseconds(100), ct);
                        continue;
                    }

                    // Court délai pour laisser le contenu recevoir une passe de rendu avant de
                    // démarrer l'animation.
                    if (!await DelayAsync(TimeSpan.FromMilliseconds(80), ct)) return;
                    if (ct.IsCancellationRequested || !_running || _disposed || _content == null) return;

                    StartOffsetAnimation(visual, _startPos, _endPos, durationSec);
                    bool willSummarize = ScrollerDiag.Enabled || _prodSummaryClock.Elapsed >= ProdSummaryInterval;
                    // The compositor frame-rate sample runs only for cycles that will be
                    // summarized: every cycle when diagnostics are on, otherwise at most once per
                    // ProdSummaryInterval, since the 10-minute clock is restarted only when a
                    // summary is emitted.
                    if (willSummarize)
                    {
                        _ = SampleCompositorFpsAsync(ct);
                    }

                    // Prefetch une fois : juste avant la fin du parcours.
                    double lead = Math.Min(PrefetchLeadSeconds, durationSec);
                    double beforeEnd = durationSec - lead;
                    if (beforeEnd > 0)
                    {
                        if (!await DelayAsync(TimeSpan.FromSeconds(beforeEnd), ct)) return;
                    }
                    // State is checked again after each await because Stop() or Dispose() may have
                    // run on the UI thread while the delay was pending.
                    if (ct.IsCancellationRequested || !_running || _disposed) return;
                    _prefetchFired = true;
                    PrefetchReached?.Invoke();

                    if (lead > 0)
                    {
                        if (!await DelayAsync(TimeSpan.FromSeconds(lead), ct)) return;
                    }
                    if (ct.IsCancellationRequested || !_running || _disposed) return;

                    _cycleCount++;
                    if (willSummarize)
                    {
                        EmitCompositionCycleSummary(durationSec);
                    }
                    // CycleCompleted is raised when the timer says the pass is done, not when the
                    // compositor animation finishes; both share one duration, but the 80 ms settle
                    // delay runs before the animation starts, so the two are not exactly aligned.
                    CycleCompleted?.Invoke();
                }
            }
            catch (OperationCanceledException)
            {
                // expected on Stop()
            }
            catch (Exception ex)
            {
                SyleTia.Classes.Helper.PlayerErrorHelper.SendError($"[MARQUEE#{_instanceId}] composition loop ERROR", ex);
            }
        }

        private static async Task<bool> DelayAsync(TimeSpan delay, CancellationToken ct)
        {
            try
            {
                await Task.Delay(delay, ct);
                return true;
            }
            catch (OperationCanceledException)
            {
                return false;
            }
        }

        // Composition-path uniquement. Fixed speed (px/s) during current cycle.
        // L'animation Offset utilise une linear easing pour préserver le contrat.
        private void StartOffsetAnimation(CompositionVisual visual, double startPos, double endPos, double durationSec)
        {
            // Delta pos = endPos - startPos. Comme startPos > endPos (scroll vers la
            // gauche/haut), le delta est négatif. L'animation Offset passe de Zero
            // (visuel à sa place initiale) à (delta on X | delta on Y).
            double delta = endPos - startPos;

            // Reset first sinon l'animation précédente peut servir de base à la suivante.
            visual.Offset = new Avalonia.Vector3D(0, 0, 0);

            var from = new Vector3(0f, 0f, 0f);
            var to = _horizontal
                ? new Vector3((float)delta, 0f, 0f)
                : new Vector3(0f, (float)delta, 0f);

            // Avalonia n'expose pas un compositor singleton — il vit sur le CompositionVisual.
            var compositor = visual.Compositor;
            var linear = new LinearEasing();
            var anim = compositor.CreateVector3KeyFrameAnimation();
            anim.InsertKeyFrame(0f, from, linear);
            anim.InsertKeyFrame(1f, to, linear);
            anim.Duration = TimeSpan.FromSeconds(durationSec);

            visual.StartAnimation(nameof(CompositionVisual.Offset), anim);
        }

        /// Échantillonne le fps RÉEL côté compositeur (rythme des passes de rendu
        /// du RenderTarget) via RequestAnimationFrame sur la fenêtre
        /// CompositorSampleSeconds.
        private Task SampleCompositorFpsAsync(CancellationToken ct)
        {
            var top = TopLevel.GetTopLevel(_container);
            if (top == null || _disposed)
            {
                _sampledCompositorFps = 0;
                _sampledCompositorFrames = 0;
                return Task.CompletedTask;
            }
            var tcs = new TaskCompletionSource<bool>();
            var clock = Stopwatch.StartNew();
            int frames = 0;
            Action<TimeSpan> onFrame = null;
            // The callback asks for the next animation frame again until the sampling window ends,
            // so the counted frames follow actual render passes. The count includes the frame that
            // ends the window.
            onFrame = _ =>
            {
                frames++;
                if (ct.IsCancellationRequested || _disposed || clock.Elapsed.TotalSeconds >= CompositorSampleSeconds)
                {
                    double sec = clock.Elapsed.TotalSeconds;
                    _sampledCompositorFrames = frames;
                    _sampledCompositorFps = sec > 0 ? frames / sec : 0;
                    tcs.TrySetResult(true);
                    return;
                }
                top.RequestAnimationFrame(onFrame);
            };
            top.RequestAnimationFrame(onFrame);
            return tcs.Task;
        }

        // ---------------- Geometry & cycle stats ----------------

        private void RecomputeStartPos()
        {
            _startPos = _horizontal
                ? _container.Bounds.Width
                : _container.Bounds.Height;
        }

        private double ComputeEndPos()
        {
            // Endpoint = negative offset of the content end relative to its start.
            // Use the larger of bounds and desired size — bounds can be 0 right after a
            // content swap while the layout hasn't re-measured.
            double contentExtent = _horizontal
                ? Math.Max(_content.Bounds.Width, _content.DesiredSize.Width)
                : Math.Max(_content.Bounds.Height, _content.DesiredSize.Height);
            // The content ends fully beyond the near edge: its offset is minus its own extent.
            return -contentExtent;
        }

        private void ApplyTransform(double value)
        {
            if (_horizontal) _transform.X = value;
            else _transform.Y = value;
        }

        /// Accumule les stats par tick. Si deltaMs dépasse _dropThresholdMs, on
        /// compte un "drop".
        private void AccumulateStats(double deltaMs)
        {
            _tickCount++;
            if (deltaMs < _minDeltaMs) _minDeltaMs = deltaMs;
            if (deltaMs > _maxDeltaMs) _maxDeltaMs = deltaMs;
            _sumDeltaMs += deltaMs;
            if (deltaMs > _dropThresholdMs)
            {
                _dropCount++;
                if (deltaMs >= DroppedFrameLogThresholdMs)
                {
                    // Offload vers thread pool : jamais d'I/O synchrone sur un thread UI.
                    double logDelta = deltaMs;
                    // The values are copied into locals so the background log shows the values at
                    // the time of the drop, even if the fields change or are reset before it runs.
                    int logCycle = _tickCount;
                    Task.Run(() => PlayerErrorHelper.WriteLogInfo(
                        $"[MARQUEE#{_instanceId}] DROP-SEVERE tick#{logCycle} delta={logDelta:F0}ms"));
                }
            }
        }

        private void ResetCycleStats()
        {
            _tickCount = 0;
            _dropCount = 0;
            _minDeltaMs = double.MaxValue;
            _maxDeltaMs = 0;
            _sumDeltaMs = 0;
            _cycleClock.Restart();
            SnapshotGcCounters();
        }

        private void SnapshotGcCounters()
        {
            if (!ScrollerDiag.Enabled) return;
            _gc0Start = GC.CollectionCount(0);
            _gc1Start = GC.CollectionCount(1);
            _gc2Start = GC.CollectionCount(2);
        }

        private void EmitCycleSummary()
        {
            bool diag = ScrollerDiag.Enabled;
            // Hors mode diag, on n'émet qu'un résumé toutes les 10 min.
            if (!diag && _prodSummaryClock.Elapsed < ProdSummaryInterval) return;

            int ticks = _tickCount;
            int drops = _dropCount;
            // MaxValue means no tick was recorded in this cycle, so 0 is logged instead.
            double minMs = _minDeltaMs == double.MaxValue ? 0 : _minDeltaMs;
            double maxMs = _maxDeltaMs;
            double avgMs = ticks > 0 ? _sumDeltaMs / ticks : 0;
            double fps = avgMs > 0 ? 1000.0 / avgMs : 0;
            double durMs = _cycleClock.Elapsed.TotalMilliseconds;

            // Snapshot avant reset des compteurs, log hors thread UI.
            long cycle = _cycleCount;

            string gcInfo = string.Empty;
            if (diag)
            {
                gcInfo = $" gc(0/1/2)={GC.CollectionCount(0) - _gc0Start}/{GC.CollectionCount(1) - _gc1Start}/{GC.CollectionCount(2) - _gc2Start}";
            }
            int cap = _capFps;
            _prodSummaryClock.Restart();
            Task.Run(() => PlayerErrorHelper.WriteLogInfo(
                $"[MARQUEE#{_instanceId}] SUMMARY mode=raf cycle#{cycle} durMs={durMs:F0} ticks={ticks} drops={drops} " +
                $"dropThr={_dropThresholdMs:F0}ms delta(min/avg/max)={minMs:F1}/{avgMs:F1}/{maxMs:F1}ms fps={fps:F1} " +
                $"cap={cap} capApplique={(cap > 0 ? "oui" : "sans")}{gcInfo}"));
        }

        private void EmitCompositionCycleSummary(double durationSec)
        {
            long cycle = _cycleCount;
            double dur = durationSec;
            double fps = _sampledCompositorFps;
            int frames = _sampledCompositorFrames;
            int cap = _capFps;
            // Résumé prod (10 min) remis à l'horloge avant Tasks.Run
            _prodSummaryClock.Restart();
            // Valeurs snapshotées, I/O log offloadé : jamais d'I/O synchrone sur le thread UI.
            Task.Run(() => PlayerErrorHelper.WriteLogInfo(
                $"[MARQUEE#{_instanceId}] SUMMARY mode=composition cycle#{cycle} durSec={dur:F1} speed={_speed:F0}px/s " +
                $"fps={fps:F1} (compositeur, echantillon {frames} frames/{CompositorSampleSeconds:F0}s) " +
                $"cap={cap} capApplique=non (animation Offset render-thread, UI idle)"));
        }
    }
}
