using System;
using System.Diagnostics;
using System.Threading.Tasks;
using SyleTia.Classes.Helper;

namespace SyleTia.Classes.Power
{
    /// <summary>
    /// App-owned device power helpers:
    /// - reboot: optional Android hook,
    /// - reboot/logoff/shutdown: Windows (shutdown.exe),
    /// - last reboot time: computed from the system uptime.
    /// </summary>
    public class UCPower
    {
        /// <summary>
        /// Android reboot callback. Return true when the platform accepted
        /// the reboot request.
        /// </summary>
        public static Func<bool>? AndroidRebootHook { get; set; }

        /// <summary>
        /// Reboots the device via the platform mechanism, when one exposes it.
        /// Android: result of <see cref="AndroidRebootHook"/> (false when no hook is set).
        /// Windows: delayed forced reboot.
        /// </summary>
        /// <returns>true when a reboot was issued, false otherwise.</returns>
        public bool TryRebootDevice()
        {
            // Android is checked first; on any platform other than Android or Windows no reboot is
            // issued and false is returned.
            if (OperatingSystem.IsAndroid())
            {
                bool hookArmed = AndroidRebootHook is not null;
                PlayerErrorHelper.WriteLogInfo($"[RebootDiag] UCPower.TryRebootDevice Android — AndroidRebootHook armé={hookArmed}");
                // With no hook set, false is returned and nothing is attempted.
                return AndroidRebootHook?.Invoke() ?? false;
            }

            if (OperatingSystem.IsWindows())
            {
                RestartWindows();
                // True only means the shutdown command was launched; its outcome is not awaited or
                // checked.
                return true;
            }

            return false;
        }

        /// <summary>Issues a Windows reboot (delayed).</summary>
        public void RestartWindows()
        {
            // Forced reboot after a 10 s delay; -f closes running applications without prompting.
            StartShutDown("-f -r -t 10");
        }

        /// <summary>Issues a Windows logoff.</summary>
        public void LogOffWindows()
        {
            StartShutDown("-l");
        }

        /// <summary>Issues a Windows shutdown.</summary>
        public void ShutWindows()
        {
            // Forced shutdown after a 5 s delay.
            StartShutDown("-f -s -t 5");
        }

        private void StartShutDown(string param)
        {
            // The command goes through cmd /C, so param is part of a shell command line and must
            // only come from the fixed strings above.
            Process.Start(new ProcessStartInfo
            {
                FileName = "cmd",
                WindowStyle = ProcessWindowStyle.Hidden,
                Arguments = "/C shutdown " + param
            });
        }

        /// <summary>
        /// Asynchronously approximates the last reboot time from elapsed uptime.
        /// </summary>
        public Task<DateTime> GetLastRebootTimeAsync()
        {
            return Task.Run(() => GetLastRebootTime());
        }

        /// <summary>
        /// Computes the last reboot/power-on time from the elapsed uptime.
        /// </summary>
        public DateTime GetLastRebootTime()
        {
            try
            {
                // TickCount64 is milliseconds since system start, so the result is a UTC time,
                // e.g. 3 600 000 ms of uptime gives one hour before now.
                return DateTime.UtcNow - TimeSpan.FromMilliseconds(Environment.TickCount64);
            }
            catch
            {
                return DateTime.UtcNow;
            }
        }
    }
}
