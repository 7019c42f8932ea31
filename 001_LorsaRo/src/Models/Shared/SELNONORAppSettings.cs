using Newtonsoft.Json;
using System;
using System.Linq;
using System.Xml.Serialization;

namespace LorsaRo.Models.Shared
{
    /// <summary>
    /// Per-device settings; the initializers are the defaults used when a stored value is missing.
    /// </summary>
    public class SELNONORAppSettings
    {
        //Which site should this device operate on by default?
        public int IDSite { get; set; }

        public int IDCompte { get; set; }

        public bool IsEidRequired { get; set; } 

        //Device ID we have it
        public int DeviceID { get; set; }


        /// <summary>
        /// Four-zero placeholder until a registration number is assigned.
        /// </summary>
        public string ImmatDevice { get; set; } = "0000";

        public string LibelleDevice { get; set; } = "";

        public bool UseHardwareAcceleration { get; set; } = true;

        //What time zone should this device operate on be default?
        public string TimeZone { get; set; } = "Romance Standard Time";

        // Where do I store the data. Empty is app directory
        public string dataLocation { get; set; } = "";

        // When to restart every day?
        public string RestartTime { get; set; } = "00:00";

        // Used to keep track when last restart occured
        public DateTime LastRestart { get; set; } = new DateTime(1900, 1, 1);

        //What FPS do we want on the scroller
        public int FPS {get;set;} = 30; 

        //What language pack do we use to display the UI?
        public string AppLang { get; set;} = "FR"; // FR or EN

        //What proxy, if any, should we use to fetch RSS content?
        public string serverProxy { get; set;} = "";

        // What proxy mode should we use?
        //   - System (Default) - Use the proxy server as declared in internet options
        //   - HTTPNETLMNTLM - Server requires NTML Authentication
        //   - Custom - Use the settings defined below
        //   WARNING: Ensure that both "proxyMode" and "serverProxy" are set correctly (they should be either both "custom" or both empty/set)
        public string proxyMode { get; set;} = "";

        //Reference URL from were we are fetching administrative settings
        public string serverRoot { get; set;} = "https://admin.signage.example/";

        //Name of printer to use to print documents
        public string DefaultPrinter { get; set; } = ""; 

        //Landing page configured or not?
        public bool FirstRun { get; set; } = true;

        /// <summary>
        /// Account type code that applies when no value has been loaded.
        /// </summary>
        public int TypeCompte { get; set; } = 3;

        //Update Link are stored here
        public string UpdateURL { get; set; } = "https://downloads.signage.example/";

        public string SiteCountry { get; set; } = "FR"; 

        public string CompteCountry { get; set; } = "FR"; 

        //Others Info sur l'installation pour les debugages
        public string JsonOther { get; set; } = "";

        //Gives the player build version
        public string PlayerVersion { get; set; } = "";

        /// <summary>
        /// Empty when no remote support ID is set.
        /// </summary>
        public string RustDeskId { get; set; } = "";

        // ===== Printer settings =====
        // Transport mode:
        //   ""               → Legacy System.Drawing path (default)
        //   "OsPrint"        → Route through PrintDocument with the user-selected OS printer
        //   "RawUsb"         → Direct USB bulk transfer
        //   "RawNetwork"     → Direct TCP:9100 to IP
        //   "RawSerial"      → Direct COM port
        public string PrinterTransport { get; set; } = ""; 

        /// <summary>
        /// Its meaning follows PrinterTransport: an OS printer name, a USB device, an IP address or
        /// a COM port.
        /// </summary>
        public string PrinterTarget { get; set; } = "";

        // Dialect:
        //   "" or "Auto"          → Auto-detect best listed dialect for print job
        //   "EscPos"              → Thermal printer, ESC/POS command set
        //   "Pcl5Gl"              → Laser/office printer, text via PCL
        //   "PostScript" / "Ps3L" → Printer speaking PostScript
        //   "RawGdi"              → Renders the bitmap and sends image bytes
        public string PrinterDialect { get; set; } = "EscPos";

        //ESC/POS page-cut operations support settings
        public bool PrinterCutPaper { get; set; } = true;   // Global master switch: send cut command at end of every card?
        /// <summary>
        /// Only has an effect when PrinterCutPaper is true.
        /// </summary>
        public bool PrinterPartialCut { get; set; } = true; // partial cut by default (leaves perf tag). 
                                                            // false = full guillotine cut (common for ticket rolls with separate perforation).

        public int PrinterPaperWidthMm { get; set; } = 72;
        /// <summary>
        /// When true, a detected width can override PrinterPaperWidthMm.
        /// </summary>
        public bool PrinterPaperWidthMmAutoDetect { get; set; } = true;

        public bool UseSignalRV2 { get; set; } = true;

        /// <summary>
        /// For example, at 72 mm and 95 percent, content is limited to about 68.4 mm.
        /// </summary>
        public int PrinterContentFillPercent { get; set; }= 95; // Limit content to 95% of the paper width

        public bool PrinterLocalRender { get; set; } = true;

        public bool MediaWebVideoStallWatchdog { get; set; } = true;

        /// <summary>
        /// These render switches hold text modes; "Off" keeps the default path, and any unknown
        /// value is left to the client.
        /// </summary>
        public string ScrollerBitmapMarquee { get; set; } = "Auto";
        public string ScrollerCompositionOffset { get; set; } = "Off";
        public string ScrollerAndroidRafPump { get; set; } = "Off";
        public string ScrollerRenderOverlays { get; set; } = "Off"; // "Off" | "TextPath" | "TextPathShadow"
        public string ScrollerBitmapCachePoc { get; set; } = "Off"; // "Off" | "On" | "AndroidScroller" | "AndroidPlayer" | "Android" | "ServerScroller" | "WindowsWGL"
        public string RenderingBackendWgl { get; set; } = "Off";
        public string Win32CompositionMode { get; set; } = "Off"; // "Off" | "PresentMerged" | "SaveLayer"
        public string ScrollerChunkedCache { get; set; } = "Off"; // "Off" | "AndroidScroller" | "AndroidMarquee" | "AndroidCompositePoc" | "WindowsWgl" | "ServerPoc"
        public string ScrollerLiveChunks { get; set; } = "Off"; // "Off" | "On" | "AndroidScroller" | "WindowsWgl" | "ServerPoc"
        public string RetainedBackgroundCache { get; set; } = "Off"; // "Off" | "AndroidScroller" | "AndroidCompositePoc" | "AndroidUi" | "WindowsWgl" | "ServerPoc"
        /// <summary>
        /// -1 and not 0, because 0 could be read as an actual limit.
        /// </summary>
        public int CompositionMaxDirtyRects { get; set; } = -1; // -1 = client default
        public int CompositionDirtyRectMergeEagerness { get; set; } = -1; // -1 = client default
        public string CompositionUseRegionDirtyRects { get; set; } = ""; // ""/"Default", "On", or "Off"
        public string RetainedWidgetCache { get; set; } = "Off"; // "Off" | "AndroidScroller" | "AndroidCompositePoc" | "AndroidUi" | "WindowsWgl" | "ServerPoc"
        public string WebViewOffscreenComposition { get; set; } = "Off";

        /// <summary> Software video path for app-level WebView hosts. Validate hardware video before enabling for kiosks. </summary>
        public string WebViewForceSoftwareVideo { get; set; } = "Off";

        /// <summary>
        /// Navigate the active WebView to about:blank before releasing it during player shutdown. This frees the page's audible/video
        /// resources deterministically instead of waiting on COM/browser-process finalization.
        /// </summary>
        public bool WebViewTeardownBlank { get; set; } = true;

        /// <summary>Cache flex-slot font-size measurements.</summary>
        public bool FontSizeMemoCache { get; set; } = true;
        /// <summary>
        /// "Auto" lets the client choose the configuration UI scale.
        /// </summary>
        public string ConfigUiScale { get; set; } = "Auto";
        public string ScreenOrientation { get; set; } = "Auto"; // 'Auto' | 'Portrait' | 'Landscape'
        public string StartupScreen { get; set; } = ""; // Empty = use Server/Default; otherwise a known StartupScreen UI key.
        public string HideMainViewBackdrop { get; set; } = "Off";

        /// <summary> Player-exit behavior for PersistentVideoPlayer on Windows. "On" restores the legacy player-owned HWND; "Off" releases the process and WebView2 hosting window on exit. </summary>
        public string PersistentVideoPlayer { get; set; } = "On";

        /// <summary>Prewarm a background WebView2 while Boot is visible so the first UI transition does not pay cold-start cost.</summary>
        public string BootWebViewPrewarm { get; set; } = "On";
        /// <summary>Registration "Enter" button + translation reuse (cached RoundedButton / dictionaries instead of per-open rebuild).</summary>
        public bool RegistrationButtonReuse { get; set; } = true;

        // ===== Resolution policy =====
        /// <summary>Render content at native resolution: 'Auto' | 'On' | 'Off'.</summary>
        public string RenderContentAtNativeResolution { get; set; } = "Auto";

        /// <summary>Upper bound on the render scale. 'Auto' → resolved by the client resolution policy,
        /// 'Native' → none, '1x'–'4x' explicit.</summary>
        public string RenderScaleCap { get; set; } = "Auto";

        /// <summary>
        /// Every flag below defaults to off, so they must be enabled on purpose.
        /// </summary>
        public bool DisableAutoUpdate { get; set; } = false;
        public bool PrinterModeDocument { get; set; } = false;
        public bool ScrollerDiagnostics { get; set; } = false;
        public bool UiDiagnostics { get; set; } = false;
        public bool VideoDiagnostics { get; set; } = false;
        public bool AudioDiagnostics { get; set; } = false;
        public bool LiveInstanceProbe { get; set; } = false;
        public bool ServerSideEmbeddedQuery { get; set; } = false;
        public bool KioskLockTask { get; set; } = false;
        /// <summary>
        /// 0 means no extra frame cap beyond FPS.
        /// </summary>
        public int ScrollerFrameCapFps { get; set; } = 0;

        // ===== Skia cache cap =====
        /// <summary>Hard cap (in MB) on Skia's font-atlas cache.</summary>
        public string SkiaCacheCapMB { get; set; } = "Auto";
    }
}
