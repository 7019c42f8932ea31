using SyleTia.Classes.Abstractions;
using SyleTia.Classes.Helper;
using SyleTia.Classes.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.Versioning;
using System.Threading;
using System.Threading.Tasks;

namespace SyleTia.Classes.Platform.RustDesk;

/// <summary>
/// Surveille les logs RustDesk pour détecter les événements de connexion.
///
/// Événements détectés :
///   OnConnected          → connexion établie (Latency of / Tested nat type)
///   OnDisconnected       → connexion perdue
///   OnIncomingConnection → create_relay requested
///   OnConnectionClosed   → Connection closed / connection loop exited
/// </summary>
[SupportedOSPlatform("windows")]
public sealed class WindowsRustDeskLogWatcher : IRustDeskLogWatcher
{
    private CancellationTokenSource? _cts;
    private string _currentLogFile = string.Empty;
    private long _lastPosition = 0;

    public bool IsConnected { get; private set; }

    public event Action? OnConnected;
    public event Action? OnDisconnected;
    public event Action? OnIncomingConnection;
    public event Action? OnConnectionClosed;
    public event Action<string>? OnLogLine;

    /// <summary>
    /// Premier fichier de log existant parmi : le CURRENT.log par défaut sous AppData,
    /// le *CURRENT.log le plus récent du même dossier, puis celui du portable.
    /// </summary>
    private static string? FindCurrentLogFile(string? portableExeDir = null)
    {
        var candidates = new List<string>();
        string appDataLogDir = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "RustDesk", "log", "server");

        // The default path goes first, so it wins over a newer *CURRENT.log in the same folder.
        candidates.Add(Path.Combine(appDataLogDir, "rustdesk_rCURRENT.log"));

        if (Directory.Exists(appDataLogDir))
        {
            var latest = Directory.GetFiles(appDataLogDir, "*CURRENT.log", SearchOption.TopDirectoryOnly)
                                  .OrderByDescending(f => File.GetLastWriteTime(f))
                                  .FirstOrDefault();
            if (latest != null)
                candidates.Add(latest);
        }

        if (!string.IsNullOrEmpty(portableExeDir))
            candidates.Add(Path.Combine(portableExeDir, "log", "server", "rustdesk_rCURRENT.log"));

        // Only existing files are returned; null if no candidate exists.
        return candidates.FirstOrDefault(File.Exists);
    }

    public void Start(string? portableExeDir = null)
    {
        // Cancels any earlier loop so only one watch loop runs per instance.
        Stop();
        _cts = new CancellationTokenSource();
        // Fire-and-forget: exceptions thrown before the loop's own catch are not observed here.
        _ = StartAsync(portableExeDir, _cts.Token);
    }

    public void Stop()
    {
        // Cancel comes before Dispose; the token passed to a running loop then reports
        // cancellation.
        _cts?.Cancel();
        _cts?.Dispose();
        _cts = null;
        // Reset without raising OnDisconnected.
        IsConnected = false;
    }

    public void Dispose() => Stop();

    // ── Logique principale ────────────────────────────────────

    private async Task StartAsync(string? portableExeDir, CancellationToken ct)
    {
        bool portableRunning = await RustDeskServiceManager.IsPortableRunningAsync().ConfigureAwait(false);
        if (portableRunning)
            await InitPortableStateAsync(portableExeDir).ConfigureAwait(false);

        await WatchLoopAsync(portableExeDir, ct).ConfigureAwait(false);
    }

    private async Task InitPortableStateAsync(string? portableExeDir)
    {
        try
        {
            var logFile = FindCurrentLogFile(portableExeDir);
            if (logFile == null)
                return;

            // Read with FileShare.ReadWrite because RustDesk keeps writing the log.
            string[] lines = await ReadLinesAsync(logFile).ConfigureAwait(false);

            // L'état initial se calcule sur le contenu intégral du log.
            bool hasConnect = false;
            // The last match wins: a "Failed to connect" after a connect line leaves the state
            // disconnected.
            foreach (string line in lines)
            {
                if (line.Contains("Latency of") || line.Contains("Tested nat type"))
                    hasConnect = true;
                if (line.Contains("Failed to connect"))
                    hasConnect = false;
            }

            _currentLogFile = logFile;
            // La lecture suivante reprend à la fin du fichier.
            _lastPosition = new System.IO.FileInfo(logFile).Length;
            IsConnected = hasConnect;

            if (hasConnect)
                OnConnected?.Invoke();
        }
        catch (Exception ex)
        {
            PlayerErrorHelper.WriteLogError(ex, "InitPortableStateAsync ERROR");
        }
    }

    private async Task<string[]> ReadLinesAsync(string logFile)
    {
        using var stream = new FileStream(logFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        using var reader = new StreamReader(stream, System.Text.Encoding.UTF8);
        string content = await reader.ReadToEndAsync().ConfigureAwait(false);
        return content.Split('\n');
    }

    private async Task WatchLoopAsync(string? portableExeDir, CancellationToken ct)
    {
        while (!ct.IsCancellationRequested)
        {
            try
            {
                bool portableRunning = await RustDeskServiceManager.IsPortableRunningAsync().ConfigureAwait(false);

                // A stopped portable means disconnected, whatever the log says.
                if (!portableRunning && IsConnected)
                {
                    // Le portable est arrêté alors que nous pensions être connectés
                    IsConnected = false;
                    OnDisconnected?.Invoke();
                }
                else if (portableRunning && !IsConnected)
                {
                    // Une connexion établie après le démarrage du watcher est rattrapée ici
                    var currentLog = FindCurrentLogFile(portableExeDir);
                    if (currentLog != null)
                    {
                        var lines = await ReadLinesAsync(currentLog).ConfigureAwait(false);
                        // As in the initial scan, the last match wins: a later "Failed to connect"
                        // leaves the state disconnected.
                        var lastState = lines.LastOrDefault(l => l.Contains("Latency of") || l.Contains("Tested nat type") || l.Contains("Failed to connect"));
                        if (lastState != null && !lastState.Contains("Failed to connect"))
                        {
                            IsConnected = true;
                            OnConnected?.Invoke();
                        }
                    }
                }

                var logFile = FindCurrentLogFile(portableExeDir);
                if (logFile == null)
                {
                    // Waits 3 s when no log exists, then continue skips the 2 s delay below.
                    await Task.Delay(3000, ct).ConfigureAwait(false);
                    continue;
                }

                // Changement de fichier : relecture depuis le début
                if (logFile != _currentLogFile)
                {
                    // A new file is read from the start, so its earlier lines are all processed,
                    // except the first file found while the portable is stopped, read from its end.
                    _lastPosition = string.IsNullOrEmpty(_currentLogFile) && !portableRunning
                        ? new System.IO.FileInfo(logFile).Length
                        : 0L;
                    _currentLogFile = logFile;
                }

                await ReadNewLinesAsync(logFile, ct).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                // Cancellation through the delays below ends the loop; the delay at the end of the
                // loop is outside the try.
                break;
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.WriteLogInfo("WatchLoopAsync ERROR " + ex.Message);
            }

            await Task.Delay(2000, ct).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Vérifie si RustDesk est connecté au serveur rendezvous
    /// en scannant les connexions TCP actives sur le port 21116.
    /// </summary>
    public static bool IsConnectedToRendezvous()
    {
        try
        {
            // Only established TCP connections to remote port 21116 count; any failure gives
            // false.
            return IPGlobalProperties.GetIPGlobalProperties()
                .GetActiveTcpConnections()
                .Any(c => c.RemoteEndPoint.Port == 21116
                       && c.State == TcpState.Established);
        }
        catch
        {
            return false;
        }
    }

    private async Task ReadNewLinesAsync(string logFile, CancellationToken ct)
    {
        try
        {
            using var fs = new FileStream(logFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

            // A position past the end means truncation or replacement, so the whole file is read
            // again.
            if (_lastPosition > fs.Length)
                _lastPosition = 0;   // le fichier a été tronqué ou remplacé

            fs.Seek(_lastPosition, SeekOrigin.Begin);

            using var reader = new StreamReader(fs);
            string? line;
            while ((line = await reader.ReadLineAsync().ConfigureAwait(false)) != null)
            {
                // Lines read before cancellation are still processed and the position is saved.
                if (ct.IsCancellationRequested) break;
                ProcessLine(line);
            }
            // The next read picks up here.
            _lastPosition = fs.Position;
        }
        catch (Exception ex)
        {
            PlayerErrorHelper.WriteLogInfo($"ReadNewLinesAsync — fichier verrouillé : {ex.Message}");
        }
    }

    /// <summary>
    /// One line can raise several events; the checks are independent, and the order puts a
    /// disconnect before a connect.
    /// </summary>
    private void ProcessLine(string line)
    {
        if (string.IsNullOrWhiteSpace(line))
            return;

        // Le serveur annonce qu'un create_relay arrive
        if (line.Contains("create_relay requested"))
        {
            OnIncomingConnection?.Invoke();
        }

        // Connexion fermée par le client (technicien a terminé)
        if (line.Contains("Connection closed") || line.Contains("connection loop exited"))
        {
            OnConnectionClosed?.Invoke();
        }

        // Connexion perdue
        if (line.Contains("Failed to connect") && IsConnected)
        {
            IsConnected = false;
            OnDisconnected?.Invoke();
        }

        // Connexion établie
        if (line.Contains("Latency of") || line.Contains("Tested nat type"))
        {
            // Connect lines raise OnConnected only on a change of state, so repeated lines do not
            // fire it again.
            if (!IsConnected)
            {
                IsConnected = true;
                OnConnected?.Invoke();
            }
        }
    }
}
