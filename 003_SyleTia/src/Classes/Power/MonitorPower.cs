/*
 * Switches the display off, to standby or back on, and holds or releases system sleep and
 * away-mode power requests. On Android the screen work goes through static hooks set from outside,
 * with a static flag recording an off so that turning on only wakes the screen after one. On
 * Windows it sends WM_SYSCOMMAND with SC_MONITORPOWER to the main Avalonia window and nudges the
 * mouse to wake the screen. On other platforms the screen methods do nothing and report success.
 * The away-mode handle is static: DisableAwayMode releases what EnableAwayMode created.
 */
using LorsaRo.Enums.Monitor;
using LorsaRo.Models.Shared;
using SyleTia.Classes.Helper;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace SyleTia.Classes.Power
{
    public class MonitorPower
    {
        // --- Windows API constants ---
        private const uint ES_CONTINUOUS = 0x80000000;
        private const uint ES_SYSTEM_REQUIRED = 0x00000001;
        private const uint ES_DISPLAY_REQUIRED = 0x00000002;

        // PowerRequest (kernel32) — contexte simple (raison sous forme de texte) passé à PowerCreateRequest.
        private const uint POWER_REQUEST_CONTEXT_VERSION = 0;
        private const uint POWER_REQUEST_CONTEXT_SIMPLE_STRING = 0x00000001;

        // PowerRequestType (winnt.h) : PowerRequestAwayModeRequired (2) — le système reste en away-mode
        // et la carte réseau reste active (heartbeats).
        private const int PowerRequestAwayModeRequired = 2;

        // Handle obtenu via PowerCreateRequest.
        private static IntPtr _powerRequest = IntPtr.Zero;

        /// <summary>
        /// Shared by every instance: NotSpecified means the screen is treated as on, FullOff that
        /// the off hook last ran without throwing. Only the Android branches read or write it.
        /// </summary>
        private static MonitorState _androidMonitorState = MonitorState.NotSpecified;

        public MonitorPower() { }

        /// <summary>
        /// Per-instance record of the last state passed to SetMonitorState; only the Windows path
        /// updates it, and it is set before SendMessage, so it changes even if the message has no
        /// effect.
        /// </summary>
        public MonitorState AppMonitorState { get; set; } = MonitorState.NotSpecified;

        /// <summary>
        /// Extinction / rallumage de l'écran sur Android.
        /// </summary>
        public static Action AndroidTurnOffHook { get; set; }
        public static Action AndroidTurnOnHook { get; set; }

        /// <summary>
        /// true tant qu'une tâche doit se terminer avant l'extinction : TurnOFFMonitor s'y retarde d'un tour.
        /// </summary>
        public static Func<bool> AndroidBeforeTurnOffHook { get; set; }

        /// <summary>
        /// On Android this returns true whatever the hook does; on Windows it returns false only
        /// when the mouse calls throw, because SetMonitorState catches its own errors.
        /// </summary>
        public async Task<bool> TurnOnMonitorAsync()
        {
            if (OperatingSystem.IsAndroid())
            {
                try
                {
                    // Skipping the hook while the state is NotSpecified means only the first call
                    // after an off wakes the screen. If the hook throws, the state stays FullOff
                    // and the next call tries again.
                    if (_androidMonitorState != MonitorState.NotSpecified)
                    {
                        AndroidTurnOnHook?.Invoke();
                        _androidMonitorState = MonitorState.NotSpecified;
                        PlayerErrorHelper.WriteLogInfo("[MonitorPower] Android TurnOn → écran réveillé (transition OFF→ON)");
                    }
                }
                catch (Exception ex)
                {
                    PlayerErrorHelper.SendError("[MonitorPower] Android TurnOn hook failed", ex);
                }
                return true;
            }
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                return true;

            bool result = true;

            try
            {
                // The NotSpecified state goes to the window first. Then the cursor moves one pixel
                // down and, 40 ms later, one pixel back up, so it ends where it started.
                SetMonitorState(MonitorState.NotSpecified);
                mouse_event(MOUSEEVENTF_MOVE, 0, 1, 0, UIntPtr.Zero);
                await Task.Delay(TimeSpan.FromMilliseconds(40));
                mouse_event(MOUSEEVENTF_MOVE, 0, -1, 0, UIntPtr.Zero);
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Éteindre l'écran (Android et Windows).
        /// </summary>
        public bool TurnOFFMonitor()
        {
            if (OperatingSystem.IsAndroid())
            {
                try
                {
                    // This check comes before the defer and off hooks, so neither runs while the
                    // restart wake is active and the state flag is left unchanged.
                    if (ScreenWakeBeforeRestart.IsRestartWakeActive)
                    {
                        // Redemarrage en cours : l'ecran doit rester allumé
                        PlayerErrorHelper.WriteLogInfo("[MonitorPower] Android TurnOff ignoré : redémarrage en cours (écran rallumé pour redémarrer, A-AVA-301)");
                    }
                    else
                    {
                        // The before-off hook is asked only while the screen is treated as on.
                        // When it returns true, the call just logs and leaves the state as it is,
                        // so the next call asks again. A null hook counts as false, and the screen
                        // goes off at once. Once the state is FullOff, later calls skip the hook
                        // and run the off hook again.
                        if (_androidMonitorState == MonitorState.NotSpecified && (AndroidBeforeTurnOffHook?.Invoke() ?? false))
                        {
                            PlayerErrorHelper.WriteLogInfo("[MonitorPower] Android TurnOff différé d'un tick (tâche avant extinction en cours)");
                        }
                        else
                        {
                            // The state is set only after the hook returns, so a throwing hook
                            // leaves it NotSpecified and TurnOnMonitorAsync will not call the on
                            // hook.
                            AndroidTurnOffHook?.Invoke();
                            _androidMonitorState = MonitorState.FullOff;
                        }
                    }
                }
                catch (Exception ex)
                {
                    PlayerErrorHelper.SendError("[MonitorPower] Android TurnOff hook failed", ex);
                }
                // Android reports success here in every case; failures surface only through
                // SendError.
                return true;
            }
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                return true;

            return SetMonitorState(MonitorState.FullOff); // убираем изображение, но работают динамик и индикатор
        }

        /// <summary>
        /// Mettre l'écran en veille (mode standby).
        /// </summary>
        public bool TurnSTANDBYMonitor()
        {
            // Standby has no Android branch: on every platform other than Windows this returns
            // true without doing anything.
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                return true;

            return SetMonitorState(MonitorState.Standby);
        }

        /// <summary>
        /// Empêche la mise en veille du système et l'extinction de l'écran (Windows : SetThreadExecutionState).
        /// </summary>
        public static void DisableScreenSaver()
        {
            // Windows guard — no PInvoke sur Android
            if (!OperatingSystem.IsWindows())
                return;

            try
            {
                // With ES_CONTINUOUS the system and display flags stay in force until another
                // SetThreadExecutionState call replaces them, which is what ScreenSaverNormal
                // does.
                SetThreadExecutionState(ES_CONTINUOUS | ES_SYSTEM_REQUIRED | ES_DISPLAY_REQUIRED);
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("DisableScreenSaver Exception", ex);
            }
        }

        /// <summary>
        /// Rétablit le comportement normal de mise en veille.
        /// </summary>
        public static void ScreenSaverNormal()
        {
            // Windows guard — no PInvoke sur Android
            if (!OperatingSystem.IsWindows())
                return;

            try
            {
                // Passing ES_CONTINUOUS alone clears the system and display flags set by
                // DisableScreenSaver.
                SetThreadExecutionState(ES_CONTINUOUS);
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("ScreenSaverNormal Exception", ex);
            }
        }

        /// <summary>
        /// Pose une PowerRequest away-mode (idempotent) : le système garde le réseau actif pour les heartbeats.
        /// </summary>
        public static void EnableAwayMode()
        {
            if (!OperatingSystem.IsWindows())
                return;

            try
            {
                // A non-zero handle means a request already exists, so repeated calls return
                // without creating another one.
                if (_powerRequest != IntPtr.Zero)
                    return;

                POWER_REQUEST_CONTEXT context = new POWER_REQUEST_CONTEXT
                {
                    Version = POWER_REQUEST_CONTEXT_VERSION,
                    Flags = POWER_REQUEST_CONTEXT_SIMPLE_STRING,
                    SimpleReasonString = "BrataVex heartbeat actif - maintien reseau requis"
                };

                // The handle is stored as soon as it is created; from then on the non-zero check
                // above decides whether EnableAwayMode does anything.
                _powerRequest = PowerCreateRequest(ref context);

                if (_powerRequest == IntPtr.Zero)
                {
                    PlayerErrorHelper.SendError("EnableAwayMode - PowerCreateRequest a retourné un handle nul");
                    return;
                }

                // The same request type is passed again in DisableAwayMode, so both calls target
                // one request type on this handle.
                if (!PowerSetRequest(_powerRequest, PowerRequestAwayModeRequired))
                {
                    PlayerErrorHelper.SendError("EnableAwayMode - PowerSetRequest a échoué");
                }
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("EnableAwayMode Exception", ex);
            }
        }

        /// <summary>
        /// Libère la PowerRequest away-mode (idempotent).
        /// </summary>
        public static void DisableAwayMode()
        {
            if (!OperatingSystem.IsWindows())
                return;

            try
            {
                // Clearing the request and zeroing the handle make a second call do nothing and
                // let EnableAwayMode create a new request.
                if (_powerRequest != IntPtr.Zero)
                {
                    PowerClearRequest(_powerRequest, PowerRequestAwayModeRequired);
                    _powerRequest = IntPtr.Zero;
                }
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("DisableAwayMode Exception", ex);
            }
        }


        // ===== SendMessage(fenêtre principale, WM_SYSCOMMAND, SC_MONITORPOWER) =====
        private bool SetMonitorState(MonitorState state)
        {
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                return true;

            try
            {
                // Without a main window nothing is sent and AppMonitorState is left as is, yet the
                // method returns true; false comes only from an exception, such as a failed handle
                // lookup.
                var mainwindow = WindowHelper.GetMainWindow() as MainWindow; // get MainWindow of Avalonia
                if (mainwindow != null)
                {
                    IntPtr hwnd = mainwindow.TryGetPlatformHandle().Handle;

                    AppMonitorState = state;
                    // The MonitorState value is cast to int and passed as lParam, so the enum's
                    // numeric values are what the window receives.
                    SendMessage(hwnd, WM_SYSCOMMAND, SC_MONITORPOWER, (int)state);

                    return true;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        private static int SC_MONITORPOWER = 0xF170;
        private static uint WM_SYSCOMMAND = 0x0112;

        [DllImport("kernel32.dll")]
        private static extern uint SetThreadExecutionState(uint esFlags);

        // PowerRequest (kernel32) — POWER_REQUEST_CONTEXT mirror (winnt.h):
        //   DWORD Version;            // POWER_REQUEST_CONTEXT_VERSION_* (latest=0)
        //   DWORD Flags;              // POWER_REQUEST_CONTEXT_* (Simple=0x1, Detailed=0x2)
        //   PWSTR SimpleReasonString; // POWER_REQUEST_CONTEXT_SIMPLE_STRING
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct POWER_REQUEST_CONTEXT
        {
            public uint Version;
            public uint Flags;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string SimpleReasonString;
        }

        [DllImport("kernel32.dll")]
        private static extern IntPtr PowerCreateRequest(ref POWER_REQUEST_CONTEXT context);

        [DllImport("kernel32.dll")]
        private static extern bool PowerSetRequest(IntPtr PowerRequest, int RequestType);

        [DllImport("kernel32.dll")]
        private static extern bool PowerClearRequest(IntPtr PowerRequest, int RequestType);

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Used only by TurnOnMonitorAsync, with MOUSEEVENTF_MOVE and relative offsets.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern void mouse_event(int dwFlags, int dx, int dy, int dwData, UIntPtr dwExtraInfo);
        private static int MOUSEEVENTF_MOVE = 0x0001;
    }
}
