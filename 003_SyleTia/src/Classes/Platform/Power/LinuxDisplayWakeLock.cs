using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.Versioning;
using System.Text.RegularExpressions;
using SyleTia.Classes.Abstractions;
using SyleTia.Classes.Helper;

namespace SyleTia.Classes.Platform.Power
{
    /// <summary>
    /// Linux implementation of <see cref="IDisplayWakeLock"/>, with the two mechanisms a kiosk
    /// session may have:
    ///   - logind : an idle/sleep inhibitor held by a child <c>systemd-inhibit … tail --pid</c>
    ///     (honoured by desktop sessions and their screen blankers), which ends with the player
    ///     even when it crashes ;
    ///   - X11    : the X server's own screen saver and DPMS turned off with <c>xset</c>, and put
    ///     back as they were on release.
    /// Each mechanism is used only where its tool and service are present.
    /// </summary>
    [SupportedOSPlatform("linux")]
    public sealed class LinuxDisplayWakeLock : IDisplayWakeLock
    {
        /// <summary>Délai laissé à systemd-inhibit pour échouer (logind absent) avant de le tenir pour actif.</summary>
        private static readonly TimeSpan InhibitorStartCheck = TimeSpan.FromMilliseconds(500);

        /// <summary>Durée maximale d'un appel à xset.</summary>
        private const int XsetTimeoutMs = 5000;

        private readonly object _lock = new();
        private bool _acquired;

        /// <summary>Child process holding the logind inhibitor; null when none is held.</summary>
        private Process? _inhibitor;

        /// <summary>
        /// xset arguments that put back the screen saver and DPMS state found before Acquire;
        /// null when X11 blanking was not touched.
        /// </summary>
        private List<string[]>? _xsetRestore;

        public string Description
        {
            get
            {
                lock (_lock)
                {
                    var parts = new List<string>();
                    if (_inhibitor != null) parts.Add("systemd-inhibit idle:sleep");
                    if (_xsetRestore != null) parts.Add("xset s off -dpms (X11)");
                    if (parts.Count > 0) return string.Join(" + ", parts) + " (Linux)";
                    return _acquired
                        ? "Aucun mécanisme disponible (ni systemd-inhibit/logind, ni xset/X11)"
                        : "systemd-inhibit / xset (Linux, non posé)";
                }
            }
        }

        public void Acquire()
        {
            lock (_lock)
            {
                if (_acquired) return;
                _inhibitor = StartInhibitor();
                _xsetRestore = DisableX11Blanking();
                // Marked acquired even when no mechanism worked, so Release stays a no-op and a
                // second Acquire does not retry tools already found missing.
                _acquired = true;
                PlayerErrorHelper.WriteLogInfo("LinuxDisplayWakeLock acquired — inhibitor=" + (_inhibitor != null)
                    + " x11=" + (_xsetRestore != null));
            }
        }

        public void Release()
        {
            lock (_lock)
            {
                if (!_acquired) return;
                _acquired = false;

                var inhibitor = _inhibitor;
                _inhibitor = null;
                if (inhibitor != null)
                {
                    // Ending the child drops the logind inhibitor it holds.
                    try
                    {
                        if (!inhibitor.HasExited) inhibitor.Kill(entireProcessTree: true);
                    }
                    catch (Exception ex)
                    {
                        PlayerErrorHelper.WriteLogError("LinuxDisplayWakeLock.Release systemd-inhibit", ex);
                    }
                    finally
                    {
                        inhibitor.Dispose();
                    }
                }

                var restore = _xsetRestore;
                _xsetRestore = null;
                if (restore != null)
                {
                    foreach (var args in restore)
                    {
                        RunXset(args, out _);
                    }
                }

                PlayerErrorHelper.WriteLogInfo("LinuxDisplayWakeLock released");
            }
        }

        /// <summary>
        /// Starts <c>systemd-inhibit --what=idle:sleep --mode=block … tail --pid=&lt;player&gt; -f /dev/null</c>:
        /// the inhibitor lasts as long as the player process. Returns null when a tool is missing or
        /// systemd-inhibit exits at once (no logind / no system bus).
        /// </summary>
        private static Process? StartInhibitor()
        {
            string? inhibit = FindOnPath("systemd-inhibit");
            string? tail = FindOnPath("tail");
            if (inhibit == null || tail == null)
            {
                PlayerErrorHelper.WriteLogInfo("LinuxDisplayWakeLock — systemd-inhibit introuvable, inhibiteur logind non posé");
                return null;
            }

            try
            {
                var psi = new ProcessStartInfo(inhibit)
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true,
                };
                psi.ArgumentList.Add("--what=idle:sleep");
                psi.ArgumentList.Add("--mode=block");
                psi.ArgumentList.Add("--who=" + PlayerAppHelper.GetAppName);
                psi.ArgumentList.Add("--why=Affichage du player en cours");
                // tail --pid stops when the player is gone, so a crash cannot leave the
                // inhibitor behind.
                psi.ArgumentList.Add(tail);
                psi.ArgumentList.Add("--pid=" + Environment.ProcessId);
                psi.ArgumentList.Add("-f");
                psi.ArgumentList.Add("/dev/null");

                var process = Process.Start(psi);
                if (process == null) return null;

                // A missing logind makes systemd-inhibit fail right away; a running child means the
                // inhibitor is held.
                if (process.WaitForExit((int)InhibitorStartCheck.TotalMilliseconds))
                {
                    string err = process.StandardError.ReadToEnd().Trim();
                    PlayerErrorHelper.WriteLogInfo($"LinuxDisplayWakeLock — systemd-inhibit refusé (code {process.ExitCode}) : {err}");
                    process.Dispose();
                    return null;
                }
                return process;
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.WriteLogError("LinuxDisplayWakeLock systemd-inhibit", ex);
                return null;
            }
        }

        /// <summary>
        /// Reads the X server's screen saver and DPMS state with <c>xset q</c>, then turns both
        /// off. Returns the xset calls that restore the state read, or null when there is no X
        /// display or no xset.
        /// </summary>
        private static List<string[]>? DisableX11Blanking()
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
            {
                return null;
            }
            if (FindOnPath("xset") == null)
            {
                PlayerErrorHelper.WriteLogInfo("LinuxDisplayWakeLock — xset introuvable, économiseur X11 non désactivé");
                return null;
            }
            if (!RunXset(new[] { "q" }, out string state))
            {
                return null;
            }

            var restore = new List<string[]>();
            var saver = Regex.Match(state, @"timeout:\s*(\d+)\s+cycle:\s*(\d+)");
            if (saver.Success)
            {
                restore.Add(new[] { "s", saver.Groups[1].Value, saver.Groups[2].Value });
            }
            bool hasDpms = state.Contains("DPMS is ", StringComparison.Ordinal);
            if (hasDpms)
            {
                restore.Add(new[] { state.Contains("DPMS is Enabled", StringComparison.Ordinal) ? "+dpms" : "-dpms" });
            }

            RunXset(new[] { "s", "off" }, out _);
            if (hasDpms)
            {
                RunXset(new[] { "-dpms" }, out _);
            }
            return restore;
        }

        private static bool RunXset(string[] args, out string output)
        {
            output = string.Empty;
            string? xset = FindOnPath("xset");
            if (xset == null) return false;
            try
            {
                var psi = new ProcessStartInfo(xset)
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true,
                };
                foreach (var a in args) psi.ArgumentList.Add(a);

                using var p = Process.Start(psi);
                if (p == null) return false;
                var outTask = p.StandardOutput.ReadToEndAsync();
                var errTask = p.StandardError.ReadToEndAsync();
                if (!p.WaitForExit(XsetTimeoutMs))
                {
                    try { p.Kill(); } catch { }
                    PlayerErrorHelper.WriteLogInfo("LinuxDisplayWakeLock — xset " + string.Join(" ", args) + " : timeout");
                    return false;
                }
                output = outTask.GetAwaiter().GetResult();
                if (p.ExitCode != 0)
                {
                    PlayerErrorHelper.WriteLogInfo($"LinuxDisplayWakeLock — xset {string.Join(" ", args)} : code {p.ExitCode} {errTask.GetAwaiter().GetResult().Trim()}");
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.WriteLogError("LinuxDisplayWakeLock xset " + string.Join(" ", args), ex);
                return false;
            }
        }

        /// <summary>Full path of <paramref name="tool"/> in PATH, null when absent.</summary>
        private static string? FindOnPath(string tool)
        {
            string path = Environment.GetEnvironmentVariable("PATH") ?? string.Empty;
            foreach (var dir in path.Split(Path.PathSeparator, StringSplitOptions.RemoveEmptyEntries))
            {
                string candidate = Path.Combine(dir, tool);
                if (File.Exists(candidate)) return candidate;
            }
            return null;
        }
    }
}
