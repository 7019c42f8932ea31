/*
 * Monitors a WebView renderer by running a caller-supplied probe on each DispatcherTimer tick. A
 * probe counts as alive only if it finishes within the timeout, without faulting, and returns
 * true. Failures accumulate across ticks and any success resets the count. Reaching the limit
 * stops the timer, reports an error and calls the recovery callback. Calling Start again after
 * that, or after construction, begins monitoring afresh; after Dispose, Start does nothing.
 */
using System;
using System.Threading.Tasks;
using Avalonia.Threading;
using SyleTia.Classes.Helper;

namespace SyleTia.Classes.Platform.Web;

/// <summary>
/// Watchdog "battement de cœur" du renderer WebView : une sonde est lancée à intervalle régulier ;
/// N sondes consécutives KO (timeout/exception/false) = renderer mort/figé → le watchdog s'arrête,
/// signale l'erreur et appelle le callback de récupération.
/// </summary>
internal sealed class WebViewWatchdog : IDisposable
{
    private readonly Func<Task<bool>> _probeAsync;
    private readonly Action _onDead;
    private readonly TimeSpan _interval;
    private readonly TimeSpan _probeTimeout;
    private readonly int _maxConsecutiveFailures;
    private DispatcherTimer? _timer;
    private int _consecutiveFailures;
    /// <summary>
    /// Set while a probe is awaited, so a tick arriving during a slow probe is skipped instead of
    /// overlapping.
    /// </summary>
    private bool _probing;
    private bool _disposed;

    public WebViewWatchdog(Func<Task<bool>> probeAsync, Action onDead, TimeSpan? interval = null,
        TimeSpan? probeTimeout = null, int maxConsecutiveFailures = 3)
    {
        _probeAsync = probeAsync ?? throw new ArgumentNullException(nameof(probeAsync));
        _onDead = onDead ?? throw new ArgumentNullException(nameof(onDead));
        _interval = interval ?? TimeSpan.FromSeconds(30);
        _probeTimeout = probeTimeout ?? TimeSpan.FromSeconds(6);
        // Zero or negative values are clamped to 1, so a single failed probe then triggers
        // recovery.
        _maxConsecutiveFailures = Math.Max(1, maxConsecutiveFailures);
    }

    public void Start()
    {
        // Calling Start twice is a no-op. Restarting after Stop resets the failure count.
        if (_disposed || _timer != null) return;
        _consecutiveFailures = 0;
        _probing = false;
        _timer = new DispatcherTimer(DispatcherPriority.Normal) { Interval = _interval };
        _timer.Tick += OnTick;
        _timer.Start();
    }

    public void Stop()
    {
        if (_timer == null) return;
        _timer.Stop();
        _timer.Tick -= OnTick;
        _timer = null;
    }

    private async void OnTick(object? sender, EventArgs e)
    {
        if (_disposed || _probing) return;
        _probing = true;
        try
        {
            bool alive;
            Task<bool>? probe = null;
            try
            {
                probe = _probeAsync();
                // On timeout, WhenAny returns the delay task, so the probe counts as dead. The
                // probe itself keeps running.
                alive = await Task.WhenAny(probe, Task.Delay(_probeTimeout)).ConfigureAwait(true) == probe
                        && probe.IsCompletedSuccessfully && probe.Result;
            }
            catch { alive = false; } // battement non résolu ou faulté : comptabilisé mort
            // Observes the exception of a probe that faults after being abandoned, so it is not
            // left unobserved.
            if (probe != null) _ = probe.ContinueWith(t => { _ = t.Exception; }, TaskContinuationOptions.OnlyOnFaulted);

            // If Dispose ran during the await, nothing is counted and no recovery is triggered.
            if (_disposed) return;
            if (alive) { _consecutiveFailures = 0; return; }
            _consecutiveFailures++;
            PlayerErrorHelper.WriteLogInfo($"[WEBDOG] battement KO {_consecutiveFailures}/{_maxConsecutiveFailures}");
            // With the defaults, three consecutive failing ticks 30 s apart, each allowed 6 s,
            // declare the renderer dead.
            if (_consecutiveFailures >= _maxConsecutiveFailures)
            {
                // The timer is stopped before the callback, so the callback runs once per Start
                // and ticks do not continue during recovery.
                Stop();
                PlayerErrorHelper.SendError("[WEBDOG] renderer WebView jugé mort/figé → récupération (Reinit)",
                    new Exception("WebView watchdog: heartbeat dead"));
                try { _onDead(); } catch (Exception ex) { PlayerErrorHelper.SendError("[WEBDOG] onDead", ex); }
            }
        }
        finally { _probing = false; }
    }

    public void Dispose()
    {
        if (_disposed) return;
        _disposed = true;
        Stop();
    }
}
