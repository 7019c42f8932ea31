/*
 * Manages this app's Velopack install, uninstall and update lifecycle, and its per-platform
 * auto-start. The lifecycle callbacks set up logging first if needed. The uninstall callback then
 * removes auto-start, the remote support service and the user settings files. Update checks and
 * updates each build an UpdateManager from AppContextParams.ServerAppUpdateURL. DoAsyncUpdate also
 * sets the SilentUpdater flags, reports progress, and clears the packages folder when it fails. On
 * Windows, auto-start is a value in the current user's Run registry key; on Android it is handed
 * to hook delegates the host assigns; other platforms report false.
 */
using Avalonia.Controls.ApplicationLifetimes;
using LorveRia.Controller;
using SyleTia.Classes.Abstractions;
using SyleTia.Classes.PlayerConfig;
using SyleTia.Classes.Services;
using SyleTia.Updater;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Velopack;
using Velopack.Locators;

namespace SyleTia.Classes.Helper
{
    public static class SquirrelHelper
    {
        public static bool IsFirstStart = false;
        /// <summary>
        /// Null until IsVelopackApp first runs; after that it holds the cached answer for the rest
        /// of the process.
        /// </summary>
        private static bool? _isVelopackInstall;

        // ─── Auto-start management (Windows registry) ───────────────────────

        public static Func<bool>? AndroidIsHomeDefaultHook;
        /// <summary>
        /// Called by AddAutoStart on Android; when it is unassigned, nothing happens but
        /// AddAutoStart still returns true.
        /// </summary>
        public static Action? AndroidRequestHomeHook;
        /// <summary>
        /// Called by RemoveAutoStart on Android, with the same unassigned behaviour as the request
        /// hook.
        /// </summary>
        public static Action? AndroidOpenHomeSettingsHook;

        /// <summary>
        /// Opens HKCU Run for writing, with null suppressed, so a missing key surfaces as an
        /// exception in the caller. Each caller disposes the returned key through using.
        /// </summary>
        public static RegistryKey OpenRunAtWindowsStartupRegistryKey() =>
            Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true)!;

        /// <summary>
        /// Registry value name shared by every auto-start read, write and delete below.
        /// </summary>
        const string AutoStartRunValueName = "AlriTorPlayer";

        /// <summary>
        /// Indicates whether the current application was installed with Velopack.
        /// The result is computed once and cached.
        /// </summary>
        public static bool IsVelopackApp
        {
            get
            {
                // Computed lazily on the first read; later reads return the cached value without
                // building another UpdateManager.
                if (_isVelopackInstall == null)
                {
                    try
                    {
                        var urlOrPath = AppContextParams.ServerAppUpdateURL;
                        // An empty or blank update URL is replaced with a local address so the
                        // manager can still be constructed and asked whether the app is installed.
                        if (string.IsNullOrWhiteSpace(urlOrPath))
                        {
                            urlOrPath = "http://localhost";
                        }

                        var um = new UpdateManager(urlOrPath);
                        _isVelopackInstall = um.IsInstalled;
                    }
                    catch
                    {
                        // Any failure is cached as false, so the check is not retried during this
                        // process.
                        _isVelopackInstall = false;
                    }

                    PlayerErrorHelper.WriteLogInfo("IsVelopackApp: " + _isVelopackInstall.Value);
                }

                return _isVelopackInstall.Value;
            }
        }

        // ─── Lifecycle hooks (Velopack lifecycle) ──────────────────────────

        // Install callback.
        public static void OnInstallFastCallback(string version)
        {
            // Lifecycle hooks can run before normal startup has configured logging, so logging is
            // set up before the first WriteLogInfo.
            EnsureHookLogging();
            try
            {
                PlayerErrorHelper.WriteLogInfo("OnInstallFastCallback " + PlayerAppHelper.GetAppName + " v" + version);
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("OnInstallFastCallback ERROR", ex);
            }
        }

        // Uninstall callback.
        public static void OnUninstallFastCallback()
        {
            EnsureHookLogging();
            try
            {
                PlayerErrorHelper.WriteLogInfo("OnUninstallFastCallback >>>");
                // RemoveAutoStart catches its own errors, so a registry failure does not stop the
                // service removal that follows.
                RemoveAutoStart();
                // Remote support: unregister the bundled RustDesk service.
                RustDeskServiceManager.Uninstall();
                PlayerErrorHelper.WriteLogInfo("OnUninstallFastCallback <<<");
            }
            catch (Exception ex)
            {
                // Execution then falls through to the settings removal, which sits outside this
                // try so a failure above never skips it.
                PlayerErrorHelper.SendError("OnUninstallFastCallback ERROR", ex);
            }
            // Effacer les réglages utilisateur.
            RemoveSettingsFiles();
        }

        // À la désinstallation, efface les fichiers de réglages utilisateur du dossier de réglages.
        private static void RemoveSettingsFiles()
        {
            try
            {
                string dir = SettingsFileLocator.GetSettingsFolder();
                // The deleted list holds full paths, and the log shows only their file names;
                // failures pair each path with its exception.
                var (deleted, failures) = SettingsFileLocator.DeleteSettingsFiles(dir);

                PlayerErrorHelper.WriteLogInfo(
                    $"OnUninstallFastCallback — réglages effacés dans '{dir}' : "
                    + $"{deleted.Count} fichier(s)"
                    + (deleted.Count > 0 ? " (" + string.Join(", ", System.Linq.Enumerable.Select(deleted, Path.GetFileName)) + ")" : "")
                    + $", {failures.Count} échec(s)");

                // Les échecs d'effacement sont journalisés, la désinstallation continue.
                foreach (var (path, ex) in failures)
                {
                    // Each failed file is logged separately, and the loop keeps going to the end.
                    PlayerErrorHelper.WriteLogError("OnUninstallFastCallback — effacement impossible : " + path, ex);
                }
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("OnUninstallFastCallback — effacement des réglages ERROR", ex);
            }
        }

        /// <summary>
        /// Ensures log4net has a configured appender before writing through
        /// PlayerErrorHelper, since the lifecycle hooks can fire before logging
        /// is initialized.
        /// </summary>
        private static void EnsureHookLogging()
        {
            // A configured repository means startup already installed an appender, so
            // reinitialising is skipped.
            if (log4net.LogManager.GetRepository().Configured)
            {
                return;
            }

            try
            {
                // Initialisation errors are swallowed so the hook still runs, even without a
                // working log.
                TracerLog.IntializeLog4net(
                    DataPathProviderManager.Current.GetLogFolderRoot(AppContextParams.BelvarioPlayerDataFolder),
                    WPFCommon.BelvarioPlayerLogFile);
            }
            catch
            {
            }
        }

        // ─── Update check ─────────────────────────────────────────────────

        /// <summary>
        /// Checks whether a new version is available for download.
        /// </summary>
        public static async Task<bool> HasUpdateAvailable()
            => await GetAvailableVersionAsync() != null;

        /// <summary>
        /// Version of the newest update available on <see cref="AppContextParams.ServerAppUpdateURL"/>,
        /// or <c>null</c> when no update is available / the check fails.
        /// </summary>
        public static async Task<string?> GetAvailableVersionAsync()
        {
            // Null means no update, a failed check or a non-Velopack install. An empty string
            // means an update exists but its version is unknown; HasUpdateAvailable counts that as
            // available.
            string? version = null;
            try
            {
                PlayerErrorHelper.WriteLogInfo("HasUpdateAvailable >>> " + AppContextParams.ServerAppUpdateURL);
                var mgr = new UpdateManager(AppContextParams.ServerAppUpdateURL);

                // Outside a Velopack install no check is made, and null is returned without a
                // result log line.
                if (mgr.IsInstalled)
                {
                    var info = await mgr.CheckForUpdatesAsync();
                    if (info != null)
                    {
                        // The string is set whenever info is non-null, even when the release
                        // version is missing, so the result still reads as found.
                        version = info.TargetFullRelease?.Version?.ToString() ?? string.Empty;
                    }

                    PlayerErrorHelper.WriteLogInfo("HasUpdateAvailable result: " + (version != null)
                        + (string.IsNullOrEmpty(version) ? string.Empty : " (version " + version + ")"));
                }
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("HasUpdateAvailable error: " + AppContextParams.ServerAppUpdateURL, ex);
            }

            return version;
        }

        /// <summary>
        /// Applies the update with optional progress feedback (phase + percent).
        /// Callers that do not need feedback may pass null.
        /// </summary>
        public static async Task<bool> DoAsyncUpdate(Action<UpdaterProgress>? onProgress, bool? doRestart = true)
        {
            bool ok = true;
            // Captured by Emit, so progress reports carry an empty version until a release is
            // found, and its version after that.
            string? targetVersion = string.Empty;
            // Keeps a failing progress subscriber from filling the log with one error per reported
            // percent.
            bool progressErrorLogged = false; // logger une seule fois si le subscriber casse

            // Null-safe progress reporter: a throwing subscriber is logged once and ignored.
            void Emit(UpdaterPhase phase, int percent)
            {
                if (onProgress == null) return;
                // Subscriber exceptions are caught here so they never abort the download.
                try { onProgress(new UpdaterProgress(phase, percent, targetVersion)); }
                catch (Exception ex)
                {
                    if (!progressErrorLogged)
                    {
                        progressErrorLogged = true;
                        PlayerErrorHelper.WriteLogError("DoAsyncUpdate onProgress subscriber failed", ex);
                    }
                }
            }

            try
            {
                PlayerErrorHelper.WriteLogInfo("DoAsyncUpdate >>> " + PlayerAppHelper.GetAppName);
                var mgr = new UpdateManager(AppContextParams.ServerAppUpdateURL);

                var info = await mgr.CheckForUpdatesAsync();
                if (info != null)
                {
                    targetVersion = info.TargetFullRelease?.Version?.ToString();

                    // Mark the update as in progress.
                    SilentUpdater.ProcessingUpdate = true;
                    PlayerErrorHelper.WriteLogInfo("DoAsyncUpdate update found: " + targetVersion);
                    // Each percent Velopack reports is forwarded as a Downloading phase; Staged
                    // 100 follows only after the download finishes.
                    await mgr.DownloadUpdatesAsync(info, p => Emit(UpdaterPhase.Downloading, p));
                    // Set only once the download has completed, so it stays false if
                    // DownloadUpdatesAsync throws.
                    SilentUpdater.UpdateDeployed = true;
                    PlayerErrorHelper.WriteLogInfo("DoAsyncUpdate download complete");
                    Emit(UpdaterPhase.Staged, 100);
                }
                else
                {
                    PlayerErrorHelper.WriteLogInfo("DoAsyncUpdate no update found");
                }

                // Only an explicit false skips the restart. Both true and null apply the update,
                // so DoAsyncUpdate(null) without a second argument restarts.
                if (info != null && doRestart != false)
                {
                    PlayerErrorHelper.WriteLogInfo("DoAsyncUpdate applying update and restarting");
                    new UpdateManager(AppContextParams.ServerAppUpdateURL).ApplyUpdatesAndRestart(info);
                }
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("DoAsyncUpdate Exception", ex);
                ok = false;
                // On failure only ProcessingUpdate is reset; UpdateDeployed keeps whatever value
                // it had.
                SilentUpdater.ProcessingUpdate = false;

                // A failed download leaves packages behind: remove them so the next attempt downloads in full.
                ClearPackagesToForceAFullDownload();
            }
            finally
            {
                PlayerErrorHelper.WriteLogInfo("DoAsyncUpdate <<<");
            }

            // False only when an exception was caught; finding no update still returns true.
            return ok;
        }

        private static void ClearPackagesToForceAFullDownload()
        {
            try
            {
                // Only files directly inside the packages folder are deleted; subfolders are left
                // in place.
                string packagesDir = Path.Combine(PlayerAppHelper.GetRootAppDirectory, "packages");
                if (Directory.Exists(packagesDir))
                {
                    foreach (string file in Directory.GetFiles(packagesDir))
                    {
                        FileFolderController.DeleteFile(file);
                    }
                }
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("ClearPackagesToForceAFullDownload Exception", ex);
            }
        }

        // ─── Auto-start management (Windows registry) ─────────────────────

        public static bool HasAutoStart()
        {
            if (OperatingSystem.IsAndroid())
            {
                // On Android, auto-start means the app is the default home app; with no hook
                // assigned this reports false.
                return AndroidIsHomeDefaultHook?.Invoke() ?? false;
            }

            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return false;
            }
            return HasRunAtWindowsStartupRegistry(AutoStartRunValueName);
        }

        public static bool AddAutoStart()
        {
            if (OperatingSystem.IsAndroid())
            {
                AndroidRequestHomeHook?.Invoke();
                // True means only that the hook was invoked, not that the user accepted the
                // change.
                return true;
            }

            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return false;
            }

            try
            {
                // The root app directory is where ResolveAutoStartExePath looks for the executable
                // first.
                CreateRunAtWindowsStartupRegistry(AutoStartRunValueName, PlayerAppHelper.GetRootAppDirectory);
                return true;
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("AddAutoStart error", ex);
                return false;
            }
        }

        public static bool RemoveAutoStart()
        {
            if (OperatingSystem.IsAndroid())
            {
                AndroidOpenHomeSettingsHook?.Invoke();
                return true;
            }

            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return false;
            }

            try
            {
                RemoveRunAtWindowsStartupRegistry(AutoStartRunValueName);
                return true;
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("RemoveAutoStart error", ex);
                return false;
            }
        }

        public static void CreateRunAtWindowsStartupRegistry(string appName, string appDirectory)
        {
            using var key = OpenRunAtWindowsStartupRegistryKey();
            // The path is quoted so a directory containing spaces is read as one command rather
            // than split into arguments.
            key.SetValue(appName, "\"" + ResolveAutoStartExePath(appDirectory, appName) + "\"");
        }

        // Auto-start must point at this executable. Prefer the running process image name inside
        // the app directory, then the running process path, else <appName>.exe in the app directory.
        private static string ResolveAutoStartExePath(string appDirectory, string appName)
        {
            // Example: if the process runs from D:\App\current\Player.exe and the app directory is
            // D:\App, D:\App\Player.exe is returned when it exists. Otherwise the process path
            // itself is returned, and if no process path is available, the app name plus .exe in
            // the app directory.
            var processFile = Process.GetCurrentProcess().MainModule?.FileName;
            var fileName = !string.IsNullOrWhiteSpace(processFile)
                ? Path.GetFileName(processFile)
                : appName + ".exe";

            var candidate = Path.Combine(appDirectory, fileName);
            if (File.Exists(candidate)) return candidate;

            if (!string.IsNullOrWhiteSpace(processFile))
            {
                return processFile;
            }

            return candidate;
        }

        public static void RemoveRunAtWindowsStartupRegistry(string appName)
        {
            // Checked first because RegistryKey.DeleteValue(string) throws when the value is
            // absent; this makes removal a no-op when nothing is registered.
            if (HasRunAtWindowsStartupRegistry(appName))
            {
                using var key = OpenRunAtWindowsStartupRegistryKey();
                key.DeleteValue(appName);
            }
        }

        public static bool HasRunAtWindowsStartupRegistry(string appName)
        {
            using var key = OpenRunAtWindowsStartupRegistryKey();
            // Any value under the name counts, even one pointing at another executable; its
            // contents are not compared with the current path.
            return key.GetValue(appName) != null;
        }

    }
}
