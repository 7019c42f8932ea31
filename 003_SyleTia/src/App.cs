/*
 * Boots the Avalonia player: Initialize loads the embedded appsettings.json into AppConfiguration
 * and starts Sentry, then OnFrameworkInitializationCompleted runs the common pre-init, the per-OS
 * init and CommonPostInit, and registers local fonts. It then builds the UI for whichever lifetime
 * Avalonia provides. Desktop gets a MainWindow, followed by storage, window management and
 * maintenance. Single-view (Android) either shows MainView at once or first shows a SplashView
 * inside a ContentControl host. From that splash, a background chain waits for rotation and/or the
 * WebView pre-warm, then swaps the host's Content to MainView. Failures in the boot helpers are
 * logged and the boot continues.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Threading;
using LorveRia;
using LorveRia.Controller;
using SyleTia.Classes;
using Microsoft.Extensions.Configuration;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Text.Json;
using System.Runtime.InteropServices;
using System.Net;
using LorsaRo.Interfaces;
using System.Security.Principal;
using Avalonia.Threading;

using SyleTia.Classes.Helper;
using Avalonia.Markup.Xaml.MarkupExtensions;




namespace SyleTia
{
    public partial class App : SyleTia.Classes.SingleInstanceApplication
    {
        /// <summary>
        /// Assigned only in Initialize when the embedded resource is found; otherwise it stays
        /// null, which is why readers such as the Sentry call use the ?. operator.
        /// </summary>
        public static IConfiguration AppConfiguration { get; private set; }

        public override void Initialize()
        {

            // XAML resources are loaded before anything else, so styles exist before any window or
            // view is created.
            AvaloniaXamlLoader.Load(this);
            // Charge appsettings.json embarqué dans l'exécutable (embedded resource)
            try
            {
                // Returns null when no manifest resource has this exact name; the configuration is
                // then simply left unset.
                using var stream = typeof(App).Assembly.GetManifestResourceStream(
                    "SyleTia.appsettings.json");

                if (stream != null)
                {
                    // Build reads the JSON from the stream here, before the using declaration
                    // disposes it at the end of the try block.
                    AppConfiguration = new ConfigurationBuilder()
                        .AddJsonStream(stream)
                        .Build();
                }
            }
            catch (Exception ex) { TracerLog.WriteLogError("App.Initialize appsettings.json load", ex); }
            // Sentry boot precoce (diag).
            try
            {
                // Proxy de boot personnalisé, transmis à Sentry.
                System.Net.IWebProxy bootProxy = SyleTia.Classes.Helper.ProxyHelper.ReadBootCustomProxy();
                // With no configuration, the DSN passed is null; any exception is logged and does
                // not stop the boot.
                LorveRia.Diagnostics.SentryBootstrap.Init(AppConfiguration?["Sentry:Dsn"], null, bootProxy);
            }
            catch (Exception ex) { TracerLog.WriteLogError("App.Initialize SentryBootstrap.Init failed", ex); }
        }

        /// <summary>
        /// Being async void, this method's awaits run while the framework continues;
        /// base.OnFrameworkInitializationCompleted is reached only after every awaited step below
        /// has finished.
        /// </summary>
        public override async void OnFrameworkInitializationCompleted()
        {
            // When pre-init fails, Linux ends the process at once with exit code 0, while other
            // platforms go through ShutDownPlayer; either way base initialization is never called.
            if (!this.CommonPreInit())
            {
                if (OperatingSystem.IsLinux())
                {
                    Environment.Exit(0);
                }
                else
                {
                    this.ShutDownPlayer();
                }
                return;
            }

            // Vérification des assemblies critiques — fire-and-forget, n'empêche pas le boot.
            if (OperatingSystem.IsWindows())
            {
                // The result is discarded, so this method never sees the outcome of the check or
                // any exception it throws.
                _ = Task.Run(SyleTia.Classes.Startup.AssemblyPreflight.VerifyCriticalAssemblies);
            }

            // Rapport diagnostic boot.
            SyleTia.Classes.Diagnostics.RenderBootReport.LogEffective();


            if (OperatingSystem.IsWindows())
            {
                WindowsInit();
            }
            else if (OperatingSystem.IsLinux())
            {
                LinuxInit();
            }
            else if (OperatingSystem.IsAndroid())
            {
                AndroidInit();
            }

            // Runs after the platform-specific init, and the font pack registration below comes
            // after it, reading IDCompte as it stands at that point.
            CommonPostInit();
            // Enregistre le pack de polices local au boot (racine de config commune + compte).
            SyleTia.Classes.Helper.PlayerFontLoader.RegisterLocalPackAtBoot(
                SyleTia.Classes.Helper.PlayerFontLoader.LocalConfigDataRoot(),
                SyleTia.Classes.AppContextParams.IDCompte);

            if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
            {
                // The window is assigned before storage is awaited, so it exists while storage is
                // being prepared.
                desktop.MainWindow = new MainWindow();
                await EnsureStorageReadyAsync();
                // Sous Windows, précharge LastWinRebootTime une fois le stockage prêt.
                if (OperatingSystem.IsWindows())
                {
                    // Done after storage is ready and before ManageWindowsAsync, so that the first
                    // read of WPFCommon.MinTimeAfterBoot, which caches LastWinRebootTime + 120 s
                    // permanently, sees the preloaded value.
                    await AppContextParams.PreloadLastWinRebootTimeAsync();
                }
                await ManageWindowsAsync();
                // Started without being awaited, so window setup is not held back by maintenance.
                RunStartupMaintenanceAsync();
                // Pré-chauffe Windows (flag gardé).
                if (OperatingSystem.IsWindows() && App.IsBootPrewarmFlagOn)
                {
                    // Needs both Windows and BootWebViewPrewarm set to "On"; it is started and not
                    // awaited.
                    SyleTia.Classes.Startup.WindowsStartupPrewarmer.RunAsync();
                }

            }
            else if (ApplicationLifetime is ISingleViewApplicationLifetime singleViewPlatform)
            {
                // Reboot OS récent : splash affiché pendant l'attente de rotation avant MainView.
                bool inBootSplashWindow = SyleTia.Classes.AndroidBootGracePolicy.IsInBootSplashWindow;

                SyleTia.Classes.Helper.PlayerErrorHelper.WriteLogInfo(
                    $"[BootSplash-DIAG] check single-view — IsAndroid={OperatingSystem.IsAndroid()} " +
                    $"hookNull={SyleTia.Classes.AppContextParams.AndroidElapsedRealtimeMsHook == null} " +
                    $"uptimeMs={SyleTia.Classes.AppContextParams.AndroidElapsedRealtimeMsHook?.Invoke() ?? -1L} → " +
                    $"inBootSplashWindow={inBootSplashWindow}");

                // In all three branches, MainView is assigned before storage is awaited, so the
                // screen is filled immediately; only the first two later swap the host's Content
                // to MainView.
                if (inBootSplashWindow)
                {
                    // Host stable : le SplashView vit dans un ContentControl, posé tout de suite
                    // comme MainView → rotation de contenu, jamais de changement de MainView.
                    var bootHost = new ContentControl
                    {
                        HorizontalAlignment = Avalonia.Layout.HorizontalAlignment.Stretch,
                        VerticalAlignment = Avalonia.Layout.VerticalAlignment.Stretch,
                        Content = new SplashView()
                    };
                    singleViewPlatform.MainView = bootHost;
                    SyleTia.Classes.Helper.PlayerErrorHelper.WriteLogInfo(
                        "[BootSplash] reboot OS récent (<2min) → splash affiché (dans ContentControl), attente rotation avant MainView");
                    // Maintenance pendant le splash.
                    await EnsureStorageReadyAsync();
                    RunStartupMaintenanceAsync();
                    // Discarded task: the rotation wait, minimum splash time, pre-warm and
                    // MainView swap all continue in the background after this method moves on.
                    _ = WaitRotationThenShowMainViewAsync(bootHost);
                }
                else if (IsBootWebViewPrewarmEnabled)
                {
                    // Pré-warm WebView au boot : SplashView d'abord, puis pré-warm et MainView.
                    var bootHost = new ContentControl
                    {
                        HorizontalAlignment = Avalonia.Layout.HorizontalAlignment.Stretch,
                        VerticalAlignment = Avalonia.Layout.VerticalAlignment.Stretch,
                        Content = new SplashView()
                    };
                    singleViewPlatform.MainView = bootHost;
                    await EnsureStorageReadyAsync();
                    RunStartupMaintenanceAsync();
                    // Same host pattern as the reboot case, but without the rotation wait or the
                    // minimum splash time.
                    _ = this.PreWarmThenShowMainViewAsync(bootHost);
                }
                else
                {
                    singleViewPlatform.MainView = new MainView();
                    await EnsureStorageReadyAsync();
                    RunStartupMaintenanceAsync();
                }
                // Identité du device résolue en arrière-plan.
                _ = RefreshDeviceIdentityInBackgroundAsync();
            }

            base.OnFrameworkInitializationCompleted();
        }

        /// <summary>Attend la rotation (événement OnDisplayChanged) avec filet 45 s,
        /// puis une marge 1,2 s, garantit un minimum de splash, puis pré-warm et pose MainView.</summary>
        private async Task WaitRotationThenShowMainViewAsync(ContentControl bootHost)
        {
            // Times the splash from when this method starts, which is just after the host was set
            // as MainView; the minimum splash check further down is based on it.
            var swBootSplash = System.Diagnostics.Stopwatch.StartNew();
            // Durée minimale d'affichage du splash.
            const int minSplashMs = 10000;

            var rotationTcs = new TaskCompletionSource();
            // The event may fire several times; TrySetResult makes every call after the first a
            // no-op.
            Action onDisplayChanged = () =>
            {
                SyleTia.Classes.Helper.PlayerErrorHelper.WriteLogInfo(
                    $"[BootSplash] rotation détectée (OnDisplayChanged) à {swBootSplash.ElapsedMilliseconds}ms");
                rotationTcs.TrySetResult();
            };

            bool byRotation = false;
            try
            {
                SyleTia.Classes.Helper.PlayerErrorHelper.WriteLogInfo(
                    $"[BootSplash] WaitRotation START — abonnement OnDisplayChanged (timeoutMax={45}s, minSplash={minSplashMs}ms)");
                SyleTia.Classes.Services.DisplayChangeNotifierManager.Current.OnDisplayChanged += onDisplayChanged;
                // Whichever finishes first wins; the 45 s delay is not cancelled when rotation
                // wins. ConfigureAwait(false) means the code that follows may run off the UI
                // thread.
                var winner = await Task.WhenAny(rotationTcs.Task, Task.Delay(TimeSpan.FromSeconds(45))).ConfigureAwait(false);
                byRotation = winner == rotationTcs.Task;
                SyleTia.Classes.Helper.PlayerErrorHelper.WriteLogInfo(
                    $"[BootSplash] sortie attente rotation/timeout — byRotation={byRotation} à {swBootSplash.ElapsedMilliseconds}ms");
                if (byRotation)
                {
                    // Marge 1,2 s pour le rendu stable après nouveau layout.
                    await Task.Delay(TimeSpan.FromMilliseconds(1200)).ConfigureAwait(false);
                }
                // Sinon (timeout) : pas de marge.
            }
            catch (Exception ex)
            {
                // An exception here leaves byRotation false, and the method still goes on to the
                // minimum splash wait and MainView.
                SyleTia.Classes.Helper.PlayerErrorHelper.SendError("WaitRotationThenShowMainViewAsync", ex);
            }
            finally
            {
                try
                {
                    // The handler is always removed, and failures are swallowed, so a late
                    // rotation event can no longer complete the task.
                    SyleTia.Classes.Services.DisplayChangeNotifierManager.Current.OnDisplayChanged -= onDisplayChanged;
                }
                catch { }
            }

            // Minimum de splash garanti, rotation détectée ou non.
            long elapsedMs = swBootSplash.ElapsedMilliseconds;
            // Example: rotation at 3000 ms plus the 1200 ms margin gives 4200 ms, so 5800 ms more
            // is waited; after the 45 s timeout, elapsed exceeds 10000 and there is no wait.
            if (elapsedMs < minSplashMs)
            {
                SyleTia.Classes.Helper.PlayerErrorHelper.WriteLogInfo(
                    $"[BootSplash] minimum splash non atteint (elapsed={elapsedMs}ms) → attente {minSplashMs - elapsedMs}ms de plus");
                // The cast is within int range because the remainder is always below 10000 ms
                // here.
                await Task.Delay((int)(minSplashMs - elapsedMs)).ConfigureAwait(false);
            }

            SyleTia.Classes.Helper.PlayerErrorHelper.WriteLogInfo(
                $"[BootSplash] fin attente (byRotation={byRotation}, total={swBootSplash.ElapsedMilliseconds}ms) → pré-warm + MainView");
            await this.PreWarmThenShowMainViewAsync(bootHost);
        }

        /// <summary>Pré-warm WebView sur fond SplashView, puis pose MainView.
        /// Toute erreur → MainView posée quand même (jamais de boot bloqué).</summary>
        private async Task PreWarmThenShowMainViewAsync(ContentControl bootHost)
        {
            try
            {
                // Returns immediately when the pre-warm flag is off; any exception is only
                // reported, so MainView is still set below.
                await RunUiThreadWebViewPrewarmAsync().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                SyleTia.Classes.Helper.PlayerErrorHelper.SendError("PreWarmThenShowMainViewAsync", ex);
            }

            // The Content swap is marshalled to the UI thread because the earlier awaits used
            // ConfigureAwait(false) and may have resumed elsewhere.
            await Dispatcher.UIThread.InvokeAsync(() =>
            {
                bootHost.Content = new MainView();
                SyleTia.Classes.Helper.PlayerErrorHelper.WriteLogInfo(
                    "[BootSplash] pré-warm terminé → MainView posé (splash retiré) — Loaded attendu");
            });
        }

        /// <summary>Pré-warm WebView sur le thread UI : court délai, attente du proxy (5 s max),
        /// puis pré-instanciation du provider en priorité basse.</summary>
        private static async Task RunUiThreadWebViewPrewarmAsync()
        {
            // Does nothing except on Android with BootWebViewPrewarm set to "On", whichever caller
            // invokes it.
            if (!App.IsBootWebViewPrewarmEnabled) return;

            // A 150 ms delay, then a wait on the browser proxy capped at 5000 ms, both before
            // touching the UI thread.
            await Task.Delay(150).ConfigureAwait(false);
            await SyleTia.Classes.Platform.Web.EmbeddedBrowserProxy
                .WaitAppliedAsync(5000).ConfigureAwait(false);

            // Priorité basse : le pré-warm ne doit pas se battre avec le Main pour le thread UI.
            await Dispatcher.UIThread.InvokeAsync(
                SyleTia.Classes.Platform.Web.WebView2Adapter.PrewarmAndroidProvider,
                DispatcherPriority.Background);
        }

        /// <summary>
        /// A case-insensitive match on "On", so "on" or "ON" also count; if AppSettings is null,
        /// the comparison is against null and the result is false.
        /// </summary>
        private static bool IsBootPrewarmFlagOn
            => string.Equals(SyleTia.Classes.Helper.SettingsHelper.AppSettings?.BootWebViewPrewarm,
                             "On",
                             StringComparison.OrdinalIgnoreCase);

        /// <summary>Pré-warm WebView activé = Android + Settings.BootWebViewPrewarm = "On".</summary>
        private static bool IsBootWebViewPrewarmEnabled
            => OperatingSystem.IsAndroid() && IsBootPrewarmFlagOn;

    }

}
