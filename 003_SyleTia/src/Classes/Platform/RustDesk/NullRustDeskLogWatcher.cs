/*
 * Inert log watcher: it always reports not connected, never raises its events, and its start, stop
 * and dispose calls do nothing.
 */
using SyleTia.Classes.Abstractions;
using System;

namespace SyleTia.Classes.Platform.RustDesk;

/// <summary>
/// No-op watcher — utilisé sur plateformes non-Windows sans support RustDesk.
/// </summary>
public sealed class NullRustDeskLogWatcher : IRustDeskLogWatcher
{
    public bool IsConnected => false;

    public event Action? OnConnected;
    public event Action? OnDisconnected;
    public event Action? OnIncomingConnection;
    public event Action? OnConnectionClosed;
    public event Action<string>? OnLogLine;

    /// <summary>
    /// The portable directory argument is ignored, and calling Start repeatedly or after Dispose
    /// has no effect.
    /// </summary>
    public void Start(string? portableExeDir = null) { }
    public void Stop() { }
    public void Dispose() { }
}
