namespace SyleTia.Resources {
    using System;
    
    
    /// <summary>
    ///   Une classe de ressource fortement typée destinée, entre autres, à la consultation des chaînes localisées.
    /// </summary>
    // Cette classe a été générée automatiquement par la classe StronglyTypedResourceBuilder
    // à l'aide d'un outil, tel que ResGen ou Visual Studio.
    // Pour ajouter ou supprimer un membre, modifiez votre fichier .ResX, puis réexécutez ResGen
    // avec l'option /str ou régénérez votre projet VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Retourne l'instance ResourceManager mise en cache utilisée par cette classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SyleTia.Resources.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Remplace la propriété CurrentUICulture du thread actuel pour toutes
        ///   les recherches de ressources à l'aide de cette classe de ressource fortement typée.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string About {
            get {
                return ResourceManager.GetString("About", resourceCulture);
            }
        }
        
        public static string AdvancedMenu {
            get {
                return ResourceManager.GetString("AdvancedMenu", resourceCulture);
            }
        }
        
        public static string Annuler {
            get {
                return ResourceManager.GetString("Annuler", resourceCulture);
            }
        }
        
        public static string Apercu {
            get {
                return ResourceManager.GetString("Apercu", resourceCulture);
            }
        }
        
        public static string AppStartedLabel {
            get {
                return ResourceManager.GetString("AppStartedLabel", resourceCulture);
            }
        }
        
        public static string AssociationCode {
            get {
                return ResourceManager.GetString("AssociationCode", resourceCulture);
            }
        }
        
        public static string AssocierPlayer {
            get {
                return ResourceManager.GetString("AssocierPlayer", resourceCulture);
            }
        }
        
        public static string AssoKO {
            get {
                return ResourceManager.GetString("AssoKO", resourceCulture);
            }
        }
        
        public static string AssoOK {
            get {
                return ResourceManager.GetString("AssoOK", resourceCulture);
            }
        }
        
        public static string AutoCloseMessage {
            get {
                return ResourceManager.GetString("AutoCloseMessage", resourceCulture);
            }
        }
        
        public static string AutoStart {
            get {
                return ResourceManager.GetString("AutoStart", resourceCulture);
            }
        }
        
        public static string BaddonwloadFolder {
            get {
                return ResourceManager.GetString("BaddonwloadFolder", resourceCulture);
            }
        }
        
        public static string BadMacAddress {
            get {
                return ResourceManager.GetString("BadMacAddress", resourceCulture);
            }
        }
        
        public static string BatteryExemptionRequired {
            get {
                return ResourceManager.GetString("BatteryExemptionRequired", resourceCulture);
            }
        }
        
        public static string BatteryExemptionUnavailable {
            get {
                return ResourceManager.GetString("BatteryExemptionUnavailable", resourceCulture);
            }
        }
        
        public static string BrowserAdmin {
            get {
                return ResourceManager.GetString("BrowserAdmin", resourceCulture);
            }
        }
        
        public static string BrowserBtnBack {
            get {
                return ResourceManager.GetString("BrowserBtnBack", resourceCulture);
            }
        }
        
        public static string BrowserBtnGo {
            get {
                return ResourceManager.GetString("BrowserBtnGo", resourceCulture);
            }
        }
        
        public static string BrowserBtnHome {
            get {
                return ResourceManager.GetString("BrowserBtnHome", resourceCulture);
            }
        }
        
        public static string BrowserBtnKeyboard {
            get {
                return ResourceManager.GetString("BrowserBtnKeyboard", resourceCulture);
            }
        }
        
        public static string BtnDWAgentDownloadLink {
            get {
                return ResourceManager.GetString("BtnDWAgentDownloadLink", resourceCulture);
            }
        }
        
        public static string BtnInstallDWService {
            get {
                return ResourceManager.GetString("BtnInstallDWService", resourceCulture);
            }
        }
        
        public static string BtnInstallRustDesk {
            get {
                return ResourceManager.GetString("BtnInstallRustDesk", resourceCulture);
            }
        }
        
        public static string CheckDeviceConfig {
            get {
                return ResourceManager.GetString("CheckDeviceConfig", resourceCulture);
            }
        }
        
        public static string checkUpdate {
            get {
                return ResourceManager.GetString("checkUpdate", resourceCulture);
            }
        }
        
        public static string ChooseFolder {
            get {
                return ResourceManager.GetString("ChooseFolder", resourceCulture);
            }
        }
        
        public static string Clavier {
            get {
                return ResourceManager.GetString("Clavier", resourceCulture);
            }
        }
        
        public static string CmdShortCut {
            get {
                return ResourceManager.GetString("CmdShortCut", resourceCulture);
            }
        }
        
        public static string CodeAssoRequis {
            get {
                return ResourceManager.GetString("CodeAssoRequis", resourceCulture);
            }
        }
        
        public static string Configuration {
            get {
                return ResourceManager.GetString("Configuration", resourceCulture);
            }
        }
        
        public static string ConnectionKO {
            get {
                return ResourceManager.GetString("ConnectionKO", resourceCulture);
            }
        }
        
        public static string ConnectionOK {
            get {
                return ResourceManager.GetString("ConnectionOK", resourceCulture);
            }
        }
        
        public static string ConnectionTest {
            get {
                return ResourceManager.GetString("ConnectionTest", resourceCulture);
            }
        }
        
        public static string CopyClipboard {
            get {
                return ResourceManager.GetString("CopyClipboard", resourceCulture);
            }
        }
        
        public static string DataLocation {
            get {
                return ResourceManager.GetString("DataLocation", resourceCulture);
            }
        }
        
        public static string DateVerifTaille {
            get {
                return ResourceManager.GetString("DateVerifTaille", resourceCulture);
            }
        }
        
        public static string DebutDL {
            get {
                return ResourceManager.GetString("DebutDL", resourceCulture);
            }
        }
        
        public static string DefaultPrinter {
            get {
                return ResourceManager.GetString("DefaultPrinter", resourceCulture);
            }
        }
        
        public static string deployappupdate {
            get {
                return ResourceManager.GetString("deployappupdate", resourceCulture);
            }
        }
        
        public static string DetectedDocumentInfo {
            get {
                return ResourceManager.GetString("DetectedDocumentInfo", resourceCulture);
            }
        }
        
        public static string DetectedWidthInfo {
            get {
                return ResourceManager.GetString("DetectedWidthInfo", resourceCulture);
            }
        }
        
        public static string DetectNow {
            get {
                return ResourceManager.GetString("DetectNow", resourceCulture);
            }
        }
        
        public static string DeviceAdminExplanation {
            get {
                return ResourceManager.GetString("DeviceAdminExplanation", resourceCulture);
            }
        }
        
        public static string DeviceAdminMaybeHidden {
            get {
                return ResourceManager.GetString("DeviceAdminMaybeHidden", resourceCulture);
            }
        }
        
        public static string DeviceAdminRequired {
            get {
                return ResourceManager.GetString("DeviceAdminRequired", resourceCulture);
            }
        }
        
        public static string DeviceAdminUnavailable {
            get {
                return ResourceManager.GetString("DeviceAdminUnavailable", resourceCulture);
            }
        }
        
        public static string DeviceNotRegistered {
            get {
                return ResourceManager.GetString("DeviceNotRegistered", resourceCulture);
            }
        }
        
        public static string DisableAutoUpdate {
            get {
                return ResourceManager.GetString("DisableAutoUpdate", resourceCulture);
            }
        }
        
        public static string DisableAutoUpdateTooltip {
            get {
                return ResourceManager.GetString("DisableAutoUpdateTooltip", resourceCulture);
            }
        }
        
        public static string Donwloading {
            get {
                return ResourceManager.GetString("Donwloading", resourceCulture);
            }
        }
        
        public static string Downloads {
            get {
                return ResourceManager.GetString("Downloads", resourceCulture);
            }
        }
        
        public static string Doyouwanttoupdateapp {
            get {
                return ResourceManager.GetString("Doyouwanttoupdateapp", resourceCulture);
            }
        }
        
        public static string DWAgentAlreadyInstalled {
            get {
                return ResourceManager.GetString("DWAgentAlreadyInstalled", resourceCulture);
            }
        }
        
        public static string DWAgentInstallKO {
            get {
                return ResourceManager.GetString("DWAgentInstallKO", resourceCulture);
            }
        }
        
        public static string DWAgentInstallOK {
            get {
                return ResourceManager.GetString("DWAgentInstallOK", resourceCulture);
            }
        }
        
        public static string DWServiceInstallDesc {
            get {
                return ResourceManager.GetString("DWServiceInstallDesc", resourceCulture);
            }
        }
        
        public static string EidReaderRequired {
            get {
                return ResourceManager.GetString("EidReaderRequired", resourceCulture);
            }
        }
        
        public static string EmptyUI {
            get {
                return ResourceManager.GetString("EmptyUI", resourceCulture);
            }
        }
        
        public static string Erreur {
            get {
                return ResourceManager.GetString("Erreur", resourceCulture);
            }
        }
        
        public static string Fermer {
            get {
                return ResourceManager.GetString("Fermer", resourceCulture);
            }
        }
        
        public static string Fichier {
            get {
                return ResourceManager.GetString("Fichier", resourceCulture);
            }
        }
        
        public static string FinDL {
            get {
                return ResourceManager.GetString("FinDL", resourceCulture);
            }
        }
        
        public static string FPS {
            get {
                return ResourceManager.GetString("FPS", resourceCulture);
            }
        }
        
        public static string FPSNoEffectHint {
            get {
                return ResourceManager.GetString("FPSNoEffectHint", resourceCulture);
            }
        }
        
        public static string FullScreenMode {
            get {
                return ResourceManager.GetString("FullScreenMode", resourceCulture);
            }
        }
        
        public static string HasPendingUpdate {
            get {
                return ResourceManager.GetString("HasPendingUpdate", resourceCulture);
            }
        }
        
        public static string HWAcceleration {
            get {
                return ResourceManager.GetString("HWAcceleration", resourceCulture);
            }
        }
        
        public static string IdInscriptionHint {
            get {
                return ResourceManager.GetString("IdInscriptionHint", resourceCulture);
            }
        }
        
        public static string IdInscriptionLabel {
            get {
                return ResourceManager.GetString("IdInscriptionLabel", resourceCulture);
            }
        }
        
        public static string ImmatDevice {
            get {
                return ResourceManager.GetString("ImmatDevice", resourceCulture);
            }
        }
        
        public static string Imprimer {
            get {
                return ResourceManager.GetString("Imprimer", resourceCulture);
            }
        }
        
        public static string InstallOK {
            get {
                return ResourceManager.GetString("InstallOK", resourceCulture);
            }
        }
        
        public static string Invalide {
            get {
                return ResourceManager.GetString("Invalide", resourceCulture);
            }
        }
        
        public static string KeepPreviousSettings {
            get {
                return ResourceManager.GetString("KeepPreviousSettings", resourceCulture);
            }
        }
        
        public static string Key {
            get {
                return ResourceManager.GetString("Key", resourceCulture);
            }
        }
        
        public static string KeyboardShortcutsHelp {
            get {
                return ResourceManager.GetString("KeyboardShortcutsHelp", resourceCulture);
            }
        }
        
        public static string KioskLockTask {
            get {
                return ResourceManager.GetString("KioskLockTask", resourceCulture);
            }
        }
        
        public static string KioskLockTaskTooltip {
            get {
                return ResourceManager.GetString("KioskLockTaskTooltip", resourceCulture);
            }
        }
        
        public static string Language {
            get {
                return ResourceManager.GetString("Language", resourceCulture);
            }
        }
        
        public static string LastCheck {
            get {
                return ResourceManager.GetString("LastCheck", resourceCulture);
            }
        }
        
        public static string LastPlayed {
            get {
                return ResourceManager.GetString("LastPlayed", resourceCulture);
            }
        }
        
        public static string MadeBySoldezo {
            get {
                return ResourceManager.GetString("MadeBySoldezo", resourceCulture);
            }
        }
        
        public static string ModifFichierSRC {
            get {
                return ResourceManager.GetString("ModifFichierSRC", resourceCulture);
            }
        }
        
        public static string NbpersonnesQueue {
            get {
                return ResourceManager.GetString("NbpersonnesQueue", resourceCulture);
            }
        }
        
        public static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        
        public static string NoContent {
            get {
                return ResourceManager.GetString("NoContent", resourceCulture);
            }
        }
        
        public static string NoMediaFound {
            get {
                return ResourceManager.GetString("NoMediaFound", resourceCulture);
            }
        }
        
        public static string NoNetWork {
            get {
                return ResourceManager.GetString("NoNetWork", resourceCulture);
            }
        }
        
        public static string NoPrinterSelected {
            get {
                return ResourceManager.GetString("NoPrinterSelected", resourceCulture);
            }
        }
        
        public static string OsStartedLabel {
            get {
                return ResourceManager.GetString("OsStartedLabel", resourceCulture);
            }
        }
        
        public static string PaperWidthAutoDetect {
            get {
                return ResourceManager.GetString("PaperWidthAutoDetect", resourceCulture);
            }
        }
        
        public static string PlayerOptions {
            get {
                return ResourceManager.GetString("PlayerOptions", resourceCulture);
            }
        }
        
        public static string PlayerWindowTitle {
            get {
                return ResourceManager.GetString("PlayerWindowTitle", resourceCulture);
            }
        }
        
        public static string Poids {
            get {
                return ResourceManager.GetString("Poids", resourceCulture);
            }
        }
        
        public static string PrinterBluetoothDevice {
            get {
                return ResourceManager.GetString("PrinterBluetoothDevice", resourceCulture);
            }
        }
        
        public static string PrinterBluetoothRefresh {
            get {
                return ResourceManager.GetString("PrinterBluetoothRefresh", resourceCulture);
            }
        }
        
        public static string PrinterCutPaper {
            get {
                return ResourceManager.GetString("PrinterCutPaper", resourceCulture);
            }
        }
        
        public static string PrinterDialect {
            get {
                return ResourceManager.GetString("PrinterDialect", resourceCulture);
            }
        }
        
        public static string PrinterDialectEscPos {
            get {
                return ResourceManager.GetString("PrinterDialectEscPos", resourceCulture);
            }
        }
        
        public static string PrinterDialectStarPrnt {
            get {
                return ResourceManager.GetString("PrinterDialectStarPrnt", resourceCulture);
            }
        }
        
        public static string PrinterLocalRenderEnable {
            get {
                return ResourceManager.GetString("PrinterLocalRenderEnable", resourceCulture);
            }
        }
        
        public static string PrinterLocalRenderHint {
            get {
                return ResourceManager.GetString("PrinterLocalRenderHint", resourceCulture);
            }
        }
        
        public static string PrinterPaperWidth {
            get {
                return ResourceManager.GetString("PrinterPaperWidth", resourceCulture);
            }
        }
        
        public static string PrinterPartialCut {
            get {
                return ResourceManager.GetString("PrinterPartialCut", resourceCulture);
            }
        }
        
        public static string PrinterTcpAddress {
            get {
                return ResourceManager.GetString("PrinterTcpAddress", resourceCulture);
            }
        }
        
        public static string PrinterTest {
            get {
                return ResourceManager.GetString("PrinterTest", resourceCulture);
            }
        }
        
        public static string PrinterTestFailed {
            get {
                return ResourceManager.GetString("PrinterTestFailed", resourceCulture);
            }
        }
        
        public static string PrinterTestLocalRender {
            get {
                return ResourceManager.GetString("PrinterTestLocalRender", resourceCulture);
            }
        }
        
        public static string PrinterTestOk {
            get {
                return ResourceManager.GetString("PrinterTestOk", resourceCulture);
            }
        }
        
        public static string PrinterTestTicketServer {
            get {
                return ResourceManager.GetString("PrinterTestTicketServer", resourceCulture);
            }
        }
        
        public static string PrinterTicketFillPercent {
            get {
                return ResourceManager.GetString("PrinterTicketFillPercent", resourceCulture);
            }
        }
        
        public static string PrinterTicketFillPercentHint {
            get {
                return ResourceManager.GetString("PrinterTicketFillPercentHint", resourceCulture);
            }
        }
        
        public static string PrinterTransport {
            get {
                return ResourceManager.GetString("PrinterTransport", resourceCulture);
            }
        }
        
        public static string PrinterTransportBluetooth {
            get {
                return ResourceManager.GetString("PrinterTransportBluetooth", resourceCulture);
            }
        }
        
        public static string PrinterTransportTcp {
            get {
                return ResourceManager.GetString("PrinterTransportTcp", resourceCulture);
            }
        }
        
        public static string PrinterTransportWindowsSpooler {
            get {
                return ResourceManager.GetString("PrinterTransportWindowsSpooler", resourceCulture);
            }
        }
        
        public static string ProxyLogin {
            get {
                return ResourceManager.GetString("ProxyLogin", resourceCulture);
            }
        }
        
        public static string ProxyModeLabel {
            get {
                return ResourceManager.GetString("ProxyModeLabel", resourceCulture);
            }
        }
        
        public static string ProxyModeDirect {
            get {
                return ResourceManager.GetString("ProxyModeDirect", resourceCulture);
            }
        }
        
        public static string ProxyModeSystem {
            get {
                return ResourceManager.GetString("ProxyModeSystem", resourceCulture);
            }
        }
        
        public static string ProxyModeCustom {
            get {
                return ResourceManager.GetString("ProxyModeCustom", resourceCulture);
            }
        }
        
        public static string ProxyModeDirectHelp {
            get {
                return ResourceManager.GetString("ProxyModeDirectHelp", resourceCulture);
            }
        }
        
        public static string ProxyModeSystemHelp {
            get {
                return ResourceManager.GetString("ProxyModeSystemHelp", resourceCulture);
            }
        }
        
        public static string ProxyModeUnavailableAndroid {
            get {
                return ResourceManager.GetString("ProxyModeUnavailableAndroid", resourceCulture);
            }
        }
        
        public static string ProxyMustStartWithHttp {
            get {
                return ResourceManager.GetString("ProxyMustStartWithHttp", resourceCulture);
            }
        }
        
        public static string ProxyPass {
            get {
                return ResourceManager.GetString("ProxyPass", resourceCulture);
            }
        }
        
        public static string ProxyRestartWarning {
            get {
                return ResourceManager.GetString("ProxyRestartWarning", resourceCulture);
            }
        }
        
        public static string Proxysettings {
            get {
                return ResourceManager.GetString("Proxysettings", resourceCulture);
            }
        }
        
        public static string ProxyURL {
            get {
                return ResourceManager.GetString("ProxyURL", resourceCulture);
            }
        }
        
        public static string Question {
            get {
                return ResourceManager.GetString("Question", resourceCulture);
            }
        }
        
        public static string QuestionAddToStartUP {
            get {
                return ResourceManager.GetString("QuestionAddToStartUP", resourceCulture);
            }
        }
        
        public static string QuestionStartUp {
            get {
                return ResourceManager.GetString("QuestionStartUp", resourceCulture);
            }
        }
        
        public static string Quit {
            get {
                return ResourceManager.GetString("Quit", resourceCulture);
            }
        }
        
        public static string Refresh {
            get {
                return ResourceManager.GetString("Refresh", resourceCulture);
            }
        }
        
        public static string ReloadUI {
            get {
                return ResourceManager.GetString("ReloadUI", resourceCulture);
            }
        }
        
        public static string RenderServerHint {
            get {
                return ResourceManager.GetString("RenderServerHint", resourceCulture);
            }
        }
        
        public static string RenderServerLabel {
            get {
                return ResourceManager.GetString("RenderServerLabel", resourceCulture);
            }
        }
        
        public static string Requis {
            get {
                return ResourceManager.GetString("Requis", resourceCulture);
            }
        }
        
        public static string Restart {
            get {
                return ResourceManager.GetString("Restart", resourceCulture);
            }
        }
        
        public static string RestartTime {
            get {
                return ResourceManager.GetString("RestartTime", resourceCulture);
            }
        }
        
        public static string Restrarttoappluupdates {
            get {
                return ResourceManager.GetString("Restrarttoappluupdates", resourceCulture);
            }
        }
        
        public static string RustDeskIdFormat {
            get {
                return ResourceManager.GetString("RustDeskIdFormat", resourceCulture);
            }
        }
        
        public static string RustDeskIdUnknown {
            get {
                return ResourceManager.GetString("RustDeskIdUnknown", resourceCulture);
            }
        }
        
        public static string RustDeskInstalling {
            get {
                return ResourceManager.GetString("RustDeskInstalling", resourceCulture);
            }
        }
        
        public static string RustDeskInstallFailed {
            get {
                return ResourceManager.GetString("RustDeskInstallFailed", resourceCulture);
            }
        }
        
        public static string ServerLabel {
            get {
                return ResourceManager.GetString("ServerLabel", resourceCulture);
            }
        }
        
        public static string ServerRoot {
            get {
                return ResourceManager.GetString("ServerRoot", resourceCulture);
            }
        }
        
        public static string ServeurResponseError {
            get {
                return ResourceManager.GetString("ServeurResponseError", resourceCulture);
            }
        }
        
        public static string StartingUp {
            get {
                return ResourceManager.GetString("StartingUp", resourceCulture);
            }
        }
        
        public static string Statut {
            get {
                return ResourceManager.GetString("Statut", resourceCulture);
            }
        }
        
        public static string Supprimer {
            get {
                return ResourceManager.GetString("Supprimer", resourceCulture);
            }
        }
        
        public static string TailleActuelle {
            get {
                return ResourceManager.GetString("TailleActuelle", resourceCulture);
            }
        }
        
        public static string TempsAttenteEstime {
            get {
                return ResourceManager.GetString("TempsAttenteEstime", resourceCulture);
            }
        }
        
        public static string TicketTestHeading {
            get {
                return ResourceManager.GetString("TicketTestHeading", resourceCulture);
            }
        }
        
        public static string TicketTestTitle {
            get {
                return ResourceManager.GetString("TicketTestTitle", resourceCulture);
            }
        }
        
        public static string TimeZone {
            get {
                return ResourceManager.GetString("TimeZone", resourceCulture);
            }
        }
        
        public static string TopMost {
            get {
                return ResourceManager.GetString("TopMost", resourceCulture);
            }
        }
        
        public static string Traduction {
            get {
                return ResourceManager.GetString("Traduction", resourceCulture);
            }
        }
        
        public static string UInotFound {
            get {
                return ResourceManager.GetString("UInotFound", resourceCulture);
            }
        }
        
        public static string UnallowedOperation {
            get {
                return ResourceManager.GetString("UnallowedOperation", resourceCulture);
            }
        }
        
        public static string UpdateAppURL {
            get {
                return ResourceManager.GetString("UpdateAppURL", resourceCulture);
            }
        }
        
        public static string UpdateAvailableRestart {
            get {
                return ResourceManager.GetString("UpdateAvailableRestart", resourceCulture);
            }
        }
        
        public static string UpdateFailed {
            get {
                return ResourceManager.GetString("UpdateFailed", resourceCulture);
            }
        }
        
        public static string UpdateOK {
            get {
                return ResourceManager.GetString("UpdateOK", resourceCulture);
            }
        }
        
        public static string UpdateDownloadingPercent {
            get {
                return ResourceManager.GetString("UpdateDownloadingPercent", resourceCulture);
            }
        }
        
        public static string UpdateInstalling {
            get {
                return ResourceManager.GetString("UpdateInstalling", resourceCulture);
            }
        }
        
        public static string UpdateReadyRestart {
            get {
                return ResourceManager.GetString("UpdateReadyRestart", resourceCulture);
            }
        }
        
        public static string UpdateRestartNow {
            get {
                return ResourceManager.GetString("UpdateRestartNow", resourceCulture);
            }
        }
        
        public static string UpdateStagedNotInstalled {
            get {
                return ResourceManager.GetString("UpdateStagedNotInstalled", resourceCulture);
            }
        }
        
        public static string UpdateAvailable {
            get {
                return ResourceManager.GetString("UpdateAvailable", resourceCulture);
            }
        }
        
        public static string UpdateAvailableVersion {
            get {
                return ResourceManager.GetString("UpdateAvailableVersion", resourceCulture);
            }
        }
        
        public static string UpdateUnavailable {
            get {
                return ResourceManager.GetString("UpdateUnavailable", resourceCulture);
            }
        }
        
        public static string updaterdonwloadprogress {
            get {
                return ResourceManager.GetString("updaterdonwloadprogress", resourceCulture);
            }
        }
        
        public static string Valider {
            get {
                return ResourceManager.GetString("Valider", resourceCulture);
            }
        }
        
        public static string Version {
            get {
                return ResourceManager.GetString("Version", resourceCulture);
            }
        }
        
        public static string VersionPlaceholder {
            get {
                return ResourceManager.GetString("VersionPlaceholder", resourceCulture);
            }
        }
        
        public static string WaitWindowsStarting {
            get {
                return ResourceManager.GetString("WaitWindowsStarting", resourceCulture);
            }
        }
        
        public static string WindowModeAB {
            get {
                return ResourceManager.GetString("WindowModeAB", resourceCulture);
            }
        }
        
        public static string WindowModeSB {
            get {
                return ResourceManager.GetString("WindowModeSB", resourceCulture);
            }
        }
        
        public static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
        
        public static string YouareUpdated {
            get {
                return ResourceManager.GetString("YouareUpdated", resourceCulture);
            }
        }
        
        public static string SectionConnection {
            get {
                return ResourceManager.GetString("SectionConnection", resourceCulture);
            }
        }
        
        public static string SectionPrinter {
            get {
                return ResourceManager.GetString("SectionPrinter", resourceCulture);
            }
        }
        
        public static string SectionSettings {
            get {
                return ResourceManager.GetString("SectionSettings", resourceCulture);
            }
        }
        
        public static string CfgBadgeAffectsSystem {
            get {
                return ResourceManager.GetString("CfgBadgeAffectsSystem", resourceCulture);
            }
        }
        
        public static string CfgBadgeImmediate {
            get {
                return ResourceManager.GetString("CfgBadgeImmediate", resourceCulture);
            }
        }
        
        public static string CfgBadgeInstallsSoftware {
            get {
                return ResourceManager.GetString("CfgBadgeInstallsSoftware", resourceCulture);
            }
        }
        
        public static string CfgBadgeLiveNotPersisted {
            get {
                return ResourceManager.GetString("CfgBadgeLiveNotPersisted", resourceCulture);
            }
        }
        
        public static string CfgBadgeNextOpening {
            get {
                return ResourceManager.GetString("CfgBadgeNextOpening", resourceCulture);
            }
        }
        
        public static string CfgBadgeOnPlayerRestart {
            get {
                return ResourceManager.GetString("CfgBadgeOnPlayerRestart", resourceCulture);
            }
        }
        
        public static string CfgBadgeOnSave {
            get {
                return ResourceManager.GetString("CfgBadgeOnSave", resourceCulture);
            }
        }
        
        public static string CfgBadgeOpensWindow {
            get {
                return ResourceManager.GetString("CfgBadgeOpensWindow", resourceCulture);
            }
        }
        
        public static string CfgBadgeReloadsScreen {
            get {
                return ResourceManager.GetString("CfgBadgeReloadsScreen", resourceCulture);
            }
        }
        
        public static string CfgBadgeRestartsPlayer {
            get {
                return ResourceManager.GetString("CfgBadgeRestartsPlayer", resourceCulture);
            }
        }
        
        public static string CfgCardDisplayHardware {
            get {
                return ResourceManager.GetString("CfgCardDisplayHardware", resourceCulture);
            }
        }
        
        public static string CfgCardKioskLock {
            get {
                return ResourceManager.GetString("CfgCardKioskLock", resourceCulture);
            }
        }
        
        public static string CfgCardMaintenanceUpdates {
            get {
                return ResourceManager.GetString("CfgCardMaintenanceUpdates", resourceCulture);
            }
        }
        
        public static string CfgCardOnScreenMeasurement {
            get {
                return ResourceManager.GetString("CfgCardOnScreenMeasurement", resourceCulture);
            }
        }
        
        public static string CfgCardPaperTicket {
            get {
                return ResourceManager.GetString("CfgCardPaperTicket", resourceCulture);
            }
        }
        
        public static string CfgCardPrintOutput {
            get {
                return ResourceManager.GetString("CfgCardPrintOutput", resourceCulture);
            }
        }
        
        public static string CfgCardProxyServer {
            get {
                return ResourceManager.GetString("CfgCardProxyServer", resourceCulture);
            }
        }
        
        public static string CfgCardRemoteSupport {
            get {
                return ResourceManager.GetString("CfgCardRemoteSupport", resourceCulture);
            }
        }
        
        public static string CfgCardRenderingDisplay {
            get {
                return ResourceManager.GetString("CfgCardRenderingDisplay", resourceCulture);
            }
        }
        
        public static string CfgCardServerIdentity {
            get {
                return ResourceManager.GetString("CfgCardServerIdentity", resourceCulture);
            }
        }
        
        public static string CfgCardSmoothnessCheck {
            get {
                return ResourceManager.GetString("CfgCardSmoothnessCheck", resourceCulture);
            }
        }
        
        public static string CfgCardTestsMaintenance {
            get {
                return ResourceManager.GetString("CfgCardTestsMaintenance", resourceCulture);
            }
        }
        
        public static string CfgCardThisDevice {
            get {
                return ResourceManager.GetString("CfgCardThisDevice", resourceCulture);
            }
        }
        
        public static string CfgLabelUiScale {
            get {
                return ResourceManager.GetString("CfgLabelUiScale", resourceCulture);
            }
        }
        
        public static string CfgBtnSaveAndClose {
            get {
                return ResourceManager.GetString("CfgBtnSaveAndClose", resourceCulture);
            }
        }
        
        public static string CfgBtnTestMessageBox {
            get {
                return ResourceManager.GetString("CfgBtnTestMessageBox", resourceCulture);
            }
        }
        
        public static string CfgBtnCloseNoSave {
            get {
                return ResourceManager.GetString("CfgBtnCloseNoSave", resourceCulture);
            }
        }
        
        public static string CfgLabelStartupScreen {
            get {
                return ResourceManager.GetString("CfgLabelStartupScreen", resourceCulture);
            }
        }
        
        public static string CfgStartupScreenDefault {
            get {
                return ResourceManager.GetString("CfgStartupScreenDefault", resourceCulture);
            }
        }
        
        public static string CfgStartupScreenItem {
            get {
                return ResourceManager.GetString("CfgStartupScreenItem", resourceCulture);
            }
        }
        
        public static string CfgHintStartupScreen {
            get {
                return ResourceManager.GetString("CfgHintStartupScreen", resourceCulture);
            }
        }
        
        public static string CfgUiScaleCompact {
            get {
                return ResourceManager.GetString("CfgUiScaleCompact", resourceCulture);
            }
        }
        
        public static string CfgUiScaleComfort {
            get {
                return ResourceManager.GetString("CfgUiScaleComfort", resourceCulture);
            }
        }
        
        public static string CfgLabelPaperCut {
            get {
                return ResourceManager.GetString("CfgLabelPaperCut", resourceCulture);
            }
        }
        
        public static string CfgLabelTicketRendering {
            get {
                return ResourceManager.GetString("CfgLabelTicketRendering", resourceCulture);
            }
        }
        
        public static string CfgLabelClearThreeFields {
            get {
                return ResourceManager.GetString("CfgLabelClearThreeFields", resourceCulture);
            }
        }
        
        public static string CfgLabelTexts {
            get {
                return ResourceManager.GetString("CfgLabelTexts", resourceCulture);
            }
        }
        
        public static string CfgBtnEditTexts {
            get {
                return ResourceManager.GetString("CfgBtnEditTexts", resourceCulture);
            }
        }
        
        public static string CfgGroupPrinting {
            get {
                return ResourceManager.GetString("CfgGroupPrinting", resourceCulture);
            }
        }
        
        public static string CfgGroupVoiceCache {
            get {
                return ResourceManager.GetString("CfgGroupVoiceCache", resourceCulture);
            }
        }
        
        public static string CfgBtnClearVoiceCache {
            get {
                return ResourceManager.GetString("CfgBtnClearVoiceCache", resourceCulture);
            }
        }
        
        public static string CfgGroupDiagnostic {
            get {
                return ResourceManager.GetString("CfgGroupDiagnostic", resourceCulture);
            }
        }
        
        public static string CfgBtnForceErrorMail {
            get {
                return ResourceManager.GetString("CfgBtnForceErrorMail", resourceCulture);
            }
        }
        
        public static string CfgBtnTestGlitchTip {
            get {
                return ResourceManager.GetString("CfgBtnTestGlitchTip", resourceCulture);
            }
        }
        
        public static string CfgLabelScreenOrientation {
            get {
                return ResourceManager.GetString("CfgLabelScreenOrientation", resourceCulture);
            }
        }
        
        public static string CfgOrientationPortrait {
            get {
                return ResourceManager.GetString("CfgOrientationPortrait", resourceCulture);
            }
        }
        
        public static string CfgOrientationLandscape {
            get {
                return ResourceManager.GetString("CfgOrientationLandscape", resourceCulture);
            }
        }
        
        public static string CfgOrientationReversePortrait {
            get {
                return ResourceManager.GetString("CfgOrientationReversePortrait", resourceCulture);
            }
        }
        
        public static string CfgOrientationReverseLandscape {
            get {
                return ResourceManager.GetString("CfgOrientationReverseLandscape", resourceCulture);
            }
        }
        
        public static string CfgHintScreenOrientation {
            get {
                return ResourceManager.GetString("CfgHintScreenOrientation", resourceCulture);
            }
        }
        
        public static string CfgBtnRepaintZones {
            get {
                return ResourceManager.GetString("CfgBtnRepaintZones", resourceCulture);
            }
        }
        
        public static string CfgBtnRenderTime {
            get {
                return ResourceManager.GetString("CfgBtnRenderTime", resourceCulture);
            }
        }
        
        public static string CfgBtnFluidity {
            get {
                return ResourceManager.GetString("CfgBtnFluidity", resourceCulture);
            }
        }
        
        public static string CfgBtnScrollComposition {
            get {
                return ResourceManager.GetString("CfgBtnScrollComposition", resourceCulture);
            }
        }
        
        public static string CfgBtnHideViewLogo {
            get {
                return ResourceManager.GetString("CfgBtnHideViewLogo", resourceCulture);
            }
        }
        
        public static string CfgLabelRetainedCache {
            get {
                return ResourceManager.GetString("CfgLabelRetainedCache", resourceCulture);
            }
        }
        
        public static string CfgLabelScrollerFpsCap {
            get {
                return ResourceManager.GetString("CfgLabelScrollerFpsCap", resourceCulture);
            }
        }
        
        public static string CfgHintScrollerFpsCap {
            get {
                return ResourceManager.GetString("CfgHintScrollerFpsCap", resourceCulture);
            }
        }
        
        public static string CfgHintWindowsOnly {
            get {
                return ResourceManager.GetString("CfgHintWindowsOnly", resourceCulture);
            }
        }
        
        public static string CfgLabelWglRendering {
            get {
                return ResourceManager.GetString("CfgLabelWglRendering", resourceCulture);
            }
        }
        
        public static string CfgLabelWinComposition {
            get {
                return ResourceManager.GetString("CfgLabelWinComposition", resourceCulture);
            }
        }
        
        public static string CfgWinCompositionDefault {
            get {
                return ResourceManager.GetString("CfgWinCompositionDefault", resourceCulture);
            }
        }
        
        public static string CfgHintScaleInForce {
            get {
                return ResourceManager.GetString("CfgHintScaleInForce", resourceCulture);
            }
        }
        
        public static string CfgHintScaleAutoUpClose {
            get {
                return ResourceManager.GetString("CfgHintScaleAutoUpClose", resourceCulture);
            }
        }
        
        public static string CfgHintScaleAutoFarAway {
            get {
                return ResourceManager.GetString("CfgHintScaleAutoFarAway", resourceCulture);
            }
        }
        
        public static string SectionTools {
            get {
                return ResourceManager.GetString("SectionTools", resourceCulture);
            }
        }
        
        public static string SectionAdvancedAdmin {
            get {
                return ResourceManager.GetString("SectionAdvancedAdmin", resourceCulture);
            }
        }
        
        public static string SectionProxy {
            get {
                return ResourceManager.GetString("SectionProxy", resourceCulture);
            }
        }
        
        public static string SectionAssociation {
            get {
                return ResourceManager.GetString("SectionAssociation", resourceCulture);
            }
        }
        
        public static string SaveOk {
            get {
                return ResourceManager.GetString("SaveOk", resourceCulture);
            }
        }
        
        public static string SaveFailed {
            get {
                return ResourceManager.GetString("SaveFailed", resourceCulture);
            }
        }
        
        public static string CfgHintNoCustomTradFile {
            get {
                return ResourceManager.GetString("CfgHintNoCustomTradFile", resourceCulture);
            }
        }
    }
}
