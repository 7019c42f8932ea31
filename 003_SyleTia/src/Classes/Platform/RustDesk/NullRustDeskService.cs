/*
 * Inert RustDesk service: it always reports not running and raises none of its events. Every
 * operation returns an already completed task without touching the installer, password, access
 * mode or API.
 */
using LorsaRo.Enums.RustDesk;
using SyleTia.Classes.Abstractions;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace SyleTia.Classes.Platform.RustDesk;

/// <summary>
/// No-op service — utilisé sur plateformes non-Windows sans support RustDesk.
/// </summary>
public sealed class NullRustDeskService : IRustDeskService
{
    public bool IsRunning => false;

    public event Action<string>? OnStatusChanged;
    public event Action<string, string>? OnInstallCompleted;
    public event Action<string>? OnError;
    public event Action<InstallMode>? OnInstallModeDetected;

    /// <summary>
    /// All arguments, including the cancellation token, are ignored, so an awaited call finishes at
    /// once and never cancels.
    /// </summary>
    public Task InstallAsync(string installerPath, string? permanentPassword = null, CancellationToken ct = default) => Task.CompletedTask;
    public Task StartPortableAsync() => Task.CompletedTask;
    public Task StopPortableAsync() => Task.CompletedTask;
    public Task RestartPortableAsync() => Task.CompletedTask;
    public Task EnsurePortableRunningAsync() => Task.CompletedTask;
    public Task WriteTomlAsync(RemoteAccessMode? accessMode = null) => Task.CompletedTask;
    public Task ApplyPasswordAsync(string? password = null) => Task.CompletedTask;
    public Task SetAccessModeAsync(RemoteAccessMode mode) => Task.CompletedTask;
    public Task RegisterToApiAsync(string? id = null, string? password = null) => Task.CompletedTask;
    /// <summary>
    /// KeepOnLine also completes immediately, so a caller that awaits it as a long-running loop
    /// returns straight away.
    /// </summary>
    public Task KeepOnLine(CancellationToken ct = default) => Task.CompletedTask;
}
