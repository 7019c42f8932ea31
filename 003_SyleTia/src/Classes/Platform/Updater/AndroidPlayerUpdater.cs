using System;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Avalonia.Threading;
using LorveRia.Web;
using SyleTia.Classes.Abstractions;
using SyleTia.Classes.Helper;

namespace SyleTia.Classes.Platform.Updater
{
    /// <summary>
    /// Auto-mise à jour du player Android pour un device contrôlé.
    ///
    /// <para>On réutilise le même <c>AppSettings.UpdateURL</c> que les plateformes
    /// desktop ; le feed Android est servi sous un chemin dédié :</para>
    ///   manifeste : &lt;base Android&gt;/releases.android.json
    ///   APK       : apkUrl du manifeste, ramené sur l'hôte d'UpdateURL.
    ///
    /// <para>L'installation passe par le hook <see cref="InstallApkHook"/> posé par le
    /// head Android ; sans hook ni Device Owner (<see cref="DeviceOwnerProbe"/>),
    /// l'auto-update reste inerte et ne touche pas le réseau.</para>
    /// <para>Download en streaming (buffer 1 Mo), contrôle de taille, vérif SHA-256
    /// contre le manifeste, purge des APK obsolètes, staging persistant et
    /// vérification périodique via un timer.</para>
    /// </summary>
    public sealed class AndroidPlayerUpdater : IUpdater
    {
        /// <summary>
        /// Prefix of the log lines; some log calls spell the same tag out literally instead, so a
        /// rename must cover both.
        /// </summary>
        private const string LogTag = "[AndroidUpdater]";

        /// <summary>
        /// Downloaded files are named with this prefix plus the versionCode and ".apk", and
        /// CleanupObsoleteApks parses the versionCode back out between the two, so the naming
        /// scheme and the purge must change together.
        /// </summary>
        private const string ApkFilePrefix = "AlriTorPlayer-";

        /// <summary>Marge disque (100 Mo) exigée en plus de la taille de l'APK.</summary>
        private const long DiskSafetyMarginBytes = 104857600L;

        /// <summary>
        /// Guards only the start and stop of the timer; the update cycle itself is gated by
        /// ProcessingUpdate and the single-flight install counter.
        /// </summary>
        private readonly object _lock = new();

        /// <summary>Posé par le head Android : vrai si l'app est Device Owner.</summary>
        public static Func<bool>? DeviceOwnerProbe;

        /// <summary>Posé par le head Android : installe silencieusement l'APK donné.</summary>
        public static Func<string, CancellationToken, Task<bool>>? InstallApkHook;

        /// <summary>
        /// Délai de quarantaine d'une version dont l'install a été tentée, pour le
        /// cycle standard ET l'install immédiate d'urgence.
        /// </summary>
        private static readonly TimeSpan FailedVersionBackoff = TimeSpan.FromDays(3);

        /// <summary>
        /// Non-null exactly while the periodic check is running; StartPeriodicCheck returns early
        /// when it is set, so a second call never adds a second timer.
        /// </summary>
        private DispatcherTimer? _timer;

        /// <summary>
        /// Static so the missing versionCode error is logged once per process, not on every tick.
        /// </summary>
        private static bool _versionCodeIndisponibleSignale;

        /// <summary>Vrai pendant le cycle auto-update complet (download + staging + install éventuelle) ;
        /// empêche un second cycle concurrent.</summary>
        public static bool ProcessingUpdate { get; set; }

        /// <summary>
        /// Web defaults make property matching case-insensitive and camelCase, which is what lets
        /// UpdateState, which has no JsonPropertyName attributes, round-trip through
        /// update_state.json.
        /// </summary>
        private static readonly JsonSerializerOptions JsonOpts = new(JsonSerializerDefaults.Web);

        public string Description => "Feed releases.android.json + PackageInstaller (Android, Device Owner ou INSTALL_PACKAGES)";

        /// <summary>
        /// Progress is never reported: subscriptions are accepted and dropped.
        /// </summary>
        public event Action<UpdaterProgress>? ProgressChanged
        {
            add { }
            remove { }
        }

        /// <summary>
        /// True seulement si : hook d'install posé, device confirmé Device Owner,
        /// auto-update non désactivée et feed résolvable. Sinon toute l'auto-update
        /// est inerte.
        /// </summary>
        public bool IsAutoUpdateAllowed
        {
            get
            {
                try
                {
                    // Evaluated on every call, so the Device Owner probe and the settings are read
                    // again each time; a device that loses Device Owner or gets DisableAutoUpdate
                    // set stops updating on the next check without a restart.
                    return InstallApkHook != null
                        && (DeviceOwnerProbe?.Invoke() ?? false)
                        && !SettingsHelper.AppSettings.DisableAutoUpdate
                        && !string.IsNullOrWhiteSpace(GetFeedUrl());
                }
                catch (Exception ex)
                {
                    // Any exception, including one thrown by the probe, is treated as "not
                    // allowed".
                    PlayerErrorHelper.SendError("[AndroidUpdater] IsAutoUpdateAllowed", ex);
                    return false;
                }
            }
        }

        /// <summary>
        /// Version annoncée par le feed : posée par
        /// <see cref="CheckForUpdatesAsync"/>, null dès que le device est à jour
        /// ou que le check échoue.
        /// </summary>
        public string? AvailableVersion { get; private set; }

        /// <summary>
        /// Libellé de version d'un feed Android pour l'UI : versionName quand il
        /// est renseigné ; sinon le versionCode brut.
        /// </summary>
        internal static string DescribeFeedVersion(string? versionName, long versionCode)
        {
            // Example: versionName " 2.4.1 " is shown as "2.4.1"; an empty name with versionCode
            // 241 is shown as "241".
            if (!string.IsNullOrWhiteSpace(versionName))
                return versionName.Trim();

            return versionCode.ToString(CultureInfo.InvariantCulture);
        }

        public async Task<bool> CheckForUpdatesAsync()
        {
            // Cleared before any early return, so a failed or disallowed check never leaves an old
            // version advertised.
            AvailableVersion = null;
            if (!IsAutoUpdateAllowed)
                return false;

            try
            {
                var feed = await FetchFeedAsync(CancellationToken.None).ConfigureAwait(false);
                if (feed == null)
                    return false;

                // An unknown current version (0) never counts as newer, so no update is reported.
                var isNewer = IsNewerThanCurrent(feed.VersionCode, GetCurrentVersionCode());

                if (isNewer)
                    AvailableVersion = DescribeFeedVersion(feed.VersionName, feed.VersionCode);

                return isNewer;
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("[AndroidUpdater] CheckForUpdatesAsync", ex);
                return false;
            }
        }

        /// <summary>
        /// Cycle complet : lit le feed, compare les versionCode, télécharge + vérifie
        /// le SHA si plus récent et stage la MAJ. L'urgence serveur
        /// (<c>forceNow</c> / min-version) déclenche en plus l'install immédiate.
        /// </summary>
        public async Task<bool> ApplyUpdatesAsync()
        {
            if (!IsAutoUpdateAllowed)
                return false;

            // This check and the assignment below are not atomic; they rely on calls coming from
            // the UI thread, as the timer ticks do.
            if (ProcessingUpdate)
            {
                PlayerErrorHelper.WriteLogInfo("[AndroidUpdater] ApplyUpdatesAsync — déjà en cours, ignoré");
                return false;
            }

            ProcessingUpdate = true;
            string? apkPath = null;
            try
            {
                var current = GetCurrentVersionCode();
                // Runs before the feed is fetched, so stale files and .tmp leftovers are removed
                // even when the feed turns out to be unreachable.
                CleanupObsoleteApks(current);
                // A staged version that is already installed is cleared first; otherwise the
                // "already staged" check below could match an obsolete state.
                var state = ClearStagedIfObsolete(current, LoadState());

                var feed = await FetchFeedAsync(CancellationToken.None).ConfigureAwait(false);
                if (feed == null)
                    return false;

                // The backoff applies to emergencies too: a version whose install was tried less
                // than 3 days ago is neither re-downloaded nor reinstalled, even with forceNow.
                if (!IsEligible(feed, current, state, out var deferredReason))
                {
                    PlayerErrorHelper.WriteLogInfo(
                        $"{LogTag} MAJ {feed.VersionName} disponible mais différée : {deferredReason}");
                    return false;
                }

                // Urgence serveur (forceNow / device en-dessous du minVersionCode) :
                // l'install est tentée immédiatement, même si la version est déjà stagée.
                var emergency = feed.ForceNow
                    || (feed.MinVersionCode > 0 && current < feed.MinVersionCode);

                // Télécharge + vérifie SEULEMENT si cette version n'est pas déjà
                // stagée sur disque.
                if (state == null
                    || state.StagedVersionCode != feed.VersionCode
                    || string.IsNullOrEmpty(state.StagedApkPath)
                    || !File.Exists(state.StagedApkPath))
                {
                    // Failures inside DownloadApkAsync are logged there and come back as null.
                    apkPath = await DownloadApkAsync(feed, CancellationToken.None).ConfigureAwait(false);
                    if (apkPath == null)
                        return false;

                    if (!await VerifyIntegrityAsync(apkPath, feed.Sha256, CancellationToken.None).ConfigureAwait(false))
                    {
                        PlayerErrorHelper.SendError(
                            $"[AndroidUpdater] SHA-256 invalide pour {feed.VersionName} → APK rejeté et purgé");
                        // Only the file is deleted here; the state still points to the previous
                        // staging, if there was one.
                        TryDelete(apkPath);
                        return false;
                    }

                    // The backoff fields (LastAttempted*) are kept when an existing state is
                    // reused, so a fresh download never resets the quarantine.
                    state ??= new UpdateState();
                    state.StagedVersionCode = feed.VersionCode;
                    state.StagedApkPath = apkPath;
                    state.StagedSha256 = feed.Sha256;
                    // Saving the state is what marks the version as staged; if the save fails the
                    // APK stays on disk and is picked up again by the size-based reuse in
                    // DownloadApkAsync.
                    SaveState(state);

                    PlayerErrorHelper.WriteLogInfo(
                        $"{LogTag} MAJ {feed.VersionName} STAGED → install au prochain restart{(emergency ? " (URGENCE : install immédiate)" : "")}");
                }

                // A non-urgent update returns true once staged; installation is left to
                // TryInstallStagedUpdateAsync, which the caller invokes at restart time.
                return emergency
                    ? await TryInstallStagedUpdateAsync().ConfigureAwait(false)
                    : true;
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("[AndroidUpdater] ApplyUpdatesAsync", ex);
                // The APK is deleted only on an unexpected exception; an APK from a successful
                // staging is never assigned here after an install attempt throws, since
                // TryInstallStagedUpdateAsync catches its own errors.
                TryDelete(apkPath);
                return false;
            }
            finally
            {
                // Always reset, even on an early return, so a failed cycle never blocks later
                // ticks.
                ProcessingUpdate = false;
            }
        }

        /// <summary>
        /// Single-flight : une seule install à la fois, les appels concurrents
        /// s'effacent silencieusement.
        /// </summary>
        private static int _installInProgress;

        /// <summary>
        /// Installe immédiatement une MAJ déjà stagée, via <see cref="InstallApkHook"/>
        /// et uniquement en Device Owner. Si la version stagée n'est pas plus récente
        /// que la version courante, rien n'est fait ; un APK stagé absent ou au SHA
        /// invalide annule le staging.
        /// </summary>
        public async Task<bool> TryInstallStagedUpdateAsync()
        {
            // 0 = free, 1 = busy. The compare-and-swap means only one caller, from any thread,
            // gets past this point.
            if (Interlocked.CompareExchange(ref _installInProgress, 1, 0) != 0)
            {
                PlayerErrorHelper.WriteLogInfo("[AndroidUpdater] TryInstallStagedUpdateAsync — install déjà en cours, ignoré (single-flight)");
                return false;
            }

            try
            {
                // Rechecked here because this method can be called directly at restart, without
                // going through IsAutoUpdateAllowed.
                if (InstallApkHook == null || !(DeviceOwnerProbe?.Invoke() ?? false))
                    return false;

                var state = LoadState();
                if (state == null || state.StagedVersionCode <= 0)
                    return false;

                var current = GetCurrentVersionCode();
                // An unknown current version (0) blocks the install, as does a staged version
                // equal to or older than the running one.
                if (current <= 0 || state.StagedVersionCode <= current)
                    return false; // rien de plus récent stagé

                if (string.IsNullOrEmpty(state.StagedApkPath) || !File.Exists(state.StagedApkPath))
                {
                    PlayerErrorHelper.WriteLogInfo(
                        $"{LogTag} staged {state.StagedVersionCode} introuvable sur disque → staging annulé");
                    // Only the state is cleared; a missing file leaves nothing to delete.
                    ClearStaged(state);
                    return false;
                }

                // ---- Garde-fou anti-loop ----
                // Une version déjà tentée n'est pas réinstallée avant la fin du backoff
                // (FailedVersionBackoff).
                if (state.LastAttemptedVersionCode == state.StagedVersionCode
                    && DateTime.UtcNow - state.LastAttemptUtc < FailedVersionBackoff)
                {
                    PlayerErrorHelper.WriteLogInfo(
                        $"{LogTag} staged {state.StagedVersionCode} en backoff (tentée {state.LastAttemptUtc:O}) → restart sans install");
                    return false;
                }

                // Espace disque : l'install copie l'APK → besoin de la taille de l'APK + marge.
                var apkSizeVehicule = new FileInfo(state.StagedApkPath).Length;
                // Example: a 60 MB APK needs about 160 MB free (60 + 100 MB margin).
                if (!HasEnoughFreeSpace(state.StagedApkPath, apkSizeVehicule + DiskSafetyMarginBytes, out var dispo))
                {
                    PlayerErrorHelper.SendError(
                        $"{LogTag} espace disque insuffisant pour installer la MAJ staged {state.StagedVersionCode} : " +
                        $"requis ~{(apkSizeVehicule + DiskSafetyMarginBytes) / 1048576} Mo (copie session + marge), dispo {dispo / 1048576} Mo → restart sans install");
                    return false;
                }

                // Hashed again just before the install, so a file that changed on disk since
                // staging is caught.
                if (!await VerifyIntegrityAsync(state.StagedApkPath, state.StagedSha256, CancellationToken.None).ConfigureAwait(false))
                {
                    PlayerErrorHelper.SendError(
                        $"{LogTag} staged {state.StagedVersionCode} SHA invalide au moment de l'install → purgé");
                    TryDelete(state.StagedApkPath);
                    ClearStaged(state);
                    return false;
                }

                // Marqué "tentée" AVANT l'install : une install ratée ne reboucle pas
                // avant la fin du backoff.
                state.LastAttemptedVersionCode = state.StagedVersionCode;
                // Saved to disk before the hook runs, so the quarantine holds even if the install
                // kills or restarts the process.
                state.LastAttemptUtc = DateTime.UtcNow;
                SaveState(state);

                PlayerErrorHelper.WriteLogInfo(
                    $"{LogTag} install silencieuse de la MAJ staged versionCode={state.StagedVersionCode} (remplace le restart)");

                // Success is the hook's own result; a process replaced by the install may never
                // reach the return.
                var ok = await InstallApkHook(state.StagedApkPath, CancellationToken.None).ConfigureAwait(false);
                if (!ok)
                {
                    PlayerErrorHelper.SendError(
                        $"{LogTag} install staged {state.StagedVersionCode} a échoué → restart standard (voir logs SilentInstall)");
                }

                return ok;
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("[AndroidUpdater] TryInstallStagedUpdateAsync", ex);
                return false;
            }
            finally
            {
                // Released on every path, including early returns and exceptions.
                Interlocked.Exchange(ref _installInProgress, 0);
            }
        }

        public void StartPeriodicCheck(TimeSpan interval)
        {
            lock (_lock)
            {
                if (_timer != null)
                    return;

                // Pas de gate d'arrêt sur IsAutoUpdateAllowed ici : le timer démarre
                // quand même et la condition est ré-évaluée à chaque tick.
                if (!IsAutoUpdateAllowed)
                {
                    PlayerErrorHelper.WriteLogInfo(
                        "[AndroidUpdater] StartPeriodicCheck — IsAutoUpdateAllowed=false au démarrage (UpdateURL absente, ni Device Owner ni INSTALL_PACKAGES, ou DisableAutoUpdate) ; timer démarré quand même, ré-évaluation à chaque tick");
                }

                // Ticks run on the UI dispatcher, which is what the non-atomic ProcessingUpdate
                // check relies on.
                _timer = new DispatcherTimer(DispatcherPriority.Normal) { Interval = interval };
                _timer.Tick += OnTimerTick;
                _timer.Start();

                PlayerErrorHelper.WriteLogInfo($"{LogTag} started (interval={interval}, {DateTime.UtcNow:O})");
            }
        }

        public void Stop()
        {
            lock (_lock)
            {
                if (_timer == null)
                    return;

                try
                {
                    // Exceptions from stopping are swallowed so the reference is still cleared and
                    // the timer can be started again.
                    _timer.Stop();
                    _timer.Tick -= OnTimerTick;
                }
                catch { }

                _timer = null;

                PlayerErrorHelper.WriteLogInfo($"{LogTag} stopped ({DateTime.UtcNow:O})");
            }
        }

        /// <summary>
        /// async void: every exception must be caught here, since one escaping would reach the
        /// dispatcher unhandled.
        /// </summary>
        private async void OnTimerTick(object? sender, EventArgs e)
        {
            // Skipping here avoids logging from ApplyUpdatesAsync, which runs the same gates again
            // itself.
            if (ProcessingUpdate || !IsAutoUpdateAllowed)
            {
                PlayerErrorHelper.WriteLogInfo($"{LogTag} tick skipped {DateTime.UtcNow:O} ProcessingUpdate:{ProcessingUpdate} IsAutoUpdateAllowed:{IsAutoUpdateAllowed}");
                return;
            }

            try
            {
                await ApplyUpdatesAsync().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("[AndroidUpdater] OnTimerTick", ex);
            }
        }

        /// <summary>
        /// Décision d'install d'un feed : version courante connue, versionCode
        /// strictement supérieur au courant, rollout activé côté serveur, et version
        /// du feed hors backoff si elle a déjà été tentée.
        /// </summary>
        private static bool IsEligible(
            AndroidReleaseFeed feed, long current, UpdateState? state, out string? reason)
        {
            if (current <= 0)
            {
                reason = "version courante inconnue (versionCode natif indisponible)";
                return false;
            }

            if (!IsNewerThanCurrent(feed.VersionCode, current))
            {
                reason = $"pas plus récent (feed={feed.VersionCode} <= courant={current})";
                return false;
            }

            if (!feed.RolloutEnabled)
            {
                reason = "rolloutEnabled=false (kill-switch serveur)";
                return false;
            }

            // No state (first run or unreadable file) means no backoff.
            if (state != null
                && state.LastAttemptedVersionCode == feed.VersionCode
                && DateTime.UtcNow - state.LastAttemptUtc < FailedVersionBackoff)
            {
                reason = $"backoff actif (tentée {state.LastAttemptUtc:O}, quarantaine {FailedVersionBackoff.TotalDays:0} j)";
                return false;
            }

            reason = null;
            return true;
        }

        internal static bool IsNewerThanCurrent(long feedVersionCode, long current)
        {
            // Example: feed 120 against current 119 is newer; against current 0 (unknown) it never
            // is.
            return current > 0 && feedVersionCode > current;
        }

        /// <summary>
        /// URL du manifeste Android, dérivée d'UpdateURL ; null si UpdateURL est vide.
        /// </summary>
        private static string? GetFeedUrl()
        {
            var baseUrl = SettingsHelper.AppSettings?.UpdateURL?.Trim().TrimEnd('/');
            if (string.IsNullOrWhiteSpace(baseUrl))
                return null;

            return $"{DeriveAndroidChannelBase(baseUrl)}/releases.android.json";
        }

        /// <summary>
        /// Dérive la base de canal Android depuis UpdateURL (idempotent) : une base
        /// se terminant déjà par "Android" est gardée telle quelle ; ".../Releases"
        /// et ".../Beta" reçoivent le suffixe "Android" accolé au segment de canal ;
        /// toute autre base reçoit le segment "/android". Seuls les segments de canal
        /// complets sont reconnus — pas un EndsWith("Releases") qui matcherait "PreReleases".
        /// </summary>
        private static string DeriveAndroidChannelBase(string baseUrl)
        {
            if (baseUrl.EndsWith("Android", StringComparison.OrdinalIgnoreCase))
                return baseUrl;

            if (baseUrl.EndsWith("/Releases", StringComparison.OrdinalIgnoreCase)
                || baseUrl.EndsWith("/Beta", StringComparison.OrdinalIgnoreCase))
                return baseUrl + "Android";

            return baseUrl + "/android";
        }

        /// <summary>
        /// Résout l'URL réelle de téléchargement à partir de l'apkUrl du feed :
        /// si l'apkUrl absolue pointe vers un autre hôte qu'UpdateURL, on garde le
        /// chemin et on rebascule sur le schéma, l'hôte et le port d'UpdateURL.
        /// <para>L'URL ne sert QU'à la connexion : l'intégrité est assurée par le
        /// contrôle SHA-256 du manifeste vs l'APK téléchargé.</para>
        /// </summary>
        private static string ResolveApkDownloadUrl(AndroidReleaseFeed feed)
        {
            var apkUrl = feed.ApkUrl;
            // A missing URL becomes an empty string; the GET that follows then fails and is caught
            // as a download error.
            if (string.IsNullOrWhiteSpace(apkUrl))
                return apkUrl ?? string.Empty;

            var baseUrl = SettingsHelper.AppSettings?.UpdateURL?.Trim();
            if (string.IsNullOrWhiteSpace(baseUrl))
                return apkUrl;

            try
            {
                // Only absolute http/https URLs on a different host are rewritten; relative or
                // other-scheme URLs go through unchanged.
                if (Uri.TryCreate(apkUrl, UriKind.Absolute, out var apk)
                    && Uri.TryCreate(baseUrl, UriKind.Absolute, out var baseUri)
                    && (apk.Scheme == Uri.UriSchemeHttp || apk.Scheme == Uri.UriSchemeHttps)
                    && (baseUri.Scheme == Uri.UriSchemeHttp || baseUri.Scheme == Uri.UriSchemeHttps)
                    && !string.Equals(apk.Host, baseUri.Host, StringComparison.OrdinalIgnoreCase))
                {
                    // Path and query are kept from apkUrl. Port -1 drops the explicit port when
                    // UpdateURL uses the scheme's default.
                    return new UriBuilder(apk)
                    {
                        Scheme = baseUri.Scheme,
                        Host = baseUri.Host,
                        Port = baseUri.IsDefaultPort ? -1 : baseUri.Port
                    }.Uri.ToString();
                }
            }
            catch
            {
            }

            return apkUrl;
        }

        private static async Task<AndroidReleaseFeed?> FetchFeedAsync(CancellationToken ct)
        {
            var url = GetFeedUrl();
            if (string.IsNullOrWhiteSpace(url))
                return null;

            try
            {
                using var resp = await ConnectionWeb.GetAnHttpClient.GetAsync(url, ct).ConfigureAwait(false);
                if (!resp.IsSuccessStatusCode)
                {
                    PlayerErrorHelper.WriteLogInfo($"{LogTag} feed {url} → HTTP {(int)resp.StatusCode} (aucune MAJ)");
                    return null;
                }
                var json = await resp.Content.ReadAsStringAsync(ct).ConfigureAwait(false);
                // A "null" body gives null, which the callers treat as "no feed". Missing fields
                // keep their defaults: versionCode 0, so no update, and rolloutEnabled true.
                return JsonSerializer.Deserialize<AndroidReleaseFeed>(json, JsonOpts);
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError($"[AndroidUpdater] FetchFeedAsync {url}", ex);
                return null;
            }
        }

        /// <summary>Télécharge l'APK dans updates/AlriTorPlayer-&lt;versionCode&gt;.apk (fichier .tmp puis renommage, buffer 1 Mo).</summary>
        private static async Task<string?> DownloadApkAsync(AndroidReleaseFeed feed, CancellationToken ct)
        {
            var dir = GetUpdatesDir();
            if (dir == null)
                return null;

            var finalPath = Path.Combine(dir, $"{ApkFilePrefix}{feed.VersionCode}.apk");
            var tmpPath = finalPath + ".tmp";

            try
            {
                // Réutilise un APK déjà présent et de bonne taille.
                if (File.Exists(finalPath) && new FileInfo(finalPath).Length == feed.SizeBytes)
                {
                    PlayerErrorHelper.WriteLogInfo($"{LogTag} APK {feed.VersionCode} déjà présent, réutilisé");
                    return finalPath;
                }

                // Espace disque : tmp + final coexistent pendant le renommage.
                if (feed.SizeBytes > 0
                    && !HasEnoughFreeSpace(dir, feed.SizeBytes * 2 + DiskSafetyMarginBytes, out var dispo))
                {
                    PlayerErrorHelper.SendError(
                        $"{LogTag} espace disque insuffisant pour la MAJ {feed.VersionCode} : " +
                        $"requis ~{(feed.SizeBytes * 2 + DiskSafetyMarginBytes) / 1048576} Mo (2× APK + marge), dispo {dispo / 1048576} Mo → download annulé (retry au prochain tick)");
                    return null;
                }

                // A .tmp left over from an interrupted run would otherwise be overwritten piece by
                // piece; FileMode.Create also truncates it.
                TryDelete(tmpPath);

                var apkUrl = ResolveApkDownloadUrl(feed);
                using var cts = CancellationTokenSource.CreateLinkedTokenSource(ct);
                // The 15-minute limit covers headers and body together, because the linked token
                // is passed to both.
                cts.CancelAfter(TimeSpan.FromMinutes(15)); // borne du téléchargement

                // ResponseHeadersRead streams the body straight to disk instead of buffering the
                // whole APK in memory.
                using var resp = await ConnectionWeb.GetAnHttpClient
                    .GetAsync(apkUrl, HttpCompletionOption.ResponseHeadersRead, cts.Token)
                    .ConfigureAwait(false);
                if (!resp.IsSuccessStatusCode)
                {
                    PlayerErrorHelper.SendError($"{LogTag} download {apkUrl} → HTTP {(int)resp.StatusCode}");
                    return null;
                }

                using (var httpStream = await resp.Content.ReadAsStreamAsync(cts.Token).ConfigureAwait(false))
                using (var fs = new FileStream(tmpPath, FileMode.Create, FileAccess.Write, FileShare.None, 1048576, useAsync: true))
                {
                    await httpStream.CopyToAsync(fs, 1048576, cts.Token).ConfigureAwait(false);
                }

                var downloaded = new FileInfo(tmpPath).Length;
                // Size 0 in the feed disables this check, leaving the SHA-256 as the only
                // verification.
                if (feed.SizeBytes > 0 && downloaded != feed.SizeBytes)
                {
                    PlayerErrorHelper.SendError(
                        $"{LogTag} taille APK inattendue (attendu={feed.SizeBytes}, reçu={downloaded}) → rejet");
                    TryDelete(tmpPath);
                    return null;
                }

                // File.Move without overwrite throws if the target exists, so any stale final file
                // is removed first.
                TryDelete(finalPath);
                File.Move(tmpPath, finalPath);
                PlayerErrorHelper.WriteLogInfo($"{LogTag} APK {feed.VersionCode} téléchargé ({downloaded / (1024 * 1024)} Mo) → {finalPath}");
                return finalPath;
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("[AndroidUpdater] DownloadApkAsync", ex);
                TryDelete(tmpPath);
                return null;
            }
        }

        private static async Task<bool> VerifyIntegrityAsync(string apkPath, string? expectedSha256, CancellationToken ct)
        {
            // An empty sha256 always rejects the APK, so a feed without a hash can never be
            // installed.
            if (string.IsNullOrWhiteSpace(expectedSha256))
            {
                PlayerErrorHelper.SendError("[AndroidUpdater] feed sans sha256 → refus (intégrité non vérifiable)");
                return false;
            }

            try
            {
                using var sha = SHA256.Create();
                using var fs = File.OpenRead(apkPath);
                // ToHexString gives uppercase hex; the comparison ignores case, so lowercase
                // hashes in the feed also match.
                var computed = Convert.ToHexString(await sha.ComputeHashAsync(fs, ct).ConfigureAwait(false));
                var ok = string.Equals(computed, expectedSha256.Trim(), StringComparison.OrdinalIgnoreCase);
                if (!ok)
                    PlayerErrorHelper.SendError($"{LogTag} SHA mismatch attendu={expectedSha256} calculé={computed}");
                return ok;
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("[AndroidUpdater] VerifyIntegrityAsync", ex);
                return false;
            }
        }

        /// <summary>
        /// versionCode courant, lu via <see cref="NativeVersionCodeProvider"/> (hook posé
        /// par le head Android). 0 si indisponible.
        /// </summary>
        private static long GetCurrentVersionCode()
        {
            if (NativeVersionCodeProvider.TryGetVersionCode(out var code))
                return code;

            // Signalé une fois par run : sans versionCode natif l'auto-update est de fait
            // désactivé (IsEligible refuse current<=0) et les APK obsolètes ne sont plus purgés.
            if (!_versionCodeIndisponibleSignale)
            {
                _versionCodeIndisponibleSignale = true;
                PlayerErrorHelper.WriteLogError(
                    "[AndroidUpdater] versionCode natif indisponible (hook non posé ou "
                    + "PackageManager muet) — l'auto-update est de fait DÉSACTIVÉ (IsEligible "
                    + "refuse current<=0) et les APK obsolètes ne seront plus purgés. Vérifier "
                    + "que le head Android pose NativeVersionCodeProvider.VersionCodeHook au "
                    + "démarrage.");
            }

            return 0; // inconnue → le check retournera false (prudent)
        }

        private static string? GetUpdatesDir()
        {
            try
            {
                var dir = Path.Combine(AppContextParams.RootDataFolder, "updates");
                // Creates the folder when missing; called for every state access, so the folder is
                // recreated if it has been deleted.
                Directory.CreateDirectory(dir);
                return dir;
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("[AndroidUpdater] GetUpdatesDir", ex);
                return null;
            }
        }

        private static string? GetStatePath()
        {
            var dir = GetUpdatesDir();
            return dir == null ? null : Path.Combine(dir, "update_state.json");
        }

        private static UpdateState? LoadState()
        {
            try
            {
                var path = GetStatePath();
                if (path == null || !File.Exists(path))
                    return null;

                // A corrupt file is read as "no state", which also drops the backoff for the next
                // cycle.
                return JsonSerializer.Deserialize<UpdateState>(File.ReadAllText(path), JsonOpts);
            }
            catch
            {
                return null;
            }
        }

        private static void SaveState(UpdateState state)
        {
            try
            {
                var path = GetStatePath();
                if (path == null)
                    return;

                var tmp = path + ".tmp";
                // Written to a .tmp and then moved over the target, so a crash leaves either the
                // old or the new state, never a half-written file.
                File.WriteAllText(tmp, JsonSerializer.Serialize(state, JsonOpts));
                File.Move(tmp, path, overwrite: true);
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("[AndroidUpdater] SaveState", ex);
            }
        }

        private static void ClearStaged(UpdateState state)
        {
            // The backoff fields are kept, so clearing the staging never lifts a quarantine.
            state.StagedVersionCode = 0;
            state.StagedApkPath = null;
            state.StagedSha256 = null;
            SaveState(state);
        }

        /// <summary>
        /// Solde le staging devenu obsolète (version stagée déjà installée ou dépassée).
        /// </summary>
        private static UpdateState? ClearStagedIfObsolete(long currentVersionCode, UpdateState? state)
        {
            try
            {
                // Example: staged 120 and current 120 (just installed) clears the staging; staged
                // 121 is kept.
                if (state != null
                    && state.StagedVersionCode > 0
                    && state.StagedVersionCode <= currentVersionCode)
                {
                    ClearStaged(state);
                    PlayerErrorHelper.WriteLogInfo(
                        $"{LogTag} staging soldé (versionCourante={currentVersionCode} ≥ staged)");
                }
            }
            catch
            {
            }

            return state;
        }

        private static void TryDelete(string? path)
        {
            if (string.IsNullOrEmpty(path))
                return;

            try
            {
                if (File.Exists(path))
                    File.Delete(path);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Espace libre du volume contenant <paramref name="path"/> ≥
        /// <paramref name="requiredBytes"/>. Best-effort : si l'espace est
        /// indéterminable on laisse passer.
        /// </summary>
        private static bool HasEnoughFreeSpace(string path, long requiredBytes, out long availableBytes)
        {
            availableBytes = -1;
            try
            {
                // A path on the volume is enough for DriveInfo on some platforms; the fallback
                // retries with the root.
                availableBytes = new DriveInfo(path).AvailableFreeSpace;
            }
            catch
            {
                try
                {
                    availableBytes = new DriveInfo(Path.GetPathRoot(path) ?? path).AvailableFreeSpace;
                }
                catch (Exception ex)
                {
                    PlayerErrorHelper.WriteLogInfo("[AndroidUpdater] espace disque indéterminable (" + ex.Message + ") → check ignoré (best-effort)");
                    // An unknown amount of space lets the operation go ahead rather than blocking
                    // updates.
                    return true;
                }
            }

            // When availableBytes is set by one of the two lookups, this is a straight comparison.
            return availableBytes >= requiredBytes;
        }

        /// <summary>Purge updates/ des .tmp et des APK du versionCode courant ou inférieur.</summary>
        private static void CleanupObsoleteApks(long currentVersionCode)
        {
            try
            {
                var dir = GetUpdatesDir();
                if (dir == null)
                    return;

                foreach (var file in Directory.EnumerateFiles(dir))
                {
                    var name = Path.GetFileName(file);

                    bool obsolete = false;
                    // Every .tmp file goes, including the .tmp left by SaveState; this is safe
                    // because cleanup and saving run within the same cycle, one after the other.
                    if (name.EndsWith(".tmp", StringComparison.OrdinalIgnoreCase))
                    {
                        obsolete = true;
                    }
                    else if (name.StartsWith(ApkFilePrefix, StringComparison.OrdinalIgnoreCase)
                             && name.EndsWith(".apk", StringComparison.OrdinalIgnoreCase))
                    {
                        // Example: "AlriTorPlayer-120.apk" gives "120". When the current version
                        // is 0 (unknown), only .tmp files are removed.
                        var codePart = name.Substring(ApkFilePrefix.Length, name.Length - ApkFilePrefix.Length - 4);
                        // Names that don't parse as a number are left in place.
                        if (long.TryParse(codePart, out var apkCode) && apkCode <= currentVersionCode)
                            obsolete = true;
                    }

                    if (obsolete)
                    {
                        TryDelete(file);
                        PlayerErrorHelper.WriteLogInfo($"{LogTag} purge {name} (obsolète, versionCourante={currentVersionCode})");
                    }
                }
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("[AndroidUpdater] CleanupObsoleteApks", ex);
            }
        }

        /// <summary>
        /// Feed Android (releases.android.json) : versionCode, versionName, apkUrl,
        /// sha256, sizeBytes, minVersionCode, forceNow, rolloutEnabled.
        /// </summary>
        private sealed class AndroidReleaseFeed
        {
            /// <summary>
            /// Read but never checked.
            /// </summary>
            [JsonPropertyName("schemaVersion")]
            public int SchemaVersion { get; set; }

            [JsonPropertyName("versionCode")]
            public long VersionCode { get; set; }

            [JsonPropertyName("versionName")]
            public string? VersionName { get; set; }

            [JsonPropertyName("apkUrl")]
            public string? ApkUrl { get; set; }

            [JsonPropertyName("sha256")]
            public string? Sha256 { get; set; }

            [JsonPropertyName("sizeBytes")]
            public long SizeBytes { get; set; }

            /// <summary>
            /// Seuil minimal : un device en-dessous déclenche l'install immédiate
            /// (urgence). 0 = aucun seuil.
            /// </summary>
            [JsonPropertyName("minVersionCode")]
            public long MinVersionCode { get; set; }

            /// <summary>
            /// Urgence explicite : déclenche l'install immédiate de la MAJ stagée.
            /// </summary>
            [JsonPropertyName("forceNow")]
            public bool ForceNow { get; set; }

            [JsonPropertyName("rolloutEnabled")]
            public bool RolloutEnabled { get; set; } = true;
        }

        /// <summary>
        /// État persistant des updates Android (updates/update_state.json) : anti-boucle
        /// d'install + MAJ stagée en attente d'install. Pas de secret stocké.
        /// </summary>
        private sealed class UpdateState
        {
            /// <summary>
            /// versionCode dont l'install a été tentée en dernier, base du backoff de 3 j.
            /// </summary>
            public long LastAttemptedVersionCode { get; set; }
            /// <summary>
            /// Compared with DateTime.UtcNow; the default (year 1) means no quarantine.
            /// </summary>
            public DateTime LastAttemptUtc { get; set; }

            /// <summary>versionCode de l'APK téléchargé + vérifié, en attente d'install.</summary>
            public long StagedVersionCode { get; set; }
            /// <summary>
            /// Absolute path saved as it was when staged; the file is checked for existence before
            /// every use.
            /// </summary>
            public string? StagedApkPath { get; set; }
            public string? StagedSha256 { get; set; }
        }
    }
}
