using LorsaRo.Enums.RustDesk;
using SyleTia.Classes.Abstractions;
using SyleTia.Classes.Helper;
using SyleTia.Classes.Services;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.Versioning;

namespace SyleTia.Classes.Platform.RustDesk;

[SupportedOSPlatform("windows")]
public sealed class WindowsRustDeskService : IRustDeskService
{
    private static readonly string RustDeskInstallDir =
        Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "RustDeskPortable");
    private static readonly string RustDeskExe =
        Path.Combine(RustDeskInstallDir, "rustdesk.exe");

    /// <summary>
    /// This constant is not read anywhere in this class.
    /// </summary>
    private const int    PortableProcessCount = 1;

    private static readonly string RustDeskRunDir =
        Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "rustdesk");

        // Le modèle portable écrit la config RustDesk dans %APPDATA%\RustDesk\config\RustDesk.toml
        private static readonly string TomlUserPath =
        Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
            "RustDesk", "config", "RustDesk2.toml");
    /// <summary>
    /// RustDesk.toml holds the password written by ApplyPasswordAsync. TomlUserPath,
    /// RustDesk2.toml, holds the server options.
    /// </summary>
    private static readonly string TomlMachinePath =
        Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
            "RustDesk", "config", "RustDesk.toml");

        private readonly string _serverHost;
        private readonly string _serverKey;
        private readonly string _apiEndpoint;
        private readonly string _immatDevice;

        // Suivi des rustdesk.exe tiers (journalisés une seule fois par PID)
        private static readonly HashSet<int> _loggedThirdPartyPids = new HashSet<int>();
        private static readonly object _thirdPartyLock = new object();

        // 1 tant que la requête WMI échoue (évite de répéter la trace à chaque appel)
        private static int _ownProcessesQueryFailing;

        public WindowsRustDeskService(string serverHost, string serverKey,
            string apiEndpoint, string immatDevice)
        {
            _serverHost   = serverHost;
            _serverKey    = serverKey;
            _apiEndpoint  = apiEndpoint;
            _immatDevice  = immatDevice;
        }

        // ── Events ────────────────────────────────────────────────


        public event Action<string>? OnStatusChanged;
        public event Action<string, string>? OnInstallCompleted; // (ID, password)
        public event Action<string>? OnError;
        public event Action<InstallMode>? OnInstallModeDetected;

        /// <summary>
        /// This property queries WMI on every read, synchronously.
        /// </summary>
        public bool IsRunning => IsPortableRunningSync();

        // Log uniquement sur transition de l'état du heartbeat (KeepOnLine).
        private bool _heartbeatSuspended;

        [DllImport("user32.dll")]
        private static extern int GetSystemMetrics(int nIndex);
        private const int SM_CXSCREEN = 0;
        private const int SM_CYSCREEN = 1;

        internal static string? ExePathInternal => RustDeskExe;

        // ── Processus RustDesk de l'app ────────────────────────────────────

        private static bool IsPortableRunningSync() =>
            GetOwnRustDeskProcesses().Count >= 1;

        public static async Task<bool> IsPortableRunningAsync() =>
            (await GetOwnRustDeskProcessesAsync().ConfigureAwait(false)).Count >= 1;

        private static Task<List<(int Pid, string Cmd)>> GetOwnRustDeskProcessesAsync() =>
            Task.Run(() => GetOwnRustDeskProcesses());

        /// <summary>
        /// Liste les rustdesk.exe lancés depuis les dossiers de l'app (PID, ligne de commande en minuscules).
        /// Les rustdesk.exe d'un autre chemin sont ignorés et journalisés une seule fois par processus.
        /// </summary>
        private static List<(int Pid, string Cmd)> GetOwnRustDeskProcesses()
        {
            var result     = new List<(int Pid, string Cmd)>();
            var thirdParty = new HashSet<int>();
            try
            {
                using var searcher = new ManagementObjectSearcher(
                    "SELECT ProcessId, ExecutablePath, CommandLine FROM Win32_Process WHERE Name='rustdesk.exe'");
                foreach (ManagementObject mo in searcher.Get())
                {
                    string exePath = mo["ExecutablePath"] as string ?? "";
                    // WMI returns ProcessId as uint. The cast through uint unboxes it before
                    // converting to int.
                    int pid = (int)(uint)mo["ProcessId"];
                    // Only an executable under the install or run folder counts as the app's own.
                    // Others are reported once and then never stopped or counted.
                    if (!RustDeskOwnership.IsOwnExecutable(exePath, new[] { RustDeskInstallDir, RustDeskRunDir }))
                    {
                        thirdParty.Add(pid);
                        LogThirdPartyOnce(pid, exePath);
                    }
                    else
                    {
                        // The command line is lowercased here so that callers can match flags such
                        // as "--server" with a plain Contains.
                        string cmd = (mo["CommandLine"] as string ?? "").ToLowerInvariant();
                        result.Add((pid, cmd));
                    }
                }
                ForgetVanishedThirdParty(thirdParty);
                // The flag is reset on every success and set on every failure. The Exchange result
                // logs only the change between failing and working, so a WMI query that keeps
                // failing is logged once.
                if (Interlocked.Exchange(ref _ownProcessesQueryFailing, 0) == 1)
                    PlayerErrorHelper.WriteLogInfo("GetOwnRustDeskProcesses : requête WMI de nouveau opérationnelle.");
            }
            catch (Exception ex)
            {
                if (Interlocked.Exchange(ref _ownProcessesQueryFailing, 1) == 0)
                    PlayerErrorHelper.WriteLogError("GetOwnRustDeskProcesses : échec de la requête WMI (traces suivantes muettes jusqu'au retour à la normale)", ex);
            }
            return result;
        }

        private static void LogThirdPartyOnce(int pid, string exePath)
        {
            if (MarkThirdPartySeen(pid))
                PlayerErrorHelper.WriteLogInfo($"GetOwnRustDeskProcesses — ignoré (chemin tiers) pid={pid} exe={exePath} (nommé une seule fois par processus)");
        }

        internal static bool MarkThirdPartySeen(int pid)
        {
            lock (_thirdPartyLock)
            {
                return _loggedThirdPartyPids.Add(pid);
            }
        }

        internal static void ForgetVanishedThirdParty(HashSet<int> stillPresent)
        {
            lock (_thirdPartyLock)
            {
                // Drops recorded PIDs that are no longer running, so the set does not grow and a
                // reused PID is logged again.
                _loggedThirdPartyPids.IntersectWith(stillPresent);
            }
        }

        internal static string? FindInstallerInternal(string? baseDir = null)
        {
            var root = baseDir ?? AppDomain.CurrentDomain.BaseDirectory;
            // Folders are searched from the most specific to the root, and the first match wins.
            // Inside a folder, GetFiles order decides which of several rustdesk*.exe files is
            // taken.
            string[] dirs =
            {
                Path.Combine(root, "Resources", "rustdesk", "win"),
                Path.Combine(root, "Resources", "rustdesk"),
                Path.Combine(root, "Resources"),
                root,
            };
            foreach (var d in dirs)
            {
                if (!Directory.Exists(d)) continue;
                var found = Directory.GetFiles(d, "rustdesk*.exe", SearchOption.TopDirectoryOnly);
                if (found.Length > 0) return found[0];
            }
            return null;
        }

        /// <summary>Retire la marque d'origine internet (Zone.Identifier — Mark of the Web) d'un fichier.</summary>
        private static void RemoveInternetMark(string path)
        {
            // Deletes the alternate data stream. A missing stream or a file system without streams
            // only leads to a log entry.
            try { File.Delete(path + ":Zone.Identifier"); }
            catch (Exception ex) { PlayerErrorHelper.WriteLogInfo("RustDesk : marque Internet non retirée (" + ex.Message + ")"); }
        }

        /// <summary>
        /// Installe RustDesk portable : copie de l'exécutable dans le dossier d'installation local,
        /// puis configuration.
        /// </summary>
        public async Task InstallAsync(string installerPath,
                                        string? permanentPassword = null,
                                        CancellationToken ct = default)
        {
            try
            {
                OnInstallModeDetected?.Invoke(InstallMode.Portable);
                // When the install check already passes, the copy is skipped and only the
                // configuration is run again.
                if (RustDeskServiceManager.IsInstalled)
                {
                    OnStatusChanged?.Invoke("RustDesk est déjà installé.");
                    await PostInstallSetupAsync(permanentPassword, ct).ConfigureAwait(false);
                    return;
                }

                OnStatusChanged?.Invoke("Installation RustDesk Portable en cours...");
                Directory.CreateDirectory(RustDeskInstallDir);

                // Pas d'installeur : l'exécutable portable est simplement copié.
                File.Copy(installerPath, RustDeskExe, true);
                // Removing the internet-origin mark keeps Windows from flagging a copied
                // executable that came from a download.
                RemoveInternetMark(RustDeskExe);

                if (!RustDeskServiceManager.IsInstalled)
                    throw new Exception("L'installation a échoué — rustdesk.exe introuvable.");

                await PostInstallSetupAsync(permanentPassword, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                OnError?.Invoke("Erreur installation RustDesk : " + ex.Message);
            }
        }

        private async Task PostInstallSetupAsync(string? permanentPassword, CancellationToken ct = default)
        {
            if (!RustDeskServiceManager.IsDeviceEligible())
            {
                OnStatusChanged?.Invoke("Borne non éligible — configuration RustDesk ignorée.");
                return;
            }

            // Écrire toml uniquement si serveur défini (toml généré uniquement si serveur défini)
            if (!string.IsNullOrEmpty(_serverHost))
                await WriteTomlAsync(RemoteAccessMode.Private).ConfigureAwait(false);

            // 1er démarrage — RustDesk génère son ID et crée RustDesk2.toml
            // Différé si InstallDate pas encore défini (premier démarrage)
            if (!RustDeskServiceManager.LoadInfo().InstallDate.HasValue)
                await Task.Delay(5000, ct).ConfigureAwait(false);
            await EnsurePortableRunningAsync().ConfigureAwait(false);

            // Appliquer le password maintenant que RustDesk a démarré
            string password = permanentPassword ?? RustDeskServiceManager.BuildDevicePassword();
            await ApplyPasswordAsync(password).ConfigureAwait(false);


            // Récupérer l'ID via --get-id (portable ne met pas à jour le fichier au premier démarrage)
            var id = await WaitForIdAsync(30).ConfigureAwait(false);

            if (string.IsNullOrEmpty(id))
            {
                OnStatusChanged?.Invoke("ID RustDesk indisponible — enregistrement API ignoré.");
                return;
            }

            RustDeskServiceManager.CachedId         = id;
            RustDeskServiceManager.CachedPassword   = password;
            await RustDeskServiceManager.UpdateInfoAsync(i =>
            {
                i.RustDeskId          = id;
                i.InstallMode         = InstallMode.Portable.ToString();
                i.RustDeskVersion     = GetInstalledVersionInternal();
                i.LastStartDate       = DateTime.UtcNow;
                // InstallDate is set only once, so reinstalling keeps the first date.
                if (!i.InstallDate.HasValue)
                    i.InstallDate      = DateTime.UtcNow;
                i.AccessMode          = RemoteAccessMode.Private;
            }).ConfigureAwait(false);
            
            OnStatusChanged?.Invoke("RustDesk opérationnel (portable). ID : " + id);
            OnInstallCompleted?.Invoke(id, password);

            if (!string.IsNullOrEmpty(_apiEndpoint))
            {
                await RegisterToApiAsync(id, password).ConfigureAwait(false);
                // This call is not awaited, so setup returns while the heartbeat keeps running
                // until ct is cancelled.
                KeepOnLine(ct);
            }
        }

        // ── Start portable (clic utilisateur) ───────────────────────────────

        public async Task StartPortableAsync()
        {
            try
            {
                OnStatusChanged?.Invoke("Démarrage RustDesk portable...");
                await EnsurePortableRunningAsync().ConfigureAwait(false);
                OnStatusChanged?.Invoke("RustDesk portable démarré.");
                await RustDeskServiceManager.UpdateInfoAsync(i =>
                {
                    i.LastStartDate = DateTime.UtcNow;
                }).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                OnError?.Invoke("Erreur démarrage RustDesk portable : " + ex.Message);
            }
        }

        // ── Server seul (comme service Rust Desk) ──────────────────────────
        private void StartServer()
        {
            PlayerErrorHelper.WriteLogInfo("StartServer — exe=" + RustDeskExe);

            Process.Start(new ProcessStartInfo
            {
                FileName         = RustDeskExe,
                Arguments        = "--server",
                WorkingDirectory = RustDeskInstallDir,
                UseShellExecute  = false,
                CreateNoWindow   = true,
            });
        }

        private void StartTray()
        {
            PlayerErrorHelper.WriteLogInfo("StartTray — exe=" + RustDeskExe);

        
            Process.Start(new ProcessStartInfo
            {
                FileName = RustDeskExe,
                Arguments = "--tray",
                WorkingDirectory = RustDeskInstallDir,
                UseShellExecute = true,
                WindowStyle = ProcessWindowStyle.Normal,
            });
        }

        // ── Stop portable ──────────────────────────────────────────────────

        /// <summary>
        /// Arrête tous les processus rustdesk.exe appartenant à l'installation portable de l'app.
        /// </summary>
        public async Task StopPortableAsync()
        {
            try
            {
                OnStatusChanged?.Invoke("Arrêt RustDesk portable...");

                var procs = await GetOwnRustDeskProcessesAsync().ConfigureAwait(false);

                if (procs.Count == 0)
                {
                    OnStatusChanged?.Invoke("StopPortableAsync — aucun processus à arrêter.");
                    return;
                }

                foreach (var (pid, cmd) in procs)
                {
                    try
                    {
                        Process.GetProcessById(pid).Kill();
                        PlayerErrorHelper.WriteLogInfo($"StopPortableAsync — tué PID={pid} cmd={cmd}");
                    }
                    catch (Exception ex)
                    {
                        PlayerErrorHelper.WriteLogInfo($"StopPortableAsync — échec PID={pid} : {ex.Message}");
                    }
                }

                // Laisser le temps aux processus de se terminer proprement
                await Task.Delay(1500).ConfigureAwait(false);

                OnStatusChanged?.Invoke("RustDesk portable arrêté.");
            }
            catch (Exception ex)
            {
                OnError?.Invoke("StopPortableAsync error: " + ex.Message);
            }
        }

        // ── Restart portable ───────────────────────────────────────────────

        public async Task RestartPortableAsync()
        {
            OnStatusChanged?.Invoke("Redémarrage RustDesk portable...");

            await StopPortableAsync().ConfigureAwait(false);
            await StartPortableAsync().ConfigureAwait(false);
        }

        // ── EnsurePortableRunning — démarre --server puis --tray s'ils sont absents,
        //    puis élimine les processus en double.
        public Task EnsurePortableRunningAsync() =>
            EnsurePortableRunningCoreAsync();

        /// <summary>
        /// Vérifie que les processus tournent — démarre server+tray s'ils sont absents.
        /// Retourne true si le --server était déjà actif (ou si une session --cm est en cours),
        /// false sinon.
        /// </summary>
        private async Task<bool> EnsurePortableRunningCoreAsync()
        {
            if (!RustDeskServiceManager.IsInstalled)
            {
                PlayerErrorHelper.WriteLogInfo("EnsurePortableRunningAsync — rustdesk.exe introuvable, abandon.");
                return false;
            }

            var procs = await GetOwnRustDeskProcessesAsync().ConfigureAwait(false);

            // Session RemoteAccess active → ne pas interférer
            if (procs.Any(p => p.Cmd.Contains("--cm")))
            {
                PlayerErrorHelper.WriteLogInfo("EnsurePortableRunningAsync — session --cm active, aucune action.");
                return true;
            }

            // Seuls les vrais rustdesk.exe (pas les processus éphémères type --get-id)
            var stable = procs
                .Where(p => p.Cmd.Contains("--server") || p.Cmd.Contains("--tray"))
                .ToList();

            bool serverFound = stable.Any(p => p.Cmd.Contains("--server"));
            bool trayFound   = stable.Any(p => p.Cmd.Contains("--tray"));

            PlayerErrorHelper.WriteLogInfo(
                $"EnsurePortableRunningAsync — server={serverFound} tray={trayFound} stables={stable.Count}");

            // Démarrer le server EN PREMIER, avant --tray
            if (!serverFound)
            {
                OnStatusChanged?.Invoke("RustDesk --server non détecté — démarrage...");
                StartServer();
                await Task.Delay(2000).ConfigureAwait(false); // laisser le server démarrer AVANT tray
            }

            if (!trayFound)
            {
                OnStatusChanged?.Invoke("RustDesk --tray non détecté — démarrage...");
                StartTray();
                await Task.Delay(1000).ConfigureAwait(false);
            }

            // Vérifier doublons après démarrage
            var allProcs = (await GetOwnRustDeskProcessesAsync().ConfigureAwait(false))
                .Where(p => p.Cmd.Contains("--server") || p.Cmd.Contains("--tray"))
                .ToList();
            int cServer = allProcs.Count(p => p.Cmd.Contains("--server"));
            int cTray   = allProcs.Count(p => p.Cmd.Contains("--tray"));

            // This runs only when a kind appears more than once, so a missing process found here
            // is not restarted until the next call.
            if (cServer > 1 || cTray > 1)
            {
                PlayerErrorHelper.WriteLogInfo(
                    $"/!\\ RustDesk : processus en double (--server={cServer}, --tray={cTray}, attendu 1 de chaque)");
                bool firstServer = false, firstTray = false;
                foreach (var (pid, cmd) in allProcs)
                {
                    bool isServer = cmd.Contains("--server");
                    bool isTray   = cmd.Contains("--tray");
                    // Only the first --server and the first --tray in WMI order are kept, and
                    // every later match is killed. A command line holding both flags counts as the
                    // first of each kind it carries.
                    bool keep = (isServer && !firstServer) || (isTray && !firstTray);
                    if (isServer && !firstServer) firstServer = true;
                    if (isTray   && !firstTray)   firstTray   = true;
                    if (!keep)
                    {
                        try { Process.GetProcessById(pid).Kill(); PlayerErrorHelper.WriteLogInfo($"EnsurePortableRunningAsync — doublon tué PID={pid} cmd={cmd}"); }
                        catch (Exception ex) { PlayerErrorHelper.WriteLogInfo($"EnsurePortableRunningAsync — échec kill PID={pid} : {ex.Message}"); }
                    }
                }
            }
            else
            {
                OnStatusChanged?.Invoke($"RustDesk portable OK (--server={cServer}, --tray={cTray}).");
            }


            // True only when --server was already running before this call. A server started here
            // returns false, so KeepOnLine skips that cycle's API registration.
            return serverFound;
        }

        /// <summary>
        /// Boucle jusqu'à annulation : toutes les 90 s, vérifie RustDesk et déclare l'appareil à l'API.
        /// </summary>
        public async Task KeepOnLine(CancellationToken ct = default)
        {
            while (!ct.IsCancellationRequested)
            {
                try
                {
                    // The wait comes first, so the first check and registration happen 90 s after
                    // the start. Cancelling during the wait throws, the catch swallows it, and the
                    // loop condition then exits.
                    await Task.Delay(90000, ct).ConfigureAwait(false); // attendre 1m30
                    bool reachable = await EnsurePortableRunningCoreAsync().ConfigureAwait(false);

                    if (reachable) await RegisterToApiAsync().ConfigureAwait(false);

                    // Log uniquement sur transition.
                    if (reachable == _heartbeatSuspended)
                    {
                        _heartbeatSuspended = !reachable;
                        PlayerErrorHelper.WriteLogInfo(reachable
                            ? "KeepOnLine — RustDesk --server de nouveau en place : déclaration au serveur reprise."
                            : "KeepOnLine — RustDesk --server absent au début du cycle : déclaration au serveur suspendue (l'appareil passera hors ligne).");
                    }
                }
                catch (OperationCanceledException) { }
                // Une itération fautée ne doit pas arrêter la boucle : log + reprise au cycle suivant.
                catch (Exception ex)
                {
                    PlayerErrorHelper.SendError(
                        "WindowsRustDeskService.KeepOnLine — itération fautée, heartbeat/enregistrement API RustDesk reprend au prochain cycle (AUD-22)", ex);
                }
            }
        }

        // ── Scale factor dynamique ──

        /// <summary>
        /// Calcule le facteur d'échelle qui ramène la géométrie physique de l'écran
        /// dans 1920x1080 : `min(1920/max, 1080/min)`, 1.0 si déjà dans le budget.
        /// </summary>
        public static string ComputeScaleFactor()
        {
            try
            {
                // Géométrie physique : DPI ≤ 96 ou écran ≥ HD → Bounds tels quels ;
                // écran sous HD → agrandissement ×(DPI/96).
                int cx = GetSystemMetrics(SM_CXSCREEN);
                int cy = GetSystemMetrics(SM_CYSCREEN);
                using var g = System.Drawing.Graphics.FromHwnd(System.IntPtr.Zero);
                float dpiX = g.DpiX;
                float dpiY = g.DpiY;
                int physX, physY;
                if (dpiX <= 96.0)
                {
                    physX = cx; physY = cy;
                }
                else if (cx >= 1920 || cy >= 1080)
                {
                    physX = cx; physY = cy;
                }
                else
                {
                    // Below full HD with DPI above 96, the reported size is multiplied by DPI/96,
                    // so 1280x720 at 144 DPI becomes 1920x1080. Only dpiX is tested, but each axis
                    // uses its own DPI.
                    physX = (int)(cx * (dpiX / 96.0)); physY = (int)(cy * (dpiY / 96.0));
                }

                PlayerErrorHelper.WriteLogInfo($"RustDesk ScaleFactor — Bounds={cx}x{cy} DPI={dpiX}x{dpiY} physique={physX}x{physY}");

                int maxDim = Math.Max(physX, physY);
                int minDim = Math.Min(physX, physY);
                // A screen already within 1920x1080 keeps the neutral factor, so the value is
                // never above 1 and the division below never sees a zero maximum.
                if (maxDim <= 1920 && minDim <= 1080)
                    return "1.000000";

                // The scale keeps both sides within 1920x1080 whatever the orientation: a
                // 3840x2160 screen gives min(1920/3840, 1080/2160) = 0.5, and a portrait 1080x2400
                // gives min(0.8, 1.0) = 0.8.
                double scale = Math.Min(1920.0 / maxDim, 1080.0 / minDim);
                PlayerErrorHelper.WriteLogInfo($"RustDesk ScaleFactor calculé : {scale:F6}");
                // The invariant culture forces a dot as the decimal separator, so 0.5 is written
                // "0.500000" whatever the kiosk locale, as the TOML value needs.
                return scale.ToString("F6", System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.WriteLogInfo("RustDesk ScaleFactor erreur : " + ex.Message + " — fallback 1.0");
                // Any failure in the screen or DPI query falls back to the neutral factor, so the
                // TOML is still written.
                return "1.000000"; // fallback safe
            }
        }

        // ── Write TOML config ───────────────────────────────────
        public async Task WriteTomlAsync(RemoteAccessMode? accessMode = null)
        {
            await Task.Run(() =>
            {
                try
                {
                    string scaleFactor = ComputeScaleFactor();

                    var mode = accessMode ?? RustDeskServiceManager.LoadInfo().AccessMode;
                    // Private mode writes access-mode 'custom' and turns keyboard and clipboard
                    // off ('N'). Every other mode writes 'full' with both on.
                    bool allowControl = mode == RemoteAccessMode.Private;
                    string accessVal  = mode == RemoteAccessMode.Private ? "custom" : "full";
                    string enableVal  = allowControl ? "N" : "Y";

                    string toml =
                        $"rendezvous_server = '{_serverHost}:21116'" + "\n" +
                        $"nat_type = 1" + "\n" +
                        $"serial = 0" + "\n" +
                        $"unlock_pin = ''" + "\n" +
                        $"trusted_devices = ''" + "\n" +
                        $"\n" +
                        $"[options]" + "\n" +
                        $"approve-mode = 'password'" + "\n" +
                        $"custom-rendezvous-server = '{_serverHost}'" + "\n" +
                        $"relay-server = '{_serverHost}'" + "\n" +
                        $"key = '{_serverKey}'" + "\n" +
                        $"disable-udp = 'N'" + "\n" +
                        $"av1-test = 'N'" + "\n" +
                        $"image-quality = 'best'" + "\n" +
                        $"codec-preference = 'vp9'" + "\n" +
                        $"scale-factor = '{scaleFactor}'" + "\n" +
                        $"access-mode = '{accessVal}'" + "\n" +
                        $"enable-keyboard = '{enableVal}'" + "\n" +
                        $"enable-clipboard = '{enableVal}'" + "\n";

                    // Only the user file RustDesk2.toml is written here. The password lives in
                    // RustDesk.toml, which ApplyPasswordAsync handles.
                    Directory.CreateDirectory(Path.GetDirectoryName(TomlUserPath)!);
                    File.WriteAllText(TomlUserPath, toml, Encoding.UTF8);
                  
                    OnStatusChanged?.Invoke($"RustDesk2.toml écrit ({mode}) : {TomlUserPath}");
                }
                catch (Exception ex)
                {
                    PlayerErrorHelper.SendError("WriteTomlAsync ERROR:", ex);
                    OnError?.Invoke("WriteTomlAsync error: " + ex.Message);
                }
            }).ConfigureAwait(false);
        }

        // ── Apply password to config ───────────────────────────────────────────────

        /// <summary>
        /// Applique le mot de passe RustDesk dans RustDesk.toml et le met en cache,
        /// puis redémarre RustDesk portable.
        /// </summary>
        public async Task ApplyPasswordAsync(string? password = null)
        {
            // A null password falls back to the device password. An empty result leaves the config
            // and the cache untouched.
            password ??= RustDeskServiceManager.BuildDevicePassword();
            if (string.IsNullOrEmpty(password)) return;

            // mémoriser pour l'envoi API
            RustDeskServiceManager.CachedPassword = password;

            try
            {
                // RustDesk is stopped before RustDesk.toml is edited, so the running process does
                // not keep its old password.
                await StopPortableAsync().ConfigureAwait(false);

                // RustDesk.toml est généré au premier démarrage — si absent, démarrer le serveur et attendre
                if (!File.Exists(TomlMachinePath))
                {
                    OnStatusChanged?.Invoke("RustDesk.toml absent — attente création...");
                    StartServer();

                    // The server is given up to 15 s to create RustDesk.toml, checked every
                    // second.
                    var deadline = DateTime.UtcNow.AddSeconds(15);
                    while (!File.Exists(TomlMachinePath) && DateTime.UtcNow < deadline)
                        await Task.Delay(1000).ConfigureAwait(false);

                    await StopPortableAsync().ConfigureAwait(false);
                }

                if (File.Exists(TomlMachinePath))
                {
                    var content = File.ReadAllText(TomlMachinePath);
                    // Every password = '...' entry is replaced. If the file has no such entry, it
                    // is rewritten unchanged. A password containing a quote would produce broken
                    // TOML.
                    content = Regex.Replace(content,
                        @"password\s*=\s*'[^']*'", _ => "password = '" + password + "'");
                    File.WriteAllText(TomlMachinePath, content, Encoding.UTF8);
               
                    OnStatusChanged?.Invoke("RustDesk.toml password mis à jour.");
                }
                else
                {
                    OnStatusChanged?.Invoke("RustDesk.toml introuvable — password non appliqué.");
                }

                // Redémarrer server+tray avec le nouveau password
                await StartPortableAsync().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                OnError?.Invoke("ApplyPasswordAsync error: " + ex.Message);
                PlayerErrorHelper.WriteLogInfo("ApplyPasswordAsync ERROR: " + ex.Message);
            }
        }

        // ── Set access mode — arrête si Deny/Guest, sinon réécrit le toml et redémarre ──────

        public async Task SetAccessModeAsync(RemoteAccessMode mode)
        {
            try
            {
                OnStatusChanged?.Invoke($"SetAccessModeAsync → {mode}");
                await RustDeskServiceManager.UpdateInfoAsync(i => i.AccessMode = mode).ConfigureAwait(false);


                if (mode is RemoteAccessMode.Deny or RemoteAccessMode.Guest)
                {
                    await StopPortableAsync().ConfigureAwait(false);
                    OnStatusChanged?.Invoke($"RustDesk arrêté — accès {mode}.");

                }
                else if (mode == RemoteAccessMode.NotInstalled)
                {
                    // RustDesk non installé sur cette borne
                    OnStatusChanged?.Invoke("SetAccessModeAsync — NotInstalled, aucune action.");
                }
                else
                {
                    // On n'écrit RustDesk2.toml que si le serveur est défini (non vide).
                    if (!string.IsNullOrEmpty(_serverHost))
                        await WriteTomlAsync(mode).ConfigureAwait(false);

                    // Not awaited: the registration runs alongside the restart, and its errors
                    // come only through OnError.
                    RegisterToApiAsync(); // fire-and-forget : mise à jour API sans attendre
                    await RestartPortableAsync().ConfigureAwait(false);
                    OnStatusChanged?.Invoke($"RustDesk redémarré en mode {mode}.");
                }
            }
            catch (Exception ex)
            {
                OnError?.Invoke("SetAccessModeAsync error: " + ex.Message);
                PlayerErrorHelper.WriteLogInfo("SetAccessModeAsync ERROR: " + ex.Message);
            }
        }

        // ── Uninstall : arrêt des processus portables de l'app, suppression des dossiers
        //    et de l'ID RustDesk mémorisé (best-effort) ──
        internal static void UninstallInternal()
        {
            // Kill tous les processus portables de l'app + les dossiers d'installation (best-effort)
            try
            {
                // Arrêter uniquement les processus portables de l'app (même logique qu'EnsurePortableRunningCoreAsync)
                var procs = GetOwnRustDeskProcesses();

                foreach (var (pid, cmd) in procs)
                {
                    try
                    {
                        using var p = Process.GetProcessById(pid);
                        p.Kill();
                        // Waits up to 3 s for each exit, so the folders deleted below are not
                        // locked by a dying process.
                        p.WaitForExit(3000);
                        PlayerErrorHelper.WriteLogInfo($"RustDeskService.Uninstall — tué PID={pid} cmd={cmd}");
                    }
                    catch (Exception ex)
                    {
                        PlayerErrorHelper.WriteLogInfo($"RustDeskService.Uninstall — échec arrêt PID={pid} : {ex.Message}");
                    }
                }
            }
            catch (Exception ex) { PlayerErrorHelper.WriteLogInfo("RustDeskService.Uninstall — kill error: " + ex.Message); }

            try { if (Directory.Exists(RustDeskInstallDir)) Directory.Delete(RustDeskInstallDir, true); }
            catch (Exception ex) { PlayerErrorHelper.WriteLogInfo("RustDeskService.Uninstall — delete InstallDir error: " + ex.Message); }

            try { if (Directory.Exists(RustDeskRunDir)) Directory.Delete(RustDeskRunDir, true); }
            catch (Exception ex) { PlayerErrorHelper.WriteLogInfo("RustDeskService.Uninstall — delete RunDir error: " + ex.Message); }
            try
            {
                // This removes the whole %APPDATA%\RustDesk folder, including both TOML files and
                // the stored ID.
                var appDataRustDesk = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    "RustDesk");
                if (Directory.Exists(appDataRustDesk))
                    Directory.Delete(appDataRustDesk, true);
            }
            catch (Exception ex) { PlayerErrorHelper.WriteLogInfo("RustDeskService.Uninstall — delete AppData error: " + ex.Message); }

            // Effacer le fichier RustDeskInfo.json local
            try
            {
                if (File.Exists(RustDeskServiceManager.RustDeskInfoFile))
                    File.Delete(RustDeskServiceManager.RustDeskInfoFile);
            }
            catch (Exception ex) { PlayerErrorHelper.WriteLogInfo("RustDeskService.Uninstall — delete InfoFile error: " + ex.Message); }

            // Effacer l'ID RustDesk des paramètres de l'app.
            _ = Task.Run(async () =>
            {
                try
                {
                    SettingsHelper.AppSettings.RustDeskId = string.Empty;
                    await SettingsHelper.SaveAppSettingsAsync().ConfigureAwait(false);
                }

                catch (Exception ex) { PlayerErrorHelper.SendError(ex, "RustDeskService.Uninstall — efface RustDeskId error: " + ex.Message); }
            });

            PlayerErrorHelper.WriteLogInfo("RustDeskService.Uninstall — terminé.");
        }

        // ── Register to API ──────────────────────────────────────────────────

        public async Task RegisterToApiAsync(string? id = null, string? password = null)
        {
            if (string.IsNullOrEmpty(_apiEndpoint)) return;

            // Guard eligibilité : borne non listée → pas d'enregistrement API
            if (!RustDeskServiceManager.IsDeviceEligible())
                return;

            try
            {
                // Priorité : ID passé en paramètre → cache → process → fichier
                string? resolvedId = id ?? RustDeskServiceManager.CachedId;
                if (string.IsNullOrEmpty(resolvedId))
                {
                    resolvedId = await GetIdFromProcessAsync().ConfigureAwait(false);
                    if (!string.IsNullOrEmpty(resolvedId))
                        RustDeskServiceManager.CachedId = resolvedId;
                }

                // Without an ID there is nothing to register. This returns silently with no error
                // event.
                if (string.IsNullOrEmpty(resolvedId)) return;

                // Priorité : password passé → cache → calculé
                string resolvedPassword = password ?? RustDeskServiceManager.CachedPassword ?? RustDeskServiceManager.BuildDevicePassword();

                // Mettre le password calculé en cache si pas encore fait (réapplication après restart RustDesk)
                if (string.IsNullOrWhiteSpace(RustDeskServiceManager.CachedPassword) &&
                    !string.IsNullOrWhiteSpace(resolvedPassword))
                    RustDeskServiceManager.CachedPassword = resolvedPassword;

                const InstallMode mode = InstallMode.Portable;
                string? filterError = await RustDeskApiRegistration.RegisterAsync(
                    _apiEndpoint, _immatDevice, resolvedId, resolvedPassword, mode).ConfigureAwait(false);

                // A non-null result is an error message for the caller, sent through OnError
                // rather than thrown.
                if (filterError != null) OnError?.Invoke(filterError);

            }
            catch (Exception ex)
            {
                OnError?.Invoke("Envoi ID RustDesk à l'API : " + ex.Message);
            }
        }

        // ── Helpers ───────────────────────────────────────────────────────────

        private async Task<string?> WaitForIdAsync(int timeoutSeconds = 30)
        {
            var deadline = DateTime.UtcNow.AddSeconds(timeoutSeconds);
            string? id = null;
            while (string.IsNullOrEmpty(id) && DateTime.UtcNow < deadline)
            {
                id = await GetIdFromProcessAsync().ConfigureAwait(false);
                if (string.IsNullOrEmpty(id))
                    await Task.Delay(3000).ConfigureAwait(false);
            }
            return id;
        }

        private async Task<string?> GetIdFromProcessAsync()
        {
            // Cache — évite un --get-id à chaque appel RegisterToApiAsync
            string? cached = SettingsHelper.AppSettings?.RustDeskId;
            // A stored ID always wins, so --get-id never runs again until Uninstall clears the
            // setting.
            if (!string.IsNullOrEmpty(cached))
                return cached;

            // Sinon spawn --get-id
            if (!File.Exists(RustDeskExe))
            {
                OnStatusChanged?.Invoke("GetIdFromProcessAsync : rustdesk.exe introuvable.");
                return ReadIdFromFile();
            }

            var psi = new ProcessStartInfo(RustDeskExe, "--get-id")
            {
                RedirectStandardOutput = true,
                RedirectStandardError  = false,
                UseShellExecute        = false,
                CreateNoWindow         = true,
                StandardOutputEncoding = Encoding.UTF8,
                WorkingDirectory       = RustDeskInstallDir,
            };

            try
            {
                using var p = Process.Start(psi);
                if (p == null) return ReadIdFromFile();

                string? output = null;
                await Task.Run(() =>
                {
                    // The output is read before waiting, so a full output pipe cannot block the
                    // child process during the 5 s wait.
                    var outTask = p.StandardOutput.ReadToEndAsync();
                    if (!p.WaitForExit(5000))
                    {
                        PlayerErrorHelper.WriteLogInfo("GetIdFromProcessAsync : timeout --get-id, kill forcé.");
                        try { p.Kill(); } catch { }
                    }
                  
                    output = outTask.GetAwaiter().GetResult();
                }).ConfigureAwait(false);

                // The ID is taken as the last line that is made only of digits, which skips any
                // log text the tool prints before it.
                string? id = output?.Split('\n')
                    .Select(l => l.Trim())
                    .LastOrDefault(l => l.Length > 0 && l.All(char.IsDigit));

                OnStatusChanged?.Invoke($"--get-id output: '{output?.Trim()}' → id='{id}'");

                if (!string.IsNullOrEmpty(id))
                {
                    await SaveIdToFileAsync(id).ConfigureAwait(false);
                    // A new ID is saved both in the info file and in the app settings, so later
                    // calls skip the process.
                    return id;
                }

                // Fallback : lire depuis le fichier si --get-id ne retourne rien au premier run
                return ReadIdFromFile();
            }
            catch (Exception ex)
            {
                OnStatusChanged?.Invoke("GetIdFromProcessAsync exception : " + ex.Message);
                return ReadIdFromFile();
            }
        }

        private static string? ReadIdFromFile()
        {
            var info = RustDeskServiceManager.LoadInfo();
            if (!string.IsNullOrEmpty(info.RustDeskId))
                return info.RustDeskId;
            return null;
        }

        private static async Task SaveIdToFileAsync(string id)
        {
            await RustDeskServiceManager.UpdateInfoAsync(i => i.RustDeskId = id).ConfigureAwait(false);
            if (!string.IsNullOrEmpty(id) && SettingsHelper.AppSettings != null &&
                SettingsHelper.AppSettings.RustDeskId != id)
            {
                // The settings are saved only when the ID changed, which avoids rewriting them on
                // every lookup.
                SettingsHelper.AppSettings.RustDeskId = id;
                await SettingsHelper.SaveAppSettingsAsync().ConfigureAwait(false);
            }
        }
    

    /// <summary>
    /// Retourne la version de l'installation existante, lue depuis le fichier exe.
    /// </summary>
    internal static string? GetInstalledVersionInternal()
    {
        try
        {
            if (File.Exists(RustDeskExe))
                return System.Diagnostics.FileVersionInfo.GetVersionInfo(RustDeskExe).FileVersion;

            return null;
        }
        catch { return null; }
    }
}
