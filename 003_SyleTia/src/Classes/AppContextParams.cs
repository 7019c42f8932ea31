using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;

using LibVLCSharp.Shared;

using LorveRia;

using LorsaRo.DTO.DevicesCommunication;
using LorsaRo.Enums;
using LorsaRo.Enums.Device;

using SyleTia.Classes.Helper;
using SyleTia.Classes.Power;
using SyleTia.Classes.Services;

using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace SyleTia.Classes
{
    public static class AppContextParams
    {
        // Facteurs d'échelle — exposés en static parce que les Views les consomment via Binding.
        public static double WidthCoeff = 1;
        public static double HeightCoeff = 1;
        public static double OriginalScreenWidth = 1920;
        public static double OriginalScreenHeight = 1080;

        private const string _MBLocalResourcesFolder = "AlriTorPlayerResources";
        public const string screensavedname = "screen.txt";
        public const string LastScreenSavedNameJs = "screen.json";
        private static bool? _AllowAutoUpdateApp;

        /// <summary>
        /// Mise à jour automatique autorisée : non désactivée dans les réglages, URL de mise à jour absolue valide et application installée via Velopack.
        /// Évaluée une seule fois puis mémorisée.
        /// </summary>
        public static bool AllowAutoUpdateApp
        {
            get
            {
                // The result is cached for the process lifetime; later changes to
                // DisableAutoUpdate or UpdateURL are not picked up until restart.
                if (!_AllowAutoUpdateApp.HasValue)
                {
                    // Short-circuit order keeps Uri.TryCreate from running on a blank URL; on
                    // 32-bit processes the tested URL already carries the "/x86" suffix.
                    bool canUpdate = !SettingsHelper.AppSettings.DisableAutoUpdate
                        && !string.IsNullOrWhiteSpace(ServerAppUpdateURL)
                        && Uri.TryCreate(ServerAppUpdateURL, UriKind.Absolute, out _);
                    _AllowAutoUpdateApp = canUpdate && SquirrelHelper.IsVelopackApp;
                }
                return _AllowAutoUpdateApp.Value;
            }
        }

        private static string _lng = "FR";
        public static string Lng
        {
            get
            {
                // Assigning null or empty through the setter silently falls back to "FR" on the
                // next read, so Lng never returns an empty code.
                if (string.IsNullOrEmpty(_lng))
                    _lng = "FR";
                return _lng;
            }
            set { _lng = value; }
        }

        private static string _forcedLng = string.Empty;
        /// <summary>
        /// Si lng est défini à ALL par défaut, c'est le lng forcé par l'utilisateur que l'on affichera en premier
        /// </summary>
        public static string ForcedLng
        {
            get { return _forcedLng; }
            set { _forcedLng = value; }
        }

        private static bool _NetWorkConnectionState = true;
        public static bool NetWorkConnectionState
        {
            get { return _NetWorkConnectionState; }
            set { _NetWorkConnectionState = value; }
        }

        private static int _DownloadThreadNB;
        public static int DownloadThreadNB
        {
            // Volatile read and write keep the value visible across download threads; compound
            // updates must go through the two methods below instead.
            get { return Volatile.Read(ref _DownloadThreadNB); }
            set { Volatile.Write(ref _DownloadThreadNB, value); }
        }

        // Atomic increment / decrement: bare `++` / `--` across two threads could
        // lose updates. Interlocked guarantees the counter never dips below 0.
        public static int IncrementDownloadThreadNB()
        {
            return Interlocked.Increment(ref _DownloadThreadNB);
        }

        public static int DecrementDownloadThreadNB()
        {
            // Compare-and-swap loop: retries until no other thread changed the counter between the
            // read and the write, so concurrent decrements never push it below 0.
            int current, next;
            do
            {
                current = Volatile.Read(ref _DownloadThreadNB);
                // Already at 0 or below: returns 0 without writing, so an extra decrement is a
                // no-op rather than an error.
                if (current <= 0)
                    return 0;
                next = current - 1;
            }
            while (Interlocked.CompareExchange(ref _DownloadThreadNB, next, current) != current);
            return next;
        }

        private static string _lstTaches = string.Empty;
        public static string LstTaches
        {
            get { return _lstTaches; }
            set { _lstTaches = value; }
        }

        private static string _lstGuichet = string.Empty;
        public static string LstGuichet
        {
            get { return _lstGuichet; }
            set { _lstGuichet = value; }
        }

        private static string _PromptCustomFields = String.Empty;
        public static string PromptCustomFields
        {
            get { return _PromptCustomFields; }
            set { _PromptCustomFields = value; }
        }

        public static bool PromptCustomFieldsHasValue()
        {
            // Requires more than two non-blank characters, so a value such as "[]" or "{}" counts
            // as empty.
            return (!String.IsNullOrEmpty(PromptCustomFields) && PromptCustomFields.Trim().Length > 2);
        }

        private static string _NoPrintTaches = String.Empty;
        public static string NoPrintTaches
        {
            get { return _NoPrintTaches; }
            set { _NoPrintTaches = value; }
        }

        /// <summary>
        /// Culture name is lower-cased before construction, giving "fr"; culture names are
        /// case-insensitive so this matches "FR".
        /// </summary>
        private static CultureInfo _ci = new CultureInfo("FR".ToLower());
        public static CultureInfo Ci
        {
            get
            {
                // Any Chinese culture is swapped for the first allowed culture whose name ends in
                // "zh-Hans"; if none is allowed this returns null, so callers reading
                // TwoLetterISOLanguageName would throw.
                if (_ci.TwoLetterISOLanguageName == "zh")
                    return UseFullItems.AllowedCulturesArray.Where(c => c.Name.EndsWith("zh-Hans")).FirstOrDefault();
                else
                    return _ci;
            }
            set { _ci = value; }
        }

        public static bool IsModePaysageScreen
        {
            get
            {
                return (Resol_Screen_width > Resol_Screen_height);
            }
        }

        private static double _resol_screen_width = 0;
        public static double Resol_Screen_width
        {
            get
            {
                // Width is read once and cached; a 0 result (no primary screen yet) leaves the
                // cache empty so the next access retries.
                if (_resol_screen_width == 0 && WPFStaticTools.GetPrimaryScreen != null)
                    _resol_screen_width = WPFStaticTools.GetPrimaryScreen?.Bounds.Size.Width ?? 0;
                return _resol_screen_width;
            }
        }

        private static double _resol_screen_height = 0;
        public static double Resol_Screen_height
        {
            get
            {
                // Same lazy caching as the width: once non-zero, later resolution or rotation
                // changes are not reflected.
                if (_resol_screen_height == 0 && WPFStaticTools.GetPrimaryScreen != null)
                    _resol_screen_height = WPFStaticTools.GetPrimaryScreen?.Bounds.Size.Height ?? 0;
                return _resol_screen_height;
            }
        }

        public static int KbHeight
        {
            get
            {
                bool isPaysageScreen = IsModePaysageScreen;
                // Keyboard height is 35% of the screen height in both orientations; a 1080-high
                // screen gives 378.
                return (int)(Resol_Screen_height * 0.35);
            }
        }

        public static int KbWith
        {
            get
            {
                // Landscape keyboards take 75% of the width (1920 gives 1440), portrait ones 95%
                // (1080 gives 1026).
                if (IsModePaysageScreen)
                    return (int)(Resol_Screen_width * 0.75);
                else
                    return (int)(Resol_Screen_width * 0.95);
            }
        }

        private static double _window_screen_width = 0;
        public static double Window_Screen_width
        {
            get
            {
                // Keeps the last known main view width, so the value stays valid after the view is
                // gone instead of dropping to 0.
                MainView mainView = WindowHelper.GetMainView();
                if (mainView != null)
                    _window_screen_width = mainView.Width;

                return _window_screen_width;
            }
        }

        /// <summary>
        /// Lecture live du mode de rendu contenu et de l'échelle courante de la fenêtre principale.
        /// L'échelle vient du TopLevel de MainView ; faute de contexte : 1 (jamais de crash).
        /// </summary>
        public static double ContentDecodeScale
        {
            get
            {
                try
                {
                    // Missing settings default to mode "Off"; a missing TopLevel defaults the
                    // render scaling to 1.
                    string mode = SettingsHelper.AppSettings?.RenderContentAtNativeResolution ?? "Off";
                    double rs = TopLevel.GetTopLevel(WindowHelper.GetMainView())?.RenderScaling ?? 1d;
                    string pourquoi;
                    return TraceContentScale(RenderScalePolicy.ResolveContentScale(mode, rs, RenderScalePolicy.Cap, out pourquoi), mode, rs, pourquoi);
                }
                catch
                {
                    // Any failure while resolving the scale yields 1, the neutral decode factor.
                    return 1d;
                }
            }
        }

        private static double _lastTracedContentScale = double.NaN;

        /// <summary>
        /// Trace la valeur du facteur de décodage uniquement quand elle change.
        /// </summary>
        private static double TraceContentScale(double value, string mode, double renderScaling, string pourquoi)
        {
            // Equals rather than == so the initial NaN compares correctly; the first value is
            // always logged because NaN never equals a real number.
            if (value.Equals(_lastTracedContentScale))
                return value;
            _lastTracedContentScale = value;
            try
            {
                PlayerErrorHelper.WriteLogInfo(string.Format(CultureInfo.InvariantCulture, "[RENDERSCALE] ContentDecodeScale = {0:0.##} (mode='{1}' RenderScaling={2:0.##}) — {3}", value, mode, renderScaling, pourquoi));
            }
            catch
            {
                // Logging purement diagnostique
            }
            return value;
        }

        private static double _window_screen_height = 0;
        public static double Window_Screen_height
        {
            get
            {
                MainView mainView = WindowHelper.GetMainView();
                if (mainView != null)
                    _window_screen_height = mainView.Height;

                return _window_screen_height;
            }
        }

        private static bool _isPubMode = false;
        public static bool IsPubMode
        {
            get { return _isPubMode; }
            set { _isPubMode = value; }
        }

        public static string MBLocalResourcesFolder
        {
            get { return _MBLocalResourcesFolder; }
        }

        private static string _BelvarioPlayerScreenShotFolder = String.Empty;
        public static string BelvarioPlayerScreenShotFolder
        {
            get
            {
                if (string.IsNullOrEmpty(_BelvarioPlayerScreenShotFolder))
                {
                    try
                    {
                        // Relies on BelvarioPlayerDataFolder; if that resolved to empty, the combined
                        // path is relative and creation may fail, leaving this empty too.
                        _BelvarioPlayerScreenShotFolder = System.IO.Path.Combine(BelvarioPlayerDataFolder, "ScreenShots");
                        if (!System.IO.Directory.Exists(_BelvarioPlayerScreenShotFolder))
                            System.IO.Directory.CreateDirectory(_BelvarioPlayerScreenShotFolder);
                    }
                    catch (Exception)
                    {
                        // Reset to empty on failure so the next access retries instead of keeping
                        // a path that could not be created.
                        _BelvarioPlayerScreenShotFolder = String.Empty;
                    }
                }

                return _BelvarioPlayerScreenShotFolder;
            }
        }


        private static string _BelvarioPlayerDataFolder = String.Empty;
        public static string BelvarioPlayerDataFolder
        {
            get
            {
                if (string.IsNullOrEmpty(_BelvarioPlayerDataFolder))
                {
                    // Trailing separators are stripped so paths joined later do not carry a
                    // doubled separator.
                    _BelvarioPlayerDataFolder = System.IO.Path.Combine(RootDataFolder, MBLocalResourcesFolder).TrimEnd(new char[] { '\\', '/' });
                    try
                    {
                        if (!System.IO.Directory.Exists(_BelvarioPlayerDataFolder))
                            System.IO.Directory.CreateDirectory(_BelvarioPlayerDataFolder);
                    }
                    catch (Exception)
                    {
                        // Empty on failure; dependents such as VoicesFolder treat empty as "no
                        // data folder" and return empty themselves.
                        _BelvarioPlayerDataFolder = String.Empty;
                    }
                }

                return _BelvarioPlayerDataFolder;
            }
        }

        // Invalide les dossiers mis en cache pour qu'ils soient résolus à nouveau
        // au prochain accès (par exemple après un changement de dossier de données).
        public static void ResetDataFolderCache()
        {
            // Both are cleared together because the screenshot folder is derived from the data
            // folder and would otherwise keep pointing at the old location.
            _BelvarioPlayerDataFolder = String.Empty;
            _BelvarioPlayerScreenShotFolder = String.Empty;
        }

        public const string VoicesFolderName = "Voices";

        // Dossier du cache audio des voix.
        public static string VoicesFolder
        {
            get
            {
                string dataFolder = BelvarioPlayerDataFolder;
                // Guards against combining with an empty data folder, which would produce a
                // relative "Voices" path in the working directory.
                return String.IsNullOrEmpty(dataFolder) ? String.Empty : System.IO.Path.Combine(dataFolder, VoicesFolderName);
            }
        }

        /// <summary>
        /// Vide le cache audio voix : les états de gouvernance puis les fichiers .wav.
        /// Retourne (fichiers supprimés, octets libérés) pour l'UI.
        /// </summary>
        public static (int files, long bytes) ClearVoicesCache()
        {
            int files = 0;
            long bytes = 0;
            try
            {
                string folder = VoicesFolder;
                if (String.IsNullOrEmpty(folder) || !System.IO.Directory.Exists(folder))
                    return (0, 0);
                // Governance states are removed before the audio files so no state keeps referring
                // to a file that is already deleted.
                LorveRia.Voice.VoiceCacheGovernor.DeleteAllStates(folder);
                foreach (string wav in System.IO.Directory.EnumerateFiles(folder, "*.wav", System.IO.SearchOption.AllDirectories))
                {
                    try
                    {
                        // Length is read before deleting because it cannot be read afterwards;
                        // bytes and files only count successful deletions.
                        long len = new System.IO.FileInfo(wav).Length;
                        System.IO.File.Delete(wav);
                        bytes += len;
                        files++;
                    }
                    catch
                    {
                        // fichier verrouillé (lecture/génération en cours) — ignoré délibérément
                    }
                }
            }
            catch
            {
                // immunité best-effort : un cache purgeable ne doit jamais faire planter l'UI
            }
            return (files, bytes);
        }

        public static string ServerRoot
        {
            get
            {
                return SettingsHelper.AppSettings.serverRoot.Trim().ToLower().TrimEnd('/') + "/";
            }
        }

        public static string ServerAppUpdateURL
        {
            get
            {
                string url = SettingsHelper.AppSettings.UpdateURL.Trim().ToLower().TrimEnd('/');
                return Environment.Is64BitProcess ? url : url + "/x86";
            }
        }

        // Dossier racine des données : celui des réglages s'il est défini, sinon celui de la plateforme.
        public static string RootDataFolder
        {
            get
            {
                string dataLocation = SettingsHelper.AppSettings?.dataLocation;
                if (!string.IsNullOrWhiteSpace(dataLocation))
                    return dataLocation;

                return PlatformPaths.GetRootDataFolder();
            }
        }

        public static string ServerProxy
        {
            get
            {
                // Never returns null, so callers can test with string.IsNullOrEmpty or compare to
                // empty without a null check.
                if (!string.IsNullOrEmpty(SettingsHelper.AppSettings.serverProxy))
                    return SettingsHelper.AppSettings.serverProxy;
                else
                    return string.Empty;
            }
        }

        public static bool UseHardwareAcceleration
        {
            get { return SettingsHelper.AppSettings.UseHardwareAcceleration; }
        }

        // When AppSettings is not loaded yet, these return 0 / empty values
        // meaning "not yet configured".
        public static int IDSite => SettingsHelper.AppSettings?.IDSite ?? 0;

        public static string LibelleDevice => SettingsHelper.AppSettings?.LibelleDevice ?? string.Empty;

        public static int IDCompte => SettingsHelper.AppSettings?.IDCompte ?? 0;

        private static int _IDComptePub = 0;
        public static int IDComptePub
        {
            get { return _IDComptePub; }
            set { _IDComptePub = value; }
        }

        /// <summary>
        /// Falls back to "0000" when settings are not loaded, unlike the IDs above which fall back
        /// to 0.
        /// </summary>
        public static string DeviceIdentity=> SettingsHelper.AppSettings?.ImmatDevice ?? "0000";

        public static string ScreenPath { get; set; } = string.Empty;

        private static DateTime _lastLaunchTime = DateTime.UtcNow;
        public static DateTime LastLaunchTime
        {
            get { return _lastLaunchTime; }
            set { _lastLaunchTime = value; }
        }

        /// <summary>
        /// Hook Android : elapsedRealtime (ms), injecté au boot.
        /// </summary>
        public static Func<long>? AndroidElapsedRealtimeMsHook { get; set; }

        /// <summary>
        /// Hook Android : version majeure GL ES, injectée au boot — permet d'écarter la vidéo native sur le matériel trop ancien.
        /// </summary>
        public static Func<int>? AndroidGlEsMajorVersionHook { get; set; }

        // A-AVA-061 : en dessous de GL ES 3, la surface de la vidéo native est corrompue.
        private const int MinGlEsMajorForNativeVideo = 3;
        private static bool? _androidNativeVideoSupported;

        /// <summary>
        /// Gate vidéo Android : vrai sur GPU GL ES ≥ 3.x, résultat mémorisé dès qu'une version majeure a pu être lue.
        /// </summary>
        public static bool IsAndroidNativeVideoSupported
        {
            get
            {
                if (_androidNativeVideoSupported.HasValue)
                    return _androidNativeVideoSupported.Value;
                int major = 0;
                try
                {
                    // A throwing or absent hook is treated like GL not yet initialised (major 0).
                    major = AndroidGlEsMajorVersionHook?.Invoke() ?? 0;
                }
                catch
                {
                }
                bool supported = major >= MinGlEsMajorForNativeVideo;
                // Majeure lue (≥ 1) = constat hardware définitif pour la session ; 0 = méthode absente / GL non initialisé → retentative au prochain accès.
                if (major >= 1)
                {
                    _androidNativeVideoSupported = supported;
                    PlayerErrorHelper.WriteLogInfo($"[VIDEO-CAPS] Android native video {(supported ? "ENABLED" : "SKIPPED")} — GL ES major={major} (seuil ≥{MinGlEsMajorForNativeVideo} ; B22 Mali-450 = GL ES 2.0).");
                }
                return supported;
            }
        }

        /// <summary>
        /// Désactive la vidéo native Android pour la session quand un échec de sortie vidéo est constaté au runtime.
        /// </summary>
        public static void ReportAndroidNativeVideoOutputFailure(string reason)
        {
            // Logs only on the first failure; repeated reports after the gate is already off are
            // ignored.
            if (_androidNativeVideoSupported == false)
                return;
            // Overrides any cached positive result from the GL ES check for the rest of the
            // session.
            _androidNativeVideoSupported = false;
            PlayerErrorHelper.WriteLogInfo($"[VIDEO-CAPS] Android native video DISABLED pour la session — échec vout constaté au runtime : {reason} (A-AVA-061).");
        }

        /// <summary>
        /// Gate global de la passe 2 (A-AVA-058) : « On » = la View persiste à travers les re-launches dans le même processus.
        /// Toujours désactivé sur Android. Off → comportement strictement inchangé.
        /// </summary>
        public static bool PersistentVideoPlayerEnabled =>
            !OperatingSystem.IsAndroid() && IsOn(SettingsHelper.AppSettings?.PersistentVideoPlayer);

        /// <summary>
        /// M22-6 : composition hors-écran des WebViews Windows activée (« On »).
        /// </summary>
        public static bool WebViewOffscreenCompositionEnabled =>
            OperatingSystem.IsWindows() && IsOn(SettingsHelper.AppSettings?.WebViewOffscreenComposition);

        /// <summary>
        /// M22-6 : vidéo forcée en logiciel dans les WebViews Windows (« On »).
        /// </summary>
        public static bool WebViewForceSoftwareVideoEnabled =>
            OperatingSystem.IsWindows() && IsOn(SettingsHelper.AppSettings?.WebViewForceSoftwareVideo);

        // Factorisé : les interrupteurs partagent la même sémantique « On » stricte.
        private static bool IsOn(string flagValue) =>
            string.Equals(flagValue, "On", StringComparison.OrdinalIgnoreCase);

        private static DateTime? _LastWinRebootTime = null;
        public static async Task PreloadLastWinRebootTimeAsync()
        {
            // Lets the costly reboot-time lookup run off the UI thread at startup so the
            // synchronous getter below returns the cached value.
            if (!_LastWinRebootTime.HasValue)
            {
                var ucPower = new UCPower();
                DateTime last = await ucPower.GetLastRebootTimeAsync().ConfigureAwait(false);
                _LastWinRebootTime = last;
            }
        }

        public static DateTime LastWinRebootTime
        {
            get
            {
                // Falls back to a blocking lookup if the async preload has not completed; both
                // paths write the same cache.
                if (!_LastWinRebootTime.HasValue)
                {
                    var ucPower = new UCPower();
                    _LastWinRebootTime = ucPower.GetLastRebootTime();
                }
                return _LastWinRebootTime.Value;
            }
        }

        public static async Task<DeviceIdentityInfo> GetDeviceBaseInfosAsync(string immat)
        {
            PlayerErrorHelper.WriteLogInfo($"AppContextParams.GetDeviceBaseInfosAsync >>> immat='{immat}' ServerRoot='{AppContextParams.ServerRoot}'");
            DeviceIdentityInfo? retour = null;
            try
            {
                // This placeholder identity is never sent to the server; the method returns null
                // for it.
                if (immat != WPFCommon.DemoImmat)
                {
                    PlayerErrorHelper.WriteLogInfo($"AppContextParams.GetDeviceBaseInfosAsync calling Inscription.GetDeviceInfo (baseUrl='{ServerRoot}' immat='{immat}')");
                    retour = await LorveRia.RestCaller.Inscription.GetDeviceInfo(ServerRoot, immat);
                    PlayerErrorHelper.WriteLogInfo("AppContextParams.GetDeviceBaseInfosAsync GetDeviceInfo returned: " +
                        (retour == null
                            ? "null"
                            : $"IDCompte={retour.IDCompte} IDSite={retour.IDSite} LibelleMateriel='{retour.LibelleMateriel}' TypeCompte={retour.TypeCompte} SiteCountry='{retour.SiteCountry}' CompteCountry='{retour.CompteCountry}'")
                    );
                }
            }
            catch (Exception ex)
            {
                // Server or network failures are reported and turn into a null result rather than
                // an exception.
                PlayerErrorHelper.SendError("GetDeviceBaseInfosAsync Exception", ex);
            }
            PlayerErrorHelper.WriteLogInfo("AppContextParams.GetDeviceBaseInfosAsync <<< retour=" + (retour == null ? "null" : $"IDCompte={retour.IDCompte} IDSite={retour.IDSite}"));
            return retour;
        }
    }
}
