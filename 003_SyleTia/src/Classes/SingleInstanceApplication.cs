using System;
using System.Diagnostics;
using System.IO;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Threading;
using LorveRia;
using LorveRia.Controller;
using LorveRia.Realtime;
using LorveRia.Security;
using LorveRia.Web;
using LorsaRo.Models.Shared;
using SyleTia.Classes.Abstractions;
using SyleTia.Classes.Controller;
using SyleTia.Classes.DownloadManagement;
using SyleTia.Classes.Helper;
using SyleTia.Classes.Media;
using SyleTia.Classes.Platform.Web;
using SyleTia.Classes.Power;
using SyleTia.Classes.Realtime;
using SyleTia.Classes.Services;
using SyleTia.Updater;

namespace SyleTia.Classes
{
    public class SingleInstanceApplication : Application
    {
        private int RestartError = 0;
        private int errornumber = 0;

        public SilentUpdater SingleInstanceUpdater { get; private set; }

        /// <summary>
        /// Backend SignalR unifié. Démarré par <see cref="CommonPostInit"/>.
        /// Détruit au shutdown.
        /// </summary>
        public ISignalRManager AppSignalRManager { get; set; }

        /// <summary>
        /// Reconstruit la connexion temps réel après un changement d'identité
        /// du serveur (saisie de l'URL à la config, mise à jour d'adresse).
        /// </summary>
        public async Task ReconnectSignalRAsync()
        {
            var manager = AppSignalRManager;
            if (manager == null) return;
            // MQTT-02 — deux voies peuvent appeler Destroy puis
            // StartConnSignalR : sans ce verrou, deux connexions vives
            // coexistent.
            await _signalRReconnectGate.WaitAsync().ConfigureAwait(false);
            try
            {
                manager.Destroy();
                // V2 : ResolveClientKindFromServerAsync — sonde la SignalrKind
                // du serveur avant de rouvrir le hub.
                if (manager is SignalRManagerV2 v2)
                {
                    await v2.ResolveClientKindFromServerAsync().ConfigureAwait(false);
                    PlayerErrorHelper.WriteLogInfo(
                        $"[SR-RECONNECT] hub retenu pour le serveur actuel : {v2.ClientKind}");
                    ScheduleSignalRKindRecheck(v2);
                }
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError(
                    "SingleInstanceApplication.ReconnectSignalRAsync — choix du hub", ex);
            }
            finally
            {
                _signalRReconnectGate.Release();
            }

            _ = Task.Run(async () =>
            {
                try
                {
                    await manager.StartConnSignalR().ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    PlayerErrorHelper.SendError(
                        "SingleInstanceApplication.ReconnectSignalRAsync — connexion", ex);
                }
            });
        }

        /// <summary>
        /// Durées d'attente des re-sondes de confirmation de la SignalrKind,
        /// indexées par nombre de sondes sans réponse. Plafond 60 s.
        /// </summary>
        private static readonly TimeSpan[] KindRecheckDelays =
        {
            TimeSpan.FromSeconds(5),
            TimeSpan.FromSeconds(10),
            TimeSpan.FromSeconds(20),
            TimeSpan.FromSeconds(40),
            TimeSpan.FromSeconds(60) // plafond — poll faible permanent
        };

        /// <summary>
        /// Tant que la kind appliquée reste provisoire : re-sonde à intervalles
        /// croissants et reconnecte si la réponse diffère du hub ouvert.
        /// Chaque cycle remplace (annule) le précédent.
        /// </summary>
        private void ScheduleSignalRKindRecheck(SignalRManagerV2 v2)
        {
            CancellationTokenSource cts = v2.IsClientKindProvisional
                ? new CancellationTokenSource()
                : null;
            var previous = Interlocked.Exchange(ref _kindRecheckCts, cts);
            previous?.Cancel();
            if (cts == null) return;
            var token = cts.Token;
            _ = Task.Run(() => RecheckSignalRKindAsync(v2, token));
        }

        private async Task RecheckSignalRKindAsync(SignalRManagerV2 v2, CancellationToken token)
        {
            try
            {
                int attempts = 0;
                while (!token.IsCancellationRequested)
                {
                    await Task.Delay(
                        KindRecheckDelays[Math.Min(attempts, KindRecheckDelays.Length - 1)],
                        token).ConfigureAwait(false);
                    if (IsNetworkReadyForSignalR())
                    {
                        var resolution = await v2.ProbeClientKindAsync(token).ConfigureAwait(false);
                        if (resolution.IsDefinitive)
                        {
                            if (!token.IsCancellationRequested)
                                await ApplyProbedSignalRKindAsync(
                                    v2, resolution, "sonde refaite après un choix provisoire")
                                    .ConfigureAwait(false);
                            return;
                        }
                    }
                    attempts++;
                }
            }
            catch (OperationCanceledException) { }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError(
                    "SingleInstanceApplication.RecheckSignalRKindAsync", ex);
            }
        }

        /// <summary>
        /// Applique une sonde de la SignalrKind qui fait foi : hub déjà ouvert
        /// = rien à changer ; hub différent = reconnexion.
        /// </summary>
        private async Task ApplyProbedSignalRKindAsync(
            SignalRManagerV2 v2,
            SignalRKindResolution resolution,
            string origin)
        {
            if (resolution.Kind == v2.ClientKind)
            {
                v2.MarkClientKindConfirmed(resolution);
                return;
            }
            PlayerErrorHelper.WriteLogInfo(
                $"[SR-KIND] {origin} : le serveur répond {resolution}, connexion en {v2.ClientKind} ⇒ reconnexion");
            await ReconnectSignalRAsync().ConfigureAwait(false);
        }

        private long _lastWrongHubProbeTicks;
        private static readonly TimeSpan WrongHubProbeMinInterval = TimeSpan.FromMinutes(2);

        /// <summary>
        /// Le hub refuse (404/405) sur plusieurs sondes consécutives : re-sonde
        /// tout de suite, au plus une fois par WrongHubProbeMinInterval.
        /// </summary>
        private void OnWrongHubSuspected()
        {
            if (AppSignalRManager is not SignalRManagerV2 v2) return;
            var now = DateTime.UtcNow.Ticks;
            var last = Interlocked.Read(ref _lastWrongHubProbeTicks);
            if (now - last < WrongHubProbeMinInterval.Ticks) return;
            if (Interlocked.CompareExchange(ref _lastWrongHubProbeTicks, now, last) != last)
                return;
            PlayerErrorHelper.WriteLogInfo(
                $"[SR-KIND] 5 refus 404/405 de suite sur le hub {v2.ClientKind} : nouvelle sonde");
            _ = Task.Run(async () =>
            {
                try
                {
                    var resolution = await v2.ProbeClientKindAsync().ConfigureAwait(false);
                    if (resolution.IsDefinitive)
                        await ApplyProbedSignalRKindAsync(
                            v2, resolution, "sonde refaite après des refus du hub")
                            .ConfigureAwait(false);
                    else
                        PlayerErrorHelper.WriteLogInfo(
                            $"[SR-KIND] sonde sans réponse exploitable : {resolution}");
                }
                catch (Exception ex)
                {
                    PlayerErrorHelper.SendError(
                        "SingleInstanceApplication.OnWrongHubSuspected", ex);
                }
            });
        }

        private static bool IsNetworkReadyForSignalR()
        {
            return AppContextParams.NetWorkConnectionState
                && HttpConnectionWatcher.Instance.IsHttpConnectionReady("");
        }

        /// <summary>
        /// Service RustDesk unifié (Windows/Linux, Android). Créé dans
        /// <see cref="InitRustDeskAsync"/>.
        /// </summary>
        public IRustDeskService RustDesk { get; private set; }
        public DateTime lasterror = DateTime.UtcNow;
        private CancellationTokenSource _kindRecheckCts;

        readonly SemaphoreSlim _signalRReconnectGate = new SemaphoreSlim(1, 1);

        public SingleInstanceApplication()
        {
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(ProcessUnhandledException);
            Dispatcher.UIThread.UnhandledException += new DispatcherUnhandledExceptionEventHandler(Dispatcher_UnhandledException);

            // MQTT-14 — filet pour les fire-and-forget qui oublient leur catch.
            System.Threading.Tasks.TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;

            AppDomain.CurrentDomain.FirstChanceException += new EventHandler<System.Runtime.ExceptionServices.FirstChanceExceptionEventArgs>(CurrentDomain_FirstChanceException);

            AppDomain.CurrentDomain.ProcessExit += new EventHandler(CurrentDomain_ProcessExit);
            NetworkChange.NetworkAvailabilityChanged += NetworkChange_NetworkAvailabilityChanged;
        }

        /// <summary>
        /// Callback qu'Android peut brancher depuis son hôte pour déclencher
        /// une vraie fermeture du process (pas de ClassicDesktopLifetime sur
        /// Android). NULL sur desktop.
        /// </summary>
        public static Action AndroidShutdownHook { get; set; }

        /// <summary>
        /// Hook Android : relance de l'hôte natif.
        /// </summary>
        public static Action AndroidRestartHook { get; set; }

        public void ShutDownPlayer()
        {
            var lifetime = ApplicationLifetime as IClassicDesktopStyleApplicationLifetime;
            if (lifetime != null)
            {
                lifetime.Shutdown();
                return;
            }

            //for android
            if (OperatingSystem.IsAndroid() && AndroidShutdownHook != null)
                AndroidShutdownHook();
        }

        public void RebootDevice()
        {
            // Trace les deux bouts pour distinguer « géré mais l'OS refuse » /
            // « déclenché mais silencieux ».
            PlayerErrorHelper.WriteLogInfo("[RebootDiag] SingleInstanceApplication.RebootDevice >>> appel reçu");
            bool triggered = new UCPower().TryRebootDevice();
            PlayerErrorHelper.WriteLogInfo(
                $"[RebootDiag] SingleInstanceApplication.RebootDevice <<< triggered={triggered}");
            // Seul Windows arrête le player en attendant le reboot ; ailleurs
            // on reste affiché jusqu'au redémarrage de l'OS.
            if (triggered && OperatingSystem.IsWindows())
            {
                ShutDownPlayer();
            }
        }

        public async Task RestartApp(bool force = false)
        {
            // Les appels suivants touchent le visual tree et doivent passer
            // par le thread UI.
            if (!Dispatcher.UIThread.CheckAccess())
            {
                await Dispatcher.UIThread.InvokeAsync(() => RestartApp(force));
                return;
            }

            // A-AVA-316 : garde écran — rallume l'écran avant un restart.
            if (!await ScreenWakeBeforeRestart.EnsureAsync())
                return;

            var mainWindow = WindowHelper.GetMainWindow();
            try
            {
                WPFCommon.ApplicationCancelTokenSource?.Cancel();
                mainWindow?.BelvaLorCurrentScreen?.Dispose();

                PlayerErrorHelper.WriteLogInfo($"RestartApp  UtcNow: " + DateTime.UtcNow.ToString());
                SettingsHelper.AppSettings.LastRestart = DateTime.UtcNow;
                SettingsHelper.SaveAppSettings();

                var res = await Restart();
                PlayerErrorHelper.WriteLogInfo("RestartApp ** res >>> " + res.ToString());

                int te = 0;
                while (!res)
                {
                    //can't restart try another way
                    res = TryOtherRestart();
                    if (te > 10)
                        break;
                    te++;
                }
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("RestartApp >>>error ", ex);
            }
        }

        // MQTT-10 — fonction async pour ne pas bloquer le thread UI Avalonia.
        private async Task<bool> Restart()
        {
            bool updatestarted = false;
            PlayerErrorHelper.WriteLogInfo("SingleInstanceApplication ** Restart >>>");

            // Shutdown (dans ShutDownPlayer derrière) exige le thread UI.
            if (!Dispatcher.UIThread.CheckAccess())
            {
                return await Dispatcher.UIThread.InvokeAsync(async () => await Restart());
            }

            // Android : pas de Velopack ; on installe d'abord une MAJ déjà
            // stagée puis on relance via l'hôte.
            if (OperatingSystem.IsAndroid())
            {
                try
                {
                    await UpdaterManager.Current.TryInstallStagedUpdateAsync();
                }
                catch (Exception ex)
                {
                    PlayerErrorHelper.SendError("Restart Android TryInstallStagedUpdate", ex);
                }
                return TryOtherRestart();
            }

            try
            {
                // MQTT-16 : libère l'EXCLU_MUTEX avant spawn du nouveau process pour que
                // le nouveau puisse se fixer comme master.
                InstanceLockManager.Current.Release();

                // URL vide : valeur de repli pour interroger l'état local de Velopack.
                string updateUrl = AppContextParams.ServerAppUpdateURL;
                if (string.IsNullOrWhiteSpace(updateUrl)) updateUrl = "http://localhost";

                var updateManager = new Velopack.UpdateManager(updateUrl);
                bool isInstalled = updateManager.IsInstalled;
                string currentVersion = updateManager.CurrentVersion?.ToString() ?? "N/A";
                PlayerErrorHelper.WriteLogInfo($"Restart isInstalled: {isInstalled} version: {currentVersion}");

                // Une MAJ en attente est appliquée directement par Velopack,
                // qui relance l'application.
                if (isInstalled)
                {
                    var update = updateManager.UpdatePendingRestart;
                    if (update != null)
                    {
                        PlayerErrorHelper.WriteLogInfo("Restart: applying pending update " + update.Version?.ToString());
                        updatestarted = true;
                        RestartError = 0;
                        // ApplyUpdatesAndRestart sans restartArgs = relance exe sans args.
                        updateManager.ApplyUpdatesAndRestart(update);
                        return true;
                    }
                }
                return TryOtherRestart();
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("SingleInstanceApplication.Restart Failed", ex);
                RestartError++;
                if (RestartError > 3)
                {
                    TryOtherRestart();
                    return true;
                }
                return updatestarted;
            }
        }

        public bool TryOtherRestart()
        {
            PlayerErrorHelper.WriteLogInfo("TryOtherRestart >>> ");
            // Android : le seul chemin sain est l'AndroidRestartHook qui
            // relance l'app via l'hôte.
            if (OperatingSystem.IsAndroid())
            {
                if (AndroidRestartHook != null)
                {
                    PlayerErrorHelper.WriteLogInfo("TryOtherRestart Android → AndroidRestartHook");
                    AndroidRestartHook();
                    return true;
                }
                PlayerErrorHelper.WriteLogError(
                    "TryOtherRestart Android → hook absent, redémarrage IMPOSSIBLE (A-AVA-262)",
                    null);
                return false;
            }

            try
            {
                // Lance un NOUVEAU process avec le binaire de la racine de l'app,
                // puis arrête le process actuel via ShutDownPlayer().
                var process = Process.GetCurrentProcess();
                var currentExe = process.MainModule?.FileName;
                var exeFileName = !string.IsNullOrWhiteSpace(currentExe)
                    ? Path.GetFileName(currentExe)
                    : Path.GetFileName(PlayerAppHelper.GetAssemblyLocation);
                var rootExe = Path.Combine(PlayerAppHelper.GetRootAppDirectory, exeFileName);
                var launchExe = File.Exists(rootExe) ? rootExe : currentExe;
                if (string.IsNullOrWhiteSpace(launchExe) || !File.Exists(launchExe))
                {
                    launchExe = PlayerAppHelper.GetAssemblyLocation;
                }

                Process.Start(new ProcessStartInfo
                {
                    FileName = launchExe,
                    UseShellExecute = true
                });
                ShutDownPlayer();
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("SingleInstanceApplication.TryOtherRestart", ex);
                return false;
            }
            return true;
        }


        public void TryCloseMainWindowAndReOpen()
        {
            WPFCommon.ApplicationCancelTokenSource?.Cancel();
            WindowHelper.OpenWindowAbout();
            WindowHelper.GetMainWindow().Close();
        }

        private void SIUpdaterKill()
        {
            PlayerErrorHelper.WriteLogInfo("SingleInstanceApplication SIUpdaterKill >>>");
            SingleInstanceUpdater?.SilentUpdaterKill();
            PlayerErrorHelper.WriteLogInfo("SingleInstanceApplication SIUpdaterKill <<<");
        }

        private void CurrentDomain_ProcessExit(object sender, EventArgs e)
        {
            PlayerErrorHelper.WriteLogInfo("SingleInstanceApplication OnExit AppExit");
            try { InstanceLockManager.Current.Release(); } catch { }
            SIUpdaterKill();

            // A-AVA-155 : lâcher le verrou d'inhibition display avant de quitter.
            try { DisplayWakeLockManager.Current.Release(); } catch { }

            AppDomain.CurrentDomain.UnhandledException -= new UnhandledExceptionEventHandler(ProcessUnhandledException);
            Dispatcher.UIThread.UnhandledException -= new DispatcherUnhandledExceptionEventHandler(Dispatcher_UnhandledException);
            System.Threading.Tasks.TaskScheduler.UnobservedTaskException -= TaskScheduler_UnobservedTaskException;

            // A-AVA-156 : arrêter le timer périodique du notifieur d'écran.
            try { DisplayChangeNotifierManager.Current.Stop(); } catch { }

            AppDomain.CurrentDomain.FirstChanceException -= new EventHandler<System.Runtime.ExceptionServices.FirstChanceExceptionEventArgs>(CurrentDomain_FirstChanceException);
            NetworkChange.NetworkAvailabilityChanged -= NetworkChange_NetworkAvailabilityChanged;

            AppSignalRManager?.Destroy();
        }

        /// <summary>
        /// Phase 1 — pré-init commun aux 3 OS. Init log4net avec un répertoire
        /// data résolu OS-natif (voir <see cref="DataPathProviderManager"/>).
        /// </summary>
        public bool CommonPreInit()
        {
            var logRoot = DataPathProviderManager.Current.GetLogFolderRoot(AppContextParams.BelvarioPlayerDataFolder);
            var logTarget = Path.Combine(logRoot ?? string.Empty, "Logs", WPFCommon.BelvarioPlayerLogFile);
            try
            {
                // A-AVA-157 : appel DIRECT (pas via Task.Run fire-and-forget).
                TracerLog.IntializeLog4net(logRoot, WPFCommon.BelvarioPlayerLogFile);
            }
            catch (Exception initEx)
            {
                // A-AVA-157 : log4net init a échoué — console + fichier temporaire.
                var msg = $"[CommonPreInit] log4net init FAILED target={logTarget} : {initEx.Message}\n{initEx.StackTrace}";
                Console.Error.WriteLine(msg);
                try
                {
                    var fallback = Path.Combine(Path.GetTempPath(), "BelvarioPlayerNextLog_init_error.log");
                    File.AppendAllText(fallback, msg + "\n");
                }
                catch { }
            }
            PlayerErrorHelper.WriteLogInfo("CommonPreInit >>> Init Log done");

            if (!InstanceLockManager.Current.TryAcquire())
                return false;

            try
            {
                SettingsHelper.SettingManagement();
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("CommonPreInit SettingManagement failed — fallback in-memory defaults", ex);
                // Defaults vides en mémoire pour que les autres subsystems ne
                // voient pas AppSettings null.
                if (SettingsHelper.AppSettings == null)
                {
                    SettingsHelper.AppSettings = new SELNONORAppSettings();
                }
            }
            // A-AVA-123 / A-AVA-164 : guard contre NRE si AppSettings est null
            // ou le device pas encore déclaré — fallback générique (MachineName).
            string errDeviceKey = SettingsHelper.AppSettings?.DeviceID > 0
                ? SettingsHelper.AppSettings.LibelleDevice + " (" + SettingsHelper.AppSettings.ImmatDevice + ")"
                : ErrorController.MachineName;
            ErrorController.Initialize(3, 20, PlayerErrorHelper.GetLogContextInfo(), errDeviceKey);

#if !DEBUG
            try
            {
                // A-AVA-152 : aligner l'environment Sentry sur le serveur.
                var serverRoot = SettingsHelper.AppSettings?.serverRoot ?? string.Empty;
                var sentryEnv = global::LorveRia.Diagnostics.SentryBootstrap.ResolvePlayerEnvironment(serverRoot);
                global::LorveRia.Diagnostics.SentryBootstrap.SetEnvironment(sentryEnv);
                PlayerErrorHelper.WriteLogInfo($"GlitchTip environment={sentryEnv} (serverRoot={serverRoot})");
            }
            catch (Exception sentryEx)
            {
                PlayerErrorHelper.WriteLogError("CommonPreInit SetEnvironment failed", sentryEx);
            }
#endif

            WindowHelper.SetAppCulture(null, null);

            AppContextParams.LastLaunchTime = DateTime.UtcNow;
            var proxyOk = ProxyHelper.SetUpProxy();
            PlayerErrorHelper.WriteLogInfo("CommonPreInit proxy SetUp done (ok=" + proxyOk + ")");

            // Proxy HTTP embarqué pour le navigateur intégré.
            EmbeddedBrowserProxy.Start(ProxyHelper.Current);

            PlayerErrorHelper.WriteLogInfo(
                $"================ BUILD={WPFCommon.BuildVersion} | boot={System.DateTime.UtcNow:O} ================");

            return true;

        }

        /// <summary>
        /// Phase 2 Windows — Velopack path, init technique browser.
        /// </summary>
        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public void WindowsInit()
        {
            SetUpEdge();
            UpdaterManager.Current.StartPeriodicCheck(OtaCheckInterval);
            SingleInstanceUpdater = new SilentUpdater();
            // A-AVA-155 : bloque l'extinction écran.
            DisplayWakeLockManager.Current.Acquire();

            // RustDesk Windows : fire-and-forget — un échec ne doit pas bloquer le player.
            if (RustDeskServiceManager.IsInstalled)
                _ = Task.Run(InitRustDeskAsync);

            PlayerErrorHelper.WriteLogInfo("WindowsInit done (wakelock=" + DisplayWakeLockManager.Current.Description + ")");
        }

        /// <summary>
        /// Phase 2 Linux — wakelock écran activé.
        /// </summary>
        [System.Runtime.Versioning.SupportedOSPlatform("linux")]
        public void LinuxInit()
        {
            try
            {
                DisplayWakeLockManager.Current.Acquire();
                PlayerErrorHelper.WriteLogInfo("LinuxInit done (wakelock=" + DisplayWakeLockManager.Current.Description + ")");
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("LinuxInit failed", ex);
            }
        }

        /// <summary>
        /// Phase 2 Android — extraction des assets embarqués, vérification
        /// périodique des MAJ, installation différée d'une MAJ stagée et
        /// reprise de la déclaration RustDesk.
        /// </summary>
        public void AndroidInit()
        {
            // A-AVA-298 : extraction des assets embarqués au premier boot.
            try { BundledAssetsExtractor.ExtractIfNeeded(); }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("AndroidInit BundledAssetsExtractor failed", ex);
            }

            UpdaterManager.Current.StartPeriodicCheck(OtaCheckInterval);

            _ = Task.Run(async () =>
            {
                try
                {
                    await Task.Delay(TimeSpan.FromSeconds(90)).ConfigureAwait(false);
                    await UpdaterManager.Current.TryInstallStagedUpdateAsync().ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    PlayerErrorHelper.SendError("AndroidInit install staged au boot", ex);
                }
            });

            _ = Task.Run(ResumeRustDeskOnAndroidAsync);

            PlayerErrorHelper.WriteLogInfo("AndroidInit done (updater=" + UpdaterManager.Current.Description + ")");
        }

        /// <summary>
        /// Phase 3 commune : démarre le SignalRManager, le notifieur d'écran
        /// et les pré-chauffes en arrière-plan.
        /// </summary>
        // MQTT-10 — init UI/Window synchrone, portion réseau en Task.Run détaché.
        public void CommonPostInit()
        {
            PlayerErrorHelper.WriteLogInfo("CommonPostInit >>> " + PlayerAppHelper.GetAppName);
            WPFCommon.RotateApplicationCancelTokenSource();
            // Budget Skia partagé. Start idempotent.
            SkiaCacheGovernor.Start();

            // V2 (abstraction) uniquement via le flag UseSignalRV2.
            if (SettingsHelper.AppSettings?.UseSignalRV2 == true)
            {
                var v2 = new SignalRManagerV2();
                v2.WrongHubSuspected += OnWrongHubSuspected;
                AppSignalRManager = v2;
                PlayerErrorHelper.WriteLogInfo("CommonPostInit SignalR — V2 (abstraction) activé via flag UseSignalRV2");
            }
            else
                AppSignalRManager = new SignalRManager();

            // SignalR non-bloquant : echec tolere si offline.
            _ = Task.Run(async () =>
            {
                try
                {
                    // V2 : résoudre le mode avant de démarrer.
                    if (AppSignalRManager is SignalRManagerV2 v2mgr)
                    {
                        await v2mgr.ResolveClientKindFromServerAsync();
                        ScheduleSignalRKindRecheck(v2mgr);
                    }
                    await AppSignalRManager.StartConnSignalR();
                }
                catch (Exception ex)
                {
                    PlayerErrorHelper.SendError("CommonPostInit SignalR start failed", ex);
                }
            }).ConfigureAwait(false);

            // Notifieur de changement d'écran ; Stop fait au shutdown.
            // A-AVA-250/251 : le reload passe par OnDisplayChangedReloadScreen,
            // qui trappe ses exceptions.
            try
            {
                var notifier = DisplayChangeNotifierManager.Current;
                notifier.OnDisplayChanged += OnDisplayChangedReloadScreen;
                notifier.Start();
                PlayerErrorHelper.WriteLogInfo($"CommonPostInit DisplayChangeNotifier started ({notifier.Description})");
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("CommonPostInit DisplayChangeNotifier start failed", ex);
            }

            // Pré-init LibVLC en background au boot pour cacher le coût
            // d'instanciation au premier média.
            LibVLCManager.PreWarmAsync();

            // Pré-chauffe pipeline SVG sur thread background.
            _ = Task.Run(ImageController.PrewarmSvgPipeline);

            PlayerErrorHelper.WriteLogInfo("CommonPostInit <<<");
        }

        /// <summary>
        /// A-AVA-251 : handler main-thread + atomique pour reload écran.
        /// Une seule invocation à la fois (CompareExchange guard), exception
        /// trappée ici au lieu de traverser le Dispatcher.
        /// </summary>
        private int _displayChangeReloadInFlight = 0;

        private void OnDisplayChangedReloadScreen()
        {
            if (Interlocked.CompareExchange(ref _displayChangeReloadInFlight, 1, 0) != 0)
            {
                PlayerErrorHelper.WriteLogInfo("[DisplayChange] reload déjà en cours, event ignoré (debounce)");
                return;
            }
            Dispatcher.UIThread.InvokeAsync(async () =>
            {
                try
                {
                    await Task.Delay(200).ConfigureAwait(true);
                    var view = WindowHelper.GetMainView();
                    if (view != null)
                    {
                        PlayerErrorHelper.WriteLogInfo("[DisplayChange] triggering MainView.ReloadScreen");
                        await view.ReloadScreen().ConfigureAwait(true);
                    }
                    else
                    {
                        PlayerErrorHelper.WriteLogInfo("[DisplayChange] MainView null — skip ReloadScreen");
                    }
                }
                catch (Exception ex)
                {
                    PlayerErrorHelper.SendError("OnDisplayChangedReloadScreen failed", ex);
                }
                finally
                {
                    Interlocked.Exchange(ref _displayChangeReloadInFlight, 0);
                }
            });
        }

        /// <summary>
        /// Affiche la fenêtre de configuration si device non déclaré,
        /// ou refresh la version PlayerID si déclaré.
        /// </summary>
        public async Task ManageWindowsAsync()
        {
            var deviceInfos = await RefreshDeviceIdentityAsync();
            if (!IsUsableDeviceIdentity(deviceInfos))
            {
                WindowHelper.OpenConfigWindow();
                var lifetime = ApplicationLifetime as IClassicDesktopStyleApplicationLifetime;
                if (lifetime != null)
                    lifetime.MainWindow.Topmost = false;
            }
            else
            {
                await WPFStaticTools.GetVersionAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Tente DoSetUpFolderAndDBAsync (folders + DB schema + clean old DB),
        /// puis synchronise et charge les polices.
        /// </summary>
        public async Task<string> EnsureStorageReadyAsync()
        {
            try
            {
                var setup = await PlayerAppHelper.DoSetUpFolderAndDBAsync().ConfigureAwait(false);
                if (!string.IsNullOrWhiteSpace(setup))
                {
                    PlayerErrorHelper.SendError("EnsureStorageReadyAsync setup: " + setup);
                }
                // Polices des modèles : sync puis registration globale dans le FontManager Avalonia.
                await PlayerFontSync.SyncAsync().ConfigureAwait(false);
                await PlayerFontLoader.LoadAsync(PlayerFontLoader.LocalConfigDataRoot(), AppContextParams.IDCompte).ConfigureAwait(false);
                // Invalide le resolver memoize : un FontFamily a pu être résolu
                // avant que les polices ne soient sur disque.
                FontFamilyResolver.Reset();
                return setup ?? "";
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("EnsureStorageReadyAsync EXCEPTION", ex);
                return ex.Message;
            }
        }

        /// <summary>
        /// Refresh device identity from backend.
        /// </summary>
        protected async Task<LorsaRo.DTO.DevicesCommunication.DeviceIdentityInfo> RefreshDeviceIdentityAsync()
        {
            string immatDevice = SettingsHelper.AppSettings.ImmatDevice;
            LorsaRo.DTO.DevicesCommunication.DeviceIdentityInfo infos =
                await AppContextParams.GetDeviceBaseInfosAsync(immatDevice);

            if (infos != null)
            {
                ErrorController.IdentityOrigine =
                    $"Player_IDDevice:{infos.IDDevice}" +
                    $"{Environment.NewLine}" +
                    $"LibelleMateriel:{infos.LibelleMateriel}" +
                    $"{Environment.NewLine}" +
                    $"AppUpdateURL:{infos.AppUpdateURL}" +
                    $"{Environment.NewLine}";
            }

            ErrorController.OriginTag = PlayerIdentity.AppCode("NXT");

            if (IsUsableDeviceIdentity(infos))
            {
                await PlayerApiHelper.SaveBaseInfo(infos);
                PlayerErrorHelper.WriteLogInfo(
                    $"[DEVICE-ID] identite serveur relue au demarrage : IDDevice={infos.IDDevice} IDSite={infos.IDSite} IDCompte={infos.IDCompte} (reglages : DeviceID={SettingsHelper.AppSettings.DeviceID})");
            }
            else
            {
                PlayerErrorHelper.WriteLogInfo(
                    "[DEVICE-ID] identite serveur non exploitable au demarrage : " +
                    (infos == null ? "pas de reponse" : "IDDevice=" + infos.IDDevice));
            }

            return infos;
        }

        private static bool IsUsableDeviceIdentity(LorsaRo.DTO.DevicesCommunication.DeviceIdentityInfo infos)
        {
            return infos != null && infos.IDDevice != 0;
        }

        /// <summary>
        /// A-AVA-266 : variante de <see cref="RefreshDeviceIdentityAsync"/>
        /// destinée à tourner en arrière-plan ; les erreurs sont journalisées.
        /// </summary>
        protected async Task RefreshDeviceIdentityInBackgroundAsync()
        {
            try
            {
                await RefreshDeviceIdentityAsync();
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("RefreshDeviceIdentityInBackgroundAsync (A-AVA-266)", ex);
            }
        }

        /// <summary>
        /// Maintenance startup : VACUUM, reprise des téléchargements, nettoyage
        /// médias/DB, purge des vieux logs et des voices.
        /// </summary>
        public async Task RunStartupMaintenanceAsync()
        {
            try
            {
                await DAL.DBManagement.DOVACUUM().ConfigureAwait(false);
                await DownloadManager.DeleteEncoursDownloadRedoIt().ConfigureAwait(false);
                await DownloadManager.CleanMediaAndDb().ConfigureAwait(false);
                PurgeOldDatedLogs();
                PurgeOldVoices();
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("RunStartupMaintenanceAsync EXCEPTION", ex);
            }
        }

        private const int LogRetentionDays = 15;
        private const int VoicesRetentionDays = 60;

        /// <summary>
        /// A-AVA-279 : purge des logs datés de plus de 15 j dans le dossier
        /// de log courant (le fichier actif est conservé).
        /// </summary>
        private static void PurgeOldDatedLogs()
        {
            try
            {
                var logPath = TracerLog.PathLog;
                var dir = Path.GetDirectoryName(logPath);
                if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir)) return;

                DateTime cutoff = DateTime.Now.AddDays(-LogRetentionDays);
                int removed = 0;
                long freedBytes = 0;

                foreach (var file in Directory.EnumerateFiles(dir, "*.log*"))
                {
                    if (string.Equals(file, logPath, StringComparison.OrdinalIgnoreCase)) continue;

                    var info = new FileInfo(file);
                    if (info.LastWriteTime >= cutoff) continue;

                    freedBytes += info.Length;
                    try { info.Delete(); removed++; } catch { }
                }

                if (removed > 0)
                    PlayerErrorHelper.WriteLogInfo($"[PURGE] logs datés : {removed} fichier(s) supprimé(s) (~{freedBytes / 1048576L} Mo, > {LogRetentionDays} j)");
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("PurgeOldDatedLogs", ex);
            }
        }

        /// <summary>
        /// A-AVA-279 : purge 60 j du cache voice (audio .wav), re-téléchargé
        /// à la demande.
        /// </summary>
        private static void PurgeOldVoices()
        {
            try
            {
                var voicesDir = AppContextParams.VoicesFolder;
                if (string.IsNullOrEmpty(voicesDir) || !Directory.Exists(voicesDir)) return;

                DateTime cutoff = DateTime.Now.AddDays(-VoicesRetentionDays);
                int removed = 0;
                long freedBytes = 0;

                foreach (var file in Directory.EnumerateFiles(voicesDir, "*.wav", SearchOption.AllDirectories))
                {
                    var info = new FileInfo(file);
                    if (info.LastWriteTime >= cutoff) continue;

                    freedBytes += info.Length;
                    try { info.Delete(); removed++; } catch { }
                }

                if (removed > 0)
                    PlayerErrorHelper.WriteLogInfo($"[PURGE] Voices : {removed} .wav supprimé(s) (~{freedBytes / 1024L} Ko, > {VoicesRetentionDays} j — re-téléchargés à la demande)");
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("PurgeOldVoices", ex);
            }
        }

        private void NetworkChange_NetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            try
            {
                AppContextParams.NetWorkConnectionState = e.IsAvailable;
                PlayerErrorHelper.WriteLogInfo($"NetworkAvailabilityChanged IsAvailable={e.IsAvailable}");
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("NetworkChange_NetworkAvailabilityChanged EXCEPTION", ex);
            }
        }

        private void CurrentDomain_FirstChanceException(object sender, System.Runtime.ExceptionServices.FirstChanceExceptionEventArgs e)
        {
        }

        // Cadence des vérifications de MAJ périodiques.
        private static readonly TimeSpan OtaCheckInterval = TimeSpan.FromHours(6);

        /// <summary>
        /// MQTT-12 : reconnaît une fermeture normale de socket dans la chaîne
        /// d'InnerException.
        /// </summary>
        private static bool IsNormalConnectionAbort(Exception ex)
        {
            SocketException socketEx = null;
            Exception cur = ex;
            for (int i = 0; i < 8 && cur != null; i++, cur = cur.InnerException)
            {
                if (cur is SocketException sex) { socketEx = sex; break; }
            }
            if (socketEx == null) return false;
            return socketEx.SocketErrorCode switch
            {
                SocketError.OperationAborted => true,
                SocketError.NetworkUnreachable => true,
                SocketError.ConnectionAborted => true,
                SocketError.ConnectionReset => true,
                SocketError.TimedOut => true,
                SocketError.HostUnreachable => true,
                SocketError.HostNotFound => true,
                SocketError.TryAgain => true,
                _ => false,
            };
        }
        private async void ProcessUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            await HandleUnhandledExceptionAsync(null, e).ConfigureAwait(false);
        }

        private async void Dispatcher_UnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            await HandleUnhandledExceptionAsync(e, null).ConfigureAwait(false);
        }

        /// <summary>
        /// A-AVA-193 : marqueur textuel d'une police absente du FontManager —
        /// filtrage côté MESSAGE pour couvrir tout type d'exception qui la
        /// remonte.
        /// </summary>
        internal static bool EstExceptionGlyphTypeface(Exception ex)
        {
            return ex != null
                   && ex.Message != null
                   && ex.Message.Contains("Could not create glyphTypeface", StringComparison.Ordinal);
        }

        private static int _glyphTypefaceObservedCount;

        /// <summary>
        /// MQTT-14 — Filet pour les exceptions non-observées des Task/fire-and-forget.
        /// Le handler observe l'exception (SetObserved) et la journalise.
        /// </summary>
        private void TaskScheduler_UnobservedTaskException(object sender, System.Threading.Tasks.UnobservedTaskExceptionEventArgs e)
        {
            try
            {
                PlayerErrorHelper.SendError(
                    "UnobservedTaskException intercepted (fire-and-forget sans try/catch ?)",
                    e.Exception);
            }
            catch
            {
                // Ne pas propager — sinon le handler crash avec un autre
                // unhandled frame et l'app termine.
            }
            finally
            {
                e.SetObserved();
            }
        }

        public async Task HandleUnhandledExceptionAsync(DispatcherUnhandledExceptionEventArgs e1, UnhandledExceptionEventArgs e2)
        {
            Exception ex = null;
            if (e2 != null) ex = e2.ExceptionObject as Exception;
            if (e1 != null) ex = e1.Exception;
            if (e1 != null) e1.Handled = true;
            if (ex == null) return;
            bool forcerestart = false;

            // A-AVA-92 — WebView2 déjà disposé : erreur sans conséquence,
            // pas de reload ni de restart.
            if (e1 != null
                && ex.Source != null
                && ex.Source.StartsWith("Microsoft.Web.WebView2", StringComparison.InvariantCultureIgnoreCase)
                && ex.Message != null
                && ex.Message.Contains("cannot be accessed after the WebView2 control is disposed",
                    StringComparison.InvariantCultureIgnoreCase))
            {
                e1.Handled = true;
                return;
            }

            // A-AVA-94 — annulations (TaskCanceledException / OperationCanceledException) :
            // pas une panne, on ne les traite pas.
            if (ex is OperationCanceledException)
            {
                if (e1 != null)
                    e1.Handled = true;
                return;
            }

            // A-AVA-193 — filtre les exceptions de rendu glyphTypeface : aucun reload.
            if (e1 != null && EstExceptionGlyphTypeface(ex))
            {
                int glyphSeen = System.Threading.Interlocked.Increment(ref _glyphTypefaceObservedCount);
                if (glyphSeen == 1 || glyphSeen % 50 == 0)
                {
                    PlayerErrorHelper.WriteLogError(
                        "[A-AVA-193] exception glyphTypeface filtrée — occurrence n°" + glyphSeen
                            + " de la session, AUCUN reload (ne devrait plus se produire depuis"
                            + " RegisterLocalPackAtBoot : séquencement régressé ou police absente)", ex);
                }
                return;
            }

            // A-AVA-150 — filet global pour tout autre crash UI.
            if (e1 != null)
            {
                PlayerErrorHelper.WriteLogInfo(
                    "[A-AVA-150] Exception UI interceptée par le filet global (avant fix : crash process) : "
                    + ex.GetType().Name);
            }

            string origin = e1 != null ? " - DispatcherUnhandledException" : " - ProcessUnhandledException";
            DateTime nowutc = DateTime.UtcNow;
            var mv = WindowHelper.GetMainView();

            if (ex is OutOfMemoryException)
            {
                origin += " - OutOfMemoryException → restart forcé";
                forcerestart = true;
            }

            origin = origin + " - errornumber: " + errornumber;
            string errorMessage = ex.Message + " " + origin;

            try
            {
                try
                {
                    var handleCount = await PlayerAppController.GetHandleCountAsync().ConfigureAwait(false);
                    PlayerErrorHelper.SendError(
                        "HandleUnhandledExceptionAsync : " + errorMessage + " - AppHandleCount:" + handleCount,
                        ex);
                }
                catch (Exception rethrowFail)
                {
                    // Journalise l'échec du reporting au lieu de le propager.
                    try { TracerLog.WriteLogError(rethrowFail, "HandleUnhandledExceptionAsync — échec du reporting d'erreur (SendError/GetHandleCount)"); } catch { }
                }
            }
            finally
            {
                errornumber++;
                if (e2 == null && e1 != null)
                {
                    // DispatcherUnhandled
                    e1.Handled = true;
                }

                if (lasterror.AddSeconds(65) < nowutc) // nbre de secondes depuis la derniere erreur satisfaisant
                {
                    if (mv != null)
                        await mv.ReloadScreen().ConfigureAwait(false);
                    errornumber = 0;
                }
                else
                {
                    await Task.Delay(TimeSpan.FromSeconds(5 * errornumber)).ConfigureAwait(false);
                    if (errornumber <= 5)
                    {
                        if (mv != null)
                            await mv.ReloadScreen().ConfigureAwait(false);
                    }
                    else if (!forcerestart)
                    {
                        string newerrorMessage = $"Watch Out {errornumber} consecutive errors : {errorMessage} → restart auto.";
                        PlayerErrorHelper.SendError("HandleUnhandledExceptionAsync restart APP " + newerrorMessage, ex);
                        forcerestart = true;//restart au dela de 5 erreurs consécutives
                    }
                }
                lasterror = nowutc;
            }
            if (forcerestart)
            {
                // Pousse les mails d'erreur en attente avant de relancer le
                // process. Best-effort borné 6 s.
                try { await ErrorController.FlushPendingErrorMailsAsync(TimeSpan.FromSeconds(6)).ConfigureAwait(false); }
                catch { }
                RestartApp(forcerestart);
            }
        }


        internal static string GetChromiumExtraCommand()
        {
            string touchEvents = Environment.OSVersion.Version.Major >= 10 ? "enabled" : "disabled";
            return $"--disable-translate --disable-popup-blocking --disable-sync --disable-features=msForceBrowserSignIn --autoplay-policy=no-user-gesture-required --touch-events={touchEvents} --no-default-browser-check --no-first-run --disable-client-side-phishing-detection --disable-domain-reliability --metrics-recording-only --safebrowsing-disable-auto-update";
        }

        private static string _fixedEdgeRuntimeFolder;

        /// <summary>
        /// Dossier du runtime WebView2 FIXE embarqué, s'il est livré avec l'app,
        /// sinon <c>null</c> (→ Evergreen système). Chemin attendu :
        /// <c>&lt;InstallDir&gt;/Edge/x64/msedgewebview2.exe</c> (ou x86).
        /// Mis en cache (résolution disque faite une seule fois).
        /// </summary>
        internal static string GetFixedEdgeRuntimeFolder()
        {
            if (_fixedEdgeRuntimeFolder != null)
                return _fixedEdgeRuntimeFolder.Length == 0 ? null : _fixedEdgeRuntimeFolder;

            try
            {
                string exeDir = Path.GetDirectoryName(AssemblyInfoHelper.GetAssemblyLocation) ?? string.Empty;
                string arch = Environment.Is64BitProcess ? "x64" : "x86";
                string folder = Path.Combine(exeDir, "Edge", arch);
                string exe = Path.Combine(folder, "msedgewebview2.exe");
                if (File.Exists(exe))
                {
                    string ver = "?";
                    try { ver = FileVersionInfo.GetVersionInfo(exe).FileVersion ?? "?"; }
                    catch { }
                    PlayerErrorHelper.WriteLogInfo($"SetUpEdge: runtime WebView2 FIXE embarqué détecté v{ver} ({folder})");
                    _fixedEdgeRuntimeFolder = folder;
                    return folder;
                }
                PlayerErrorHelper.WriteLogInfo("SetUpEdge: pas de runtime WebView2 embarqué (Edge\\" + arch + ") → Evergreen système.");
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.WriteLogError("GetFixedEdgeRuntimeFolder", ex);
            }
            _fixedEdgeRuntimeFolder = string.Empty;
            return null;
        }

        private void SetUpEdge()
        {
            Environment.SetEnvironmentVariable("WEBVIEW2_ADDITIONAL_BROWSER_ARGUMENTS", GetChromiumExtraCommand());

            // A-AVA-265 : runtime WebView2 FIXE embarqué (Edge\<arch>\), s'il est
            // livré ; absent → Evergreen système reste le repli.
            string fixedRuntime = GetFixedEdgeRuntimeFolder();
            if (fixedRuntime != null)
                Environment.SetEnvironmentVariable("WEBVIEW2_BROWSER_EXECUTABLE_FOLDER", fixedRuntime);

            string webuserdatafolder = Path.Combine(AppContextParams.BelvarioPlayerDataFolder, "WebUserDataFolder");
            if (!Directory.Exists(webuserdatafolder))
                Directory.CreateDirectory(webuserdatafolder);

            if (Directory.Exists(webuserdatafolder))
                Environment.SetEnvironmentVariable("WEBVIEW2_USER_DATA_FOLDER", webuserdatafolder);
        }

        // ---------------------------------------------------------------
        // RustDesk — Windows + Android
        // ---------------------------------------------------------------

        /// <summary>
        /// Garde anti-réentrance du démarrage RustDesk : le 2e appel
        /// concurrent est rejeté.
        /// </summary>
        private int _rustDeskInitializing = 0;
        private CancellationTokenSource _rustDeskCts;
        private const string RustDeskServerHost = "rustdesk.player.example";
        private const string RustDeskServerKey = "RUSTDESK_SERVER_KEY_PLACEHOLDER";

        /// <summary>
        /// Démarre RustDesk selon le cycle de vie côté device.
        /// Non installé : installeur embarqué. Installé : mise à jour éventuelle
        /// puis portable + watchdog.
        /// </summary>
        public async Task InitRustDeskAsync()
        {
            if (Interlocked.CompareExchange(ref _rustDeskInitializing, 1, 0) != 0)
            {
                PlayerErrorHelper.WriteLogInfo("InitRustDeskAsync — déjà en cours, appel ignoré.");
                return;
            }

            try
            {
                PlayerErrorHelper.WriteLogInfo("InitRustDeskAsync >>>");

                if (!RustDeskServiceManager.IsDeviceEligible())
                    return;

                RustDesk = CreateRustDeskService();

                // Android : le service natif tient le cycle complet.
                if (OperatingSystem.IsAndroid())
                {
                    _rustDeskCts?.Cancel();
                    _rustDeskCts?.Dispose();
                    _rustDeskCts = new CancellationTokenSource();
                    await RustDesk.InstallAsync(null, null, _rustDeskCts.Token).ConfigureAwait(false);
                    return;
                }

                string bundledInstaller = RustDeskServiceManager.FindInstaller(AppDomain.CurrentDomain.BaseDirectory);
                if (!RustDeskServiceManager.IsInstalled)
                {
                    if (bundledInstaller == null)
                    {
                        PlayerErrorHelper.WriteLogInfo("InitRustDeskAsync — installeur introuvable dans BaseDirectory, abandon.");
                        return;
                    }
                    PlayerErrorHelper.WriteLogInfo("RustDesk installeur trouvé : " + Path.GetFileName(bundledInstaller));
                    _rustDeskCts?.Cancel();
                    _rustDeskCts?.Dispose();
                    _rustDeskCts = new CancellationTokenSource();
                    await RustDesk.InstallAsync(bundledInstaller, null, _rustDeskCts.Token).ConfigureAwait(false);
                    StartRustDeskLogWatcher();
                    return;
                }

                // Déjà installé : copie de l'installeur embarqué s'il est plus récent.
                if (bundledInstaller != null)
                {
                    try
                    {
                        var installed = RustDeskServiceManager.GetInstalledVersion();
                        var bundled = FileVersionInfo.GetVersionInfo(bundledInstaller).FileVersion;
                        if (installed != null && bundled != null &&
                            System.Version.TryParse(installed, out var v1) &&
                            System.Version.TryParse(bundled, out var v2) && v2 > v1)
                        {
                            PlayerErrorHelper.WriteLogInfo($"RustDesk mise à jour : {installed} → {bundled}");
                            await RustDesk.StopPortableAsync().ConfigureAwait(false);
                            Directory.CreateDirectory(Path.GetDirectoryName(RustDeskServiceManager.ExePath));
                            File.Copy(bundledInstaller, RustDeskServiceManager.ExePath, overwrite: true);
                            PlayerErrorHelper.WriteLogInfo("RustDesk mise à jour copiée.");
                        }
                    }
                    catch (Exception ex)
                    {
                        PlayerErrorHelper.WriteLogInfo("InitRustDeskAsync — vérification mise à jour échouée : " + ex.Message);
                    }
                }

                if (await RustDeskServiceManager.IsPortableRunningAsync().ConfigureAwait(false))
                {
                    await RustDesk.StopPortableAsync().ConfigureAwait(false);
                }

                // Phase portable : settings.toml, process, mot de passe, déclaration.
                await RustDesk.WriteTomlAsync().ConfigureAwait(false);
                await RustDesk.EnsurePortableRunningAsync().ConfigureAwait(false);

                await Task.Delay(2000).ConfigureAwait(false);
                await RustDesk.ApplyPasswordAsync().ConfigureAwait(false);
                await Task.Delay(2000).ConfigureAwait(false);
                await RustDesk.RegisterToApiAsync().ConfigureAwait(false);

                _rustDeskCts?.Cancel();
                _rustDeskCts?.Dispose();
                _rustDeskCts = new CancellationTokenSource();
                RustDesk.KeepOnLine(_rustDeskCts.Token);
                StartRustDeskLogWatcher();

                PlayerErrorHelper.WriteLogInfo("InitRustDeskAsync <<<");
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("InitRustDeskAsync error", ex);
            }
            finally
            {
                Interlocked.Exchange(ref _rustDeskInitializing, 0);
            }
        }

        /// <summary>
        /// Construit le service RustDesk cross-platform (Windows + Android)
        /// avec config serveur + traçage + API endpoint.
        /// </summary>
        private IRustDeskService CreateRustDeskService()
        {
            var svc = RustDeskServiceManager.Initialize(
                RustDeskServerHost,
                RustDeskServerKey,
                GetRustDeskApiEndpoint(),
                SettingsHelper.AppSettings.ImmatDevice);

            svc.OnStatusChanged += msg => PlayerErrorHelper.WriteLogInfo("RustDesk : " + msg);
            svc.OnError += err => PlayerErrorHelper.WriteLogError(new Exception(err), "RustDesk error : " + err);
            svc.OnInstallCompleted += async (id, pwd) =>
            {
                // L'ID RustDesk est enregistré dans AppSettings.RustDeskId.
                PlayerErrorHelper.WriteLogInfo("RustDesk installé. ID=" + id);
                if (!string.IsNullOrEmpty(id) && SettingsHelper.AppSettings != null
                    && SettingsHelper.AppSettings.RustDeskId != id)
                {
                    SettingsHelper.AppSettings.RustDeskId = id;
                    await SettingsHelper.SaveAppSettingsAsync().ConfigureAwait(false);
                }
            };

            return svc;
        }

        /// <summary>
        /// Android uniquement : relance la déclaration RustDesk déjà installée
        /// sans re-jouer l'installation. Gardé par _rustDeskInitializing pour
        /// rejeter un deuxième appel concurrent, comme InitRustDeskAsync.
        /// </summary>
        public Task ResumeRustDeskOnAndroidAsync()
        {
            if (Interlocked.CompareExchange(ref _rustDeskInitializing, 1, 0) != 0)
                return Task.CompletedTask;
            try
            {
                if (!RustDeskServiceManager.IsDeviceEligible() ||
                    !RustDeskServiceManager.IsInstalled ||
                    RustDeskServiceManager.LoadInfo().PasswordDateUtc == null)
                    return Task.CompletedTask;

                RustDesk = CreateRustDeskService();
                _rustDeskCts?.Cancel();
                _rustDeskCts?.Dispose();
                _rustDeskCts = new CancellationTokenSource();
                RustDesk.KeepOnLine(_rustDeskCts.Token);
                PlayerErrorHelper.WriteLogInfo("RustDesk : déclaration au serveur reprise au démarrage (sans pilotage).");
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("ResumeRustDeskOnAndroidAsync error", ex);
            }
            finally
            {
                Interlocked.Exchange(ref _rustDeskInitializing, 0);
            }
            return Task.CompletedTask;
        }

        private static int _rustDeskLogWatcherSubscribed;

        private static void StartRustDeskLogWatcher()
        {
            var watcher = RustDeskServiceManager.LogWatcher;
            // Les abonnements sont posés UNE fois sur le watcher partagé.
            if (Interlocked.Exchange(ref _rustDeskLogWatcherSubscribed, 1) == 0)
            {
                watcher.OnConnected += () => PlayerErrorHelper.WriteLogInfo("RustDesk connecté au serveur");
                watcher.OnDisconnected += () => PlayerErrorHelper.WriteLogError(null, "RustDesk déconnecté du serveur");
                watcher.OnLogLine += line => PlayerErrorHelper.WriteLogInfo("RustDesk log: " + line);
            }
            watcher.Start(Path.GetDirectoryName(RustDeskServiceManager.ExePath));
        }

        /// <summary>
        /// Endpoint serveur pour l'enregistrement RustDesk (serveur/api/Device/RegisterRustDesk),
        /// construit depuis AppContextParams.ServerRoot.
        /// </summary>
        private string GetRustDeskApiEndpoint()
        {
            try
            {
                string serverRoot = AppContextParams.ServerRoot;
                if (string.IsNullOrWhiteSpace(serverRoot)) return null;
                return serverRoot + "api/Device/RegisterRustDesk";
            }
            catch { return null; }
        }
    }
}
