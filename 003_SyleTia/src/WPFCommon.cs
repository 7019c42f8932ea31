/*
 * Holds the player's shared constants: log file name, handler query templates, layout, animation,
 * media and web-navigation markers, and default asset paths. It also keeps a few pieces of
 * process-wide state: the application CancellationTokenSource with its rotation, the cached
 * earliest time after a Windows reboot, the build timestamp, and the resolved application
 * directory.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Media;
using LorveRia;
using LorveRia.Controller;
using System;
using System.Diagnostics.Contracts;
using static System.Decimal;
using System.Threading;
using System.Threading.Tasks;
using SyleTia.Classes;
using System.Net.Http;
using Svg;
using LorsaRo.Enums;
using SyleTia.Classes.Helper;
using Velopack;
using Avalonia.Threading;
using LorsaRo.Interfaces;
using LorsaRo.DTO.DevicesCommunication;
using LorveRia.Web;
using System.Text.Json;
using System.Net.Http.Json;
using SyleTia.Resources;


namespace SyleTia
{
    public static class WPFCommon
    {

        public const string BelvarioPlayerLogFile = "BelvarioPlayerNextLog.log";
        public const string NoSettingsYet = "NoSettingsYet";
        /// <summary>
        /// Composite format template: {0} receives the device immat, and the result is appended to
        /// a server root.
        /// </summary>
        public const string GetIDCompteFromImmatDevice = "httphandlers/handlerupdate.ashx?Query=GetIDCompteFromImmatDevice&ImmatDevice={0}&json=true";

        /// <summary>
        /// Two placeholders: {0} for the device immat and {1} for the device code.
        /// </summary>
        public const string GetRegisterDevice = "httphandlers/handlerupdate.ashx?Query=DoDeviceAssociation&deviceImmat={0}&deviceCode={1}";

        public const int MaxZindex = 9999999;
        public const string DemoImmat = "AK-$$-MB-00-00-00";
        /// <summary>
        /// Upper bound on size-changed iterations, paired with the smallest font size (6) allowed
        /// while fitting text.
        /// </summary>
        public const int SizeChangedMaxIteration = 20;
        public const int SizeChangedMinFontSize = 6;


        // Menus IMG
        public const double MainWindowPictoOpacity = 0.5f;
        public const int MainWindowPictoIconSize = 75;
        // 03-28-2024 : Suppression slide 
        public const string MainWindowDefaultEffectAnimation = "Opacity";
        public const int MainWindowiDtCheckNextScreenIntervalSeconds = 60;
        public const int MainWindowIntervalForceRefreshSCreen = 720; //12h of day
        public const int MainWindowIntervalBufferScreen = 15; // 15 mn
        public const int MainWindowMinHoursToAllowAutoRestart = 7; // 7 hours of day

        public const bool UseScaleTransForm = true; // 20-03-2024
        public const string GO__webbrow_ = "_GO__webbrowser_";
        public const string Home__webbrow_ = "_Home__webbrowser_";
        public const string Back__webbrow_ = "_Back__webbrowser_";
        public const string KeyBoard__webbrow_ = "_KeyBoard__webbrowser_";
        public const string CefBlank_page = "http://blank/blank.html";
        // Management of text 
        public const string boldStartTag = "<b>";
        public const string boldEndTag = "</b>";

        public const string defaultbuttoncolor = "#81a8cb";
        public const int shortdisplaymessage = 4; // seconds

        // Suppression ref cote client
        public const string Image_Prefix_name = "iz_image_";
        public const string Zone_Prefix_name = "_BelvarioHtmlElement_ctrl_rtb";

        // En Wpf le resource ne respect pas la casse : maj OU min
        public const string strCorrige = "⬅";
        public const string strClear = "❌";
        public const string gridCallerName = "_gridCaller";
        public const double CallerOpacityPopup = 0.75f;

        // Scroller name
        public const bool TextScrollerStoryboardControllable = true; // TRUE passe par un ScrollViewer dans une page Bas niveau !!!
        public const string Scroller_Prefix_name = "_Scroller_textcontainer";
        public const int ScrollingFPS = 100;

        // Defaut Media Control
        public const int Player_default_volume = 100;
        public const int Player_default_duree = 10; // Durée d'affichage des media fix de 10s (images)
        public const int height_thumbnail_gallery_saved = 150;

        // Ratio Hauteur VS Largeur
        public const int GalleryRatio = 5;

        // Animate Image (puis Media) Transition change
        public const string AnimateTransitionEffect = "Opacity";

        public const bool EnableAnimationTransition = true;

        public const string usehtml5 = "1";

        // Default Image (relative path)
        public const string mbdefaultimage_rel_path = "Images/logo_unique_loading_transp.gif";
        public const string MB_mbdefaultvideo_rel_path = "videos/MBIntro_2.mp4";
        public const string IZ_mbdefaultvideo_rel_path = "videos/IZIntro_2.mp4";

        /// <summary>
        /// Animation durations
        /// </summary>
        public static readonly TimeSpan DefaultAnimationDuration = TimeSpan.FromMilliseconds(1500);


        public static readonly TimeSpan ForcedLNGAnimationDuration = TimeSpan.FromMilliseconds(100);

        public const int dureeEffect = 1; // slower duration fo exit in sec
        /// <summary>
        /// Derived from the 15-minute constant, so changing MainWindowIntervalBufferScreen changes
        /// this interval as well.
        /// </summary>
        public static readonly TimeSpan Ts_BufferCheckDownloads = TimeSpan.FromMinutes(MainWindowIntervalBufferScreen);
        /// <summary>
        /// Derived from the 60-second constant above.
        /// </summary>
        public static readonly TimeSpan Ts_CheckNextScreen = TimeSpan.FromSeconds(MainWindowiDtCheckNextScreenIntervalSeconds);


        private const int NbSecToWaitAfterWindowsBoot = 120;

        /// <summary>
        /// The setter replaces the source directly, without cancelling or disposing the previous
        /// one; RotateApplicationCancelTokenSource is the path that does both.
        /// </summary>
        public static CancellationTokenSource ApplicationCancelTokenSource
        {
            get => _appCancelTokenSource;
            set => _appCancelTokenSource = value;
        }

        private static CancellationTokenSource _appCancelTokenSource = new CancellationTokenSource();

        // Remplace atomiquement le token, annule l'ancien puis le dispose après 30 s.
        public static void RotateApplicationCancelTokenSource()
        {
            // The swap happens first, so code reading the property from this point on gets the
            // fresh source while the old one is being cancelled.
            var old = Interlocked.Exchange(ref _appCancelTokenSource, new CancellationTokenSource());
            if (old == null) return; // premier token du process — pas d’ancien à disposer
            try { old.Cancel(); }
            catch (ObjectDisposedException) { return; } // ancien token déjà disposé ailleurs
            // Disposal is delayed by 30 s, so code still holding the old source can read its Token
            // during that window without ObjectDisposedException.
            _ = Task.Delay(TimeSpan.FromSeconds(30)).ContinueWith(_ =>
            {
                try { old.Dispose(); } catch { }
            });
        }

        /// <summary>
        /// Computed on first read and then frozen; a later change to
        /// AppContextParams.LastWinRebootTime does not affect it.
        /// </summary>
        private static DateTime? _minTimeAfterBoot = null;
        public static DateTime MinTimeAfterBoot
        {
            get
            {
                if (!_minTimeAfterBoot.HasValue)
                {
                    // Example: a reboot at 08:00:00 gives 08:02:00 (120 s later).
                    _minTimeAfterBoot = AppContextParams.LastWinRebootTime.AddSeconds(NbSecToWaitAfterWindowsBoot);
                }
                return _minTimeAfterBoot.Value;
            }
        }

        /// <summary>
        /// A mutable static field rather than a constant, so it can be switched at run time.
        /// </summary>
        public static bool EmulateMouseEventAsTouchEvents = false;

        /// <summary>
        /// Read once, when the type is first initialized.
        /// </summary>
        public static readonly string BuildVersion = LorveRia.AssemblyInfoHelper.GetBuildTimestamp(typeof(WPFCommon));

        private static string app_cur_directory = string.Empty;
        public static string App_Current_Directory
        {
            get
            {
                // The resolved folder is cached; on Android it depends on BelvarioPlayerDataFolder
                // being set before first access.
                if (string.IsNullOrWhiteSpace(app_cur_directory))
                {
                    if (OperatingSystem.IsAndroid())
                    {
                        app_cur_directory = AppContextParams.BelvarioPlayerDataFolder;
                    }
                    else
                    {
                        app_cur_directory = AppContext.BaseDirectory;
                    }
                }
                return app_cur_directory;
            }
        }
    }

}
