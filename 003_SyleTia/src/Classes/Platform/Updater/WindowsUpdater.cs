/*
 * Drives Velopack updates on Windows through SquirrelHelper, and every entry point is gated by
 * IsAutoUpdateAllowed. StartPeriodicCheck creates one DispatcherTimer whose ticks call
 * ApplyUpdatesAsync. Stop removes the timer so that a later start can create a new one. The static
 * ProcessingUpdate flag is shared by all instances, so a call made while an update is in progress
 * returns false. A finally block clears the flag whatever the outcome. CheckForUpdatesAsync only
 * records and reports the available version and never installs anything.
 */
using Avalonia.Threading;
using SyleTia.Classes.Abstractions;
using SyleTia.Classes.Helper;
using System;
using System.Runtime.Versioning;
using System.Threading.Tasks;

namespace SyleTia.Classes.Platform.Updater;

/// <summary>
/// Implémentation Windows de IUpdater :
///   - Timer   : DispatcherTimer (thread UI Avalonia)
///   - Update  : Velopack via SquirrelHelper
/// </summary>
[SupportedOSPlatform("windows")]
public sealed class WindowsUpdater : IUpdater
{
    private readonly object _lock = new();
    private DispatcherTimer? _timer;
    
    public string Description => "Velopack + DispatcherTimer (Windows)";
    public event Action<UpdaterProgress>? ProgressChanged;

    public bool IsAutoUpdateAllowed =>
        SquirrelHelper.IsVelopackApp && AppContextParams.AllowAutoUpdateApp;

    public static bool ProcessingUpdate { get; set; } = false;
    public string? AvailableVersion { get; private set; }

    // ── IUpdater ──────────────────────────────────────────────

    public async Task<bool> CheckForUpdatesAsync()
    {
        // Cleared first so that a disallowed, failed or empty check leaves no stale version
        // behind.
        AvailableVersion = null;
        if (!IsAutoUpdateAllowed) return false;
        try
        {
            var version = await SquirrelHelper.GetAvailableVersionAsync()
                                              .ConfigureAwait(false);
            AvailableVersion = string.IsNullOrEmpty(version) ? null : version;
            return version != null;
        }
        catch (Exception ex)
        {
            PlayerErrorHelper.SendError("WindowsUpdater.CheckForUpdatesAsync", ex);
            return false;
        }
    }

    public async Task<bool> ApplyUpdatesAsync()
    {
        if (!IsAutoUpdateAllowed) return false;

        if (ProcessingUpdate)
        {
            PlayerErrorHelper.WriteLogInfo("WindowsUpdater.ApplyUpdatesAsync — déjà en cours, ignoré");
            return false;
        }

        // Set before the first await, so a tick arriving during the update sees it and skips.
        ProcessingUpdate = true;
        try
        {
            var hasUpdate = await SquirrelHelper.HasUpdateAvailable().ConfigureAwait(false);
            if (!hasUpdate)
            {
                PlayerErrorHelper.WriteLogInfo("WindowsUpdater.ApplyUpdatesAsync — aucune update disponible");
                return false;
            }

            // Progress callbacks are relayed to ProgressChanged subscribers on whatever thread
            // SquirrelHelper reports them.
            await SquirrelHelper.DoAsyncUpdate(
                onProgress: p => ProgressChanged?.Invoke(p),
                doRestart: false
            ).ConfigureAwait(false);

            return true;
        }
        catch (Exception ex)
        {
            PlayerErrorHelper.SendError("WindowsUpdater.ApplyUpdatesAsync", ex);
            return false;
        }
        finally
        {
            ProcessingUpdate = false;
        }
    }

    /// <summary>
    /// This platform has no staged-update path, so the method always reports false.
    /// </summary>
    public Task<bool> TryInstallStagedUpdateAsync() => Task.FromResult(false);

    public void StartPeriodicCheck(TimeSpan interval)
    {
        lock (_lock)
        {
            // A second call while a timer exists is ignored, even with a different interval; call
            // Stop first to change it.
            if (_timer != null) return;

            if (!IsAutoUpdateAllowed)
            {
                PlayerErrorHelper.WriteLogInfo("WindowsUpdater.StartPeriodicCheck — IsAutoUpdateAllowed=false, timer non démarré");
                return;
            }

            _timer = new DispatcherTimer(DispatcherPriority.Normal)
            {
                Interval = interval,
            };
            _timer.Tick += OnTimerTick;
            _timer.Start();

            PlayerErrorHelper.WriteLogInfo(
                $"WindowsUpdater started (interval={interval}, {DateTime.UtcNow:O})");
        }
    }

    public void Stop()
    {
        lock (_lock)
        {
            if (_timer == null) return;
            // Errors while stopping or unhooking the timer are swallowed, so the timer reference
            // is still cleared.
            try { _timer.Stop(); _timer.Tick -= OnTimerTick; } catch { }
            _timer = null;
            PlayerErrorHelper.WriteLogInfo($"WindowsUpdater stopped ({DateTime.UtcNow:O})");
        }
    }

    // ── Privé ─────────────────────────────────────────────────

    private async void OnTimerTick(object? sender, EventArgs e)
    {
        // A skipped tick only logs; the timer keeps running and tries again at the next interval.
        if (ProcessingUpdate || !IsAutoUpdateAllowed)
        {
            PlayerErrorHelper.WriteLogInfo(
                $"WindowsUpdater tick skipped {DateTime.UtcNow:O} " +
                $"ProcessingUpdate:{ProcessingUpdate} IsAutoUpdateAllowed:{IsAutoUpdateAllowed}");
            return;
        }
        try
        {
            // The handler is async void, so this try/catch keeps an exception from escaping onto
            // the dispatcher.
            await ApplyUpdatesAsync().ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            PlayerErrorHelper.SendError("WindowsUpdater.OnTimerTick", ex);
        }
    }
}
