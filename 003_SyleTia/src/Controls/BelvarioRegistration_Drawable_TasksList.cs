/*
 * Implements the task-list and popup side of a registration control that shows a list of task
 * buttons. Popup parts (confirm and cancel buttons, a message label, two bordered panels, a
 * translucent full-screen backdrop), the header box and a spinner are each built lazily on first
 * access and kept in fields. When the control loads, it sets up the canvas and header, prepares
 * the confirmation popup, starts the registration timer and runs a first refresh. A refresh waits
 * until the backdrop is hidden and pauses the timer. It then fetches data and builds a content
 * signature, skipping the redraw when that signature is unchanged. Otherwise it decodes every
 * button image in parallel off the UI thread before applying the content, then restarts the timer.
 * Printer status changes are also reported to the server.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using LorsaRo.Extensions;
using SyleTia.Classes;
using SyleTia.Classes.Extensions;
using SyleTia.Classes.Helper;
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;

namespace SyleTia.Controls
{
    public partial class BelvarioRegistration : BelvarioScrollableElement, IDisposable
    {
        /// <summary>
        /// A chosen task-type filter stays active for this long plus the 10-second margin added in
        /// ApplyFilterTacheTimeoutIfDue, so about 130 seconds in total.
        /// </summary>
        TimeSpan FilterTacheResetDelay = TimeSpan.FromMinutes(2);

        /// <summary>
        /// Built on first read. Its size comes from BorderConfirmPopup, so that border must be
        /// obtainable when this runs: with a 400×200 popup the button gets Width 60 and MaxHeight
        /// 30. A click runs BtnConfirm_Click.
        /// </summary>
        private Button BtnPopupConfConfirmOK
        {
            get
            {
                if (_btnPopupConfirm == null)
                {
                    _btnPopupConfirm = new Button()
                    {
                        Content = GetIconImage("CheckSquare", ButtonStyleFontColor.ToSolidColorBrush()),
                        Background = Brushes.Transparent,
                        BorderThickness = new Thickness(0),
                        Name = TreeHelper.BuildElementName(this.Name, "_btnPopupConfirmOK"),
                        Cursor = new Cursor(StandardCursorType.Hand),
                        Padding = new Thickness(10),
                        HorizontalContentAlignment = HorizontalAlignment.Stretch,
                        HorizontalAlignment = HorizontalAlignment.Right,
                        Width = BorderConfirmPopup.Width * 0.15,
                        MaxHeight = BorderConfirmPopup.Height * 0.15
                    };
                    _btnPopupConfirm.Click += BtnConfirm_Click;
                }

                return _btnPopupConfirm;
            }

            set
            {
                _btnPopupConfirm = value;
            }
        }

        /// <summary>
        /// Mirror of the confirm button, aligned left instead of right, with the same 15% sizing
        /// taken from BorderConfirmPopup; a click closes the popup through ClosePopup.
        /// </summary>
        private Button BtnPopupConfCancel
        {
            get
            {
                if (_btnPopupCancel == null)
                {
                    _btnPopupCancel = new Button()
                    {
                        Content = GetIconImage("WindowClose", ButtonStyleFontColor.ToSolidColorBrush()),
                        Background = Brushes.Transparent,
                        BorderThickness = new Thickness(0),
                        Name = TreeHelper.BuildElementName(this.Name, "_btnPopupConfirmCancel"),
                        Cursor = new Cursor(StandardCursorType.Hand),
                        Padding = new Thickness(10),
                        HorizontalContentAlignment = HorizontalAlignment.Stretch,
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Width = BorderConfirmPopup.Width * 0.15,
                        MaxHeight = BorderConfirmPopup.Height * 0.15
                    };
                    _btnPopupCancel.Click += ClosePopup;
                }

                return _btnPopupCancel;
            }

            set
            {
                _btnPopupCancel = value;
            }
        }

        string _allowSelectionConfirmBox = string.Empty;
        /// <summary>
        /// Lazily created bold message label whose font size is auto-optimized; BorderStatePopup
        /// later caps its MaxWidth and MaxHeight to the border size.
        /// </summary>
        public SyleTia.Controls.UI.AutoAdjustFontSizeTextBlock LblStateMsgPopUp
        {
            get
            {
                if (_lblStateMsgPopup == null)
                {
                    _lblStateMsgPopup = new SyleTia.Controls.UI.AutoAdjustFontSizeTextBlock()
                    {
                        FontSize = CssFontsize.FontSizeAdjust(),
                        FontFamily = CssFontFamily,
                        VerticalAlignment = VerticalAlignment.Center,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        Foreground = ButtonStyleFontColor.ToSolidColorBrush(),
                        TextAlignment = TextAlignment.Center,
                        TextWrapping = TextWrapping.Wrap,
                        Name = TreeHelper.BuildElementName(this.Name, "_lblStateMsg"),
                        ToBold = true,
                        OptimizeFontSize = true
                    };
                }
                return _lblStateMsgPopup;
            }
            set
            {
                _lblStateMsgPopup = value;
            }
        }
                
        string _gestionOverFlow = string.Empty;
        /// <summary>
        /// Returns the existing field while no display window is available, so it stays null until
        /// GetDisplayWindow succeeds; creation is retried on every later read.
        /// </summary>
        private Border BorderStatePopup
        {
            get
            {
                MainView instance = GetDisplayWindow();

                if (_borderStatePopup == null && instance != null)
                {
                    _borderStatePopup = new Border()
                    {
                        Width = instance.PopUpWith,
                        Height = instance.PopUpHeight,
                        Background = BuildButtonGradient(),
                        CornerRadius = new CornerRadius(5),
                        BorderThickness = new Thickness(1),
                        BorderBrush = new SolidColorBrush(this.ButtonTacheDarkerColor.ToMediaColor(), 1),
                        Name = TreeHelper.BuildElementName(this.Name, "_borderStatePopup"),
                        VerticalAlignment = VerticalAlignment.Center,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        Child = LblStateMsgPopUp
                    };
                    // The label is capped to the border's size so that its auto-fitting font logic
                    // works within the popup box, not the whole screen.
                    LblStateMsgPopUp.MaxWidth = _borderStatePopup.Width;
                    LblStateMsgPopUp.MaxHeight = _borderStatePopup.Height;
                }

                return _borderStatePopup;
            }
            set
            {
                _borderStatePopup = value;
            }
        }

        /// <summary>
        /// Same lazy, window-dependent creation as BorderStatePopup, but with no child set here;
        /// its Width and Height drive the popup button sizes.
        /// </summary>
        private Border BorderConfirmPopup
        {
            get
            {
                MainView instance = GetDisplayWindow();

                if (_borderConfirmPopup == null && instance != null)
                {
                    _borderConfirmPopup = new Border()
                    {
                        Width = instance.PopUpWith,
                        Height = instance.PopUpHeight,
                        Background = BuildButtonGradient(),
                        CornerRadius = new CornerRadius(5),
                        BorderThickness = new Thickness(1),
                        BorderBrush = new SolidColorBrush(this.ButtonTacheDarkerColor.ToMediaColor(), 1),
                        VerticalAlignment = VerticalAlignment.Center,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        Name = TreeHelper.BuildElementName(this.Name, "_borderConfirmPopup"),
                    };
                }

                return _borderConfirmPopup;
            }
            set
            {
                _borderConfirmPopup = value;
            }
        }

        /// <summary>
        /// Full-screen overlay placed behind popups; RefreshBtns waits while it is visible, so list
        /// redraws are held back as long as a popup is open.
        /// </summary>
        private StackPanel SpBackgroundPopup
        {
            get
            {
                MainView instance = GetDisplayWindow();

                if (_spBackgroundPopup == null && instance != null)
                {
                    _spBackgroundPopup = new StackPanel()
                    {
                        Background = new SolidColorBrush(Colors.White, 1),
                        Height = AppContextParams.OriginalScreenHeight,
                        Width = AppContextParams.OriginalScreenWidth,
                        IsVisible = false,
                        Name = TreeHelper.BuildElementName(this.Name, "_spBackgroundPopup"),
                    };
                    // Replaces the opaque white set in the initializer with white at alpha 77 of
                    // 255, about 30% opacity, so the content underneath stays faintly visible.
                    _spBackgroundPopup.Background = new SolidColorBrush(Color.FromArgb(77, 255, 255, 255), 1);
                    // Top z-index keeps the overlay above every other canvas element.
                    _spBackgroundPopup.ZIndex = WPFCommon.MaxZindex;
                }

                return _spBackgroundPopup;
            }
            set
            {
                _spBackgroundPopup = value;
            }
        }
        /// <summary>
        /// DownOnly with Uniform means the header text is only ever shrunk, never enlarged, to fit.
        /// With a font size of 20 and a control width of 1000, the box is 30 high and at most 900
        /// wide.
        /// </summary>
        private Viewbox VboxHeader
        {
            get
            {
                if (_vboxHeader == null)
                {
                    _vboxHeader = new Viewbox()
                    {
                        Stretch = Avalonia.Media.Stretch.Uniform,
                        StretchDirection = Avalonia.Media.StretchDirection.DownOnly,
                        VerticalAlignment = VerticalAlignment.Top,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        Name = TreeHelper.BuildElementName(this.Name, "_vboxHeader"),
                        Child = LbHeader,
                        Height = CssFontsize * 1.5,
                        MaxWidth = (int)(Width * 0.9),
                        Width = LbHeader.Width
                    };
                }
                return _vboxHeader;
            }
            set
            {
                _vboxHeader = value;
            }
        }
        /// <summary>
        /// Spinner shown while the list loads; one 26-pixel value sets both its size and its canvas
        /// offset, so it sits 26 pixels from the top-left corner.
        /// </summary>
        private UI.FaIcon Fa_WaiterRegistration
        {
            get
            {
                if (_fa_waiterRegistration == null)
                {
                    int sizefWR = 26;
                    _fa_waiterRegistration = new UI.FaIcon()
                    {
                        Value = "fa-spinner",
                        Foreground = CssFontColor.ToSolidColorBrush(),
                        HorizontalAlignment = HorizontalAlignment.Left,
                        VerticalAlignment = VerticalAlignment.Top,
                        Name = TreeHelper.BuildElementName(this.Name, "_fa_waiterRegistration"),
                        Width = sizefWR,
                        Height = sizefWR,
                        IsVisible = true,
                        IsSpinning = true,
                        ZIndex = WPFCommon.MaxZindex
                    };
                    Canvas.SetLeft(_fa_waiterRegistration, sizefWR);
                    Canvas.SetTop(_fa_waiterRegistration, sizefWR);
                }
                return _fa_waiterRegistration;
            }
            set
            {
                _fa_waiterRegistration = value;
            }
        }

        public StackPanel StButonUPDOWN { get => _stButonUPDOWN; set => _stButonUPDOWN = value; }

        private string _promptStackName = string.Empty;

        string _buttonStyle = string.Empty;
        string _ticketTellerMode = string.Empty;
        string _LastNumTicket = string.Empty;
        System.Drawing.Color buttonTacheLighterColor = System.Drawing.Color.Transparent;
        System.Drawing.Color buttonTacheDarkerColor = System.Drawing.Color.Transparent;
        private readonly SolidColorBrush TBbackColorError = new SolidColorBrush(Colors.LightSalmon, 1);
        /// <summary>
        /// Starts 10 minutes in the past, so the first check against it sees the service list as
        /// already old.
        /// </summary>
        DateTime LastDateGetServiceList = DateTime.UtcNow.AddMinutes(-10);

        /// <summary>
        /// The printer paper detection call is not awaited, so construction does not block on it.
        /// </summary>
        public BelvarioRegistration(System.Collections.Generic.Dictionary<string, string> canvas_style, System.Collections.Generic.Dictionary<string, string> attributes, string id) : base(canvas_style, attributes, id)
        {
            SyleTia.Classes.Printer.PrinterPaperDetector.DetectAndUpdateIfNeededAsync();
        }

        /// <summary>
        /// Clears the scrollable canvas, then re-adds the registration panel only if it is missing,
        /// so repeated calls do not insert duplicates.
        /// </summary>
        private void InitSetUpRegsitration()
        {
            this.ScrollableElementCanvas.ClearChildrenReleasingText();
            if (!this.ScrollableElementCanvas.ContainsExt(Lv_registration))
            {
                this.ScrollableElementCanvas.Children.Add(Lv_registration);
            }

            AddHeadersItems();

            // The header shows the translated "PleaseWait" text until real content is drawn.
            CustomPlayerTrad.TryGetTrad("PleaseWait", out string tStr);
            LbHeader.Text = tStr;
            // The eID reader is created only when the setting read into ShouldHaveEidReader
            // requires it.
            if (ShouldHaveEidReader)
            {
                CreateEidReader();
            }
        }

        string _lbHeaderSavedText = string.Empty;

        DateTime lastExceptionSendAddHeader = DateTime.UtcNow;
        DateTime lastExceptionSendAddvBoxHeader = DateTime.UtcNow;

        /// <summary>
        /// Adds the header to the panel and the header box to the header, each only when missing.
        /// The two steps are in separate try blocks, so a failure in the first does not stop the
        /// second.
        /// </summary>
        private void AddHeadersItems()
        {
            try
            {
                if (!Lv_registration.ContainsExt(Header))
                {
                    Lv_registration.Children.Add(Header);
                }
            }
            catch (Exception addvbox_ex)
            {
                // Each failure raises the shared error counter even when no report is sent; the
                // caller's method name is read from stack frame 1 for the report, falling back to
                // "n/a".
                string errorOriginMehod = "n/a";
                errorNumberAddHeader = errorNumberAddHeader + 1;
                try
                {
                    errorOriginMehod = new StackTrace().GetFrame(1).GetMethod().Name;
                }
                catch (Exception ex2)
                {
                    PlayerErrorHelper.SendError("BelvarioRegistration   addHeadersItems Header callermethode Exception ex2message" + ex2.Message, addvbox_ex);
                }

                // Reports are throttled to one per minute. Because the timestamp starts at
                // construction time, failures within the first minute are counted but not
                // reported.
                if (lastExceptionSendAddHeader.AddMinutes(1) < DateTime.UtcNow)
                {
                    if (lastExceptionSendAddvBoxHeader.AddMinutes(30) < DateTime.UtcNow)
                    {
                        errorNumberAddHeader = 0;
                    }
                    PlayerErrorHelper.SendError("BelvarioRegistration   addHeadersItems Header Exception " + errorNumberAddHeader.ToString() + errorOriginMehod, addvbox_ex);
                    lastExceptionSendAddHeader = DateTime.UtcNow;
                }
            }
            try
            {
                if (!Header.ContainsExt(VboxHeader))
                {
                    Header.Children.Add(VboxHeader);
                }
            }
            catch (Exception addvbox_ex)
            {
                string errorOriginMehod = "n/a";
                errorNumberAddHeader = errorNumberAddHeader + 1;
                try
                {
                    errorOriginMehod = new StackTrace().GetFrame(1).GetMethod().Name;
                }
                catch (Exception ex2)
                {
                    PlayerErrorHelper.SendError("BelvarioRegistration   addHeadersItems VboxHeader callermethode Exception ex2msg:" + ex2.Message + errorOriginMehod, addvbox_ex);
                }

                // The second block has its own one-minute throttle timestamp, so header and
                // header-box failures are rate-limited independently.
                if (lastExceptionSendAddvBoxHeader.AddMinutes(1) < DateTime.UtcNow)
                {
                    lastExceptionSendAddvBoxHeader = DateTime.UtcNow;
                    if (lastExceptionSendAddvBoxHeader.AddMinutes(30) < DateTime.UtcNow)
                    {
                        errorNumberAddHeader = 0;
                    }
                    PlayerErrorHelper.SendError("BelvarioRegistration AddHeadersItems  VboxHeader  exception :" + errorNumberAddHeader.ToString(), addvbox_ex);
                }
            }
            // After more than 50 counted failures without a reset, the error is reported and the
            // application is asked to restart.
            if (errorNumberAddHeader > 50)
            {
                PlayerErrorHelper.SendError("BelvarioRegistration  AddHeadersItems restart app  " + errorNumberAddHeader.ToString(), new Exception("BelvarioRegistration AddHeadersItems errornumber is toobig we restart player "));
                (Avalonia.Application.Current as SingleInstanceApplication)?.RestartApp(true);

            }
        }

        /// <summary>
        /// Adds the spinner only when it is absent, so repeated calls leave a single instance on
        /// the canvas.
        /// </summary>
        private void DisplayFAWaiter()
        {
            if (!ScrollableElementCanvas.ContainsExt(Fa_WaiterRegistration))
            {
                ScrollableElementCanvas.Children.Add(Fa_WaiterRegistration);
            }
        }

        /// <summary>
        /// Removes the spinner only when present, so this can be called whether or not it is
        /// currently shown.
        /// </summary>
        private void HideRemoveFAWaiter()
        {
            if (ScrollableElementCanvas.ContainsExt(Fa_WaiterRegistration))
            {
                ScrollableElementCanvas.Children.RemoveUIElementMB(Fa_WaiterRegistration);
            }
        }

        /// <summary>
        /// Setup is deferred to the Loaded event, so the canvas work in BelvarioRegistration_Loaded
        /// runs once the control is in the visual tree.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            this.Loaded += BelvarioRegistration_Loaded;
        }

        /// <summary>
        /// Being async void, it handles every exception itself; nothing can observe an error thrown
        /// from here. The order matters: the canvas and popup are built before the timer starts and
        /// before the first refresh reads them.
        /// </summary>
        private async void BelvarioRegistration_Loaded(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            if (IsKilled) return;
            try
            {
                InitSetUpRegsitration();
                InitPopupConfirmation();

                TimerRegistration.Start();
                await RefreshBtns();
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("BelvarioRegistration_Loaded", ex);
            }
        }

        private TimeSpan BelvarioRegistrationTimeSpanRefresh = TimeSpan.FromSeconds(60);

        /// <summary>
        /// Reports a printer status to the server only when it differs from the last stored status
        /// and is not paper-out, not-detected or offline. For those excluded states it returns
        /// early, so the stored status keeps its previous value.
        /// </summary>
        private async Task CheckPaperPrint()
        {
            try
            {
                LorsaRo.Enums.Printer.PrinterStatus statusResult = await SyleTia.Classes.Printer.AKPrinterManagement.GetPrinterStatusAsync();

                // Equals tests for exactly paper-out, while HasFlag matches any status that
                // includes the not-detected or offline bits.
                if (statusResult.Equals(PrinterStatusResult) ||
                    statusResult.Equals(LorsaRo.Enums.Printer.PrinterStatus.PaperOutError) ||
                    statusResult.HasFlag(LorsaRo.Enums.Printer.PrinterStatus.PrinterNotDetected) ||
                    statusResult.HasFlag(LorsaRo.Enums.Printer.PrinterStatus.Offline))
                {
                    return;
                }

                bool retVal = await LorveRia.RestCaller.Inscription.SetPrinterStatus(
                    AppContextParams.ServerRoot,
                    AppContextParams.IDCompte,
                    AppContextParams.IDSite,
                    SettingsHelper.AppSettings.DeviceID,
                    (int)statusResult,
                    SettingsHelper.AppSettings.ImmatDevice);
                if (!retVal)
                {
                    PlayerErrorHelper.SendError("BelvarioRegistration CheckPaperPrint ",
                        new Exception("CheckPaperPrint() updating printer log was ko please investigate"));
                }

                // Stored even when the server call returned false, so a failed report of the same
                // status is not retried on the next check.
                PrinterStatusResult = statusResult;
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("BelvarioRegistration CheckPaperPrint ", ex);
            }
        }

        /// <summary>
        /// Starts as Unkonwn, so the first status read that is not excluded always differs from it
        /// and gets reported.
        /// </summary>
        LorsaRo.Enums.Printer.PrinterStatus _PrinterStatusResult = LorsaRo.Enums.Printer.PrinterStatus.Unkonwn;

        /// <summary>
        /// Event-handler entry point for a refresh; exceptions are caught here because an async
        /// void method has no caller to receive them.
        /// </summary>
        private async void RefreshContentAsync(object sender, EventArgs evArgs)
        {
            try
            {
                await RefreshBtns();
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("BelvarioRegistration RefreshContentAsync", ex);
            }
        }

        /// <summary>
        /// Read from the settings once, when the instance is created.
        /// </summary>
        private bool ShouldHaveEidReader = SettingsHelper.AppSettings.IsEidRequired;

        // ---- Anti refresh-inutile : garde de signature de contenu
        private readonly DrawSignatureGuard _drawGuard = new DrawSignatureGuard("[REGISTRATION]");
        // Cache synchrone d'images des boutons de toute la liste, preparees en parallele hors UI.
        private readonly System.Collections.Generic.Dictionary<string, TaskButtonCacheEntry> _taskBtnCache = new();

        /// <summary>Retourne (URL complete, dossier local, chemin fichier cache) des theme_Reg_* des tickets task.</summary>
        private static (string FullUrl, string LocalDir, string CacheFilePath) BuildTaskImagePaths(string imgRelPath)
        {
            // Removes the local resources folder prefix case-insensitively, trims leading slashes
            // or backslashes, and URL-encodes the rest as the img query value. The cache file
            // keeps only the file name, under ServiceImage in the player data folder.
            var fullUrl = AppContextParams.ServerRoot + "httphandlers/HandlerImg.ashx?img="
                + ExtensionString.ReplaceInsensitive(imgRelPath, AppContextParams.MBLocalResourcesFolder, "")
                  .TrimStart('\\', '/').StrUrlEncode();
            var fileName = Path.GetFileName(imgRelPath);
            var localDir = Path.Combine(AppContextParams.BelvarioPlayerDataFolder, "ServiceImage");
            return (fullUrl, localDir, Path.Combine(localDir, fileName));
        }

        /// <summary>
        /// Decode l'image d'un ticket : depuis le cache disque s'il existe, sinon directement
        /// depuis l'URL pendant que le telechargement vers le cache est lance.
        /// </summary>
        private static async Task<Avalonia.Media.Imaging.Bitmap?> EnsureTaskImageDecodedAsync(string imgRelPath)
        {
            // The cache path is passed to an absolute Uri, so the player data folder must be an
            // absolute path or the Uri constructor throws.
            var (fullUrl, localDir, cacheFilePath) = BuildTaskImagePaths(imgRelPath);
            if (!Directory.Exists(localDir))
            {
                Directory.CreateDirectory(localDir);
            }

            string sourcePath;
            if (File.Exists(cacheFilePath))
            {
                sourcePath = cacheFilePath;   // deja en cache disque : aucun reseau
            }
            else
            {
                // Telechargement vers le cache lance sans attente ; decode direct depuis l'URL.
                var dl = new LorveRia.Web.Downloader();
                // The download is not awaited; a later call finds the file on disk once it has
                // been written.
                dl.DownloadFileAsync(new Uri(fullUrl), cacheFilePath);
                sourcePath = fullUrl;
            }

            // ConfigureAwait(false) lets decoding continue off the UI thread. Images are decoded
            // at TaskBtnImgDecodeHeight, whether the source is the cached file or the URL.
            return await SyleTia.Classes.Controller.ImageController.BipmapImageFactory(
                new Uri(sourcePath, UriKind.Absolute), "", -1, TaskBtnImgDecodeHeight, true).ConfigureAwait(false);
        }

        /// <summary>
        /// Precharge et decode TOUTES les images des boutons de la liste, en parallele HORS UI,
        /// avant l'Apply.
        /// </summary>
        private async Task PreloadTaskButtonImagesAsync()
        {
            // Nothing to preload when images are disabled, there is no task table, or the table
            // has no image-path column.
            if (!AllowDisplayImage || DtListTache == null)
            {
                return;
            }
            // Takes the table reference once, so all rows are read from the same table even if
            // DtListTache is reassigned meanwhile.
            var dt = DtListTache;
            if (!dt.Columns.Contains("_TaskBtnImgPath"))
            {
                return;
            }

            // unicite : un meme theme pour plusieurs tickets = un seul decode
            var uniquePaths = new System.Collections.Generic.HashSet<string>(System.StringComparer.OrdinalIgnoreCase);
            // Blank paths are dropped and case is ignored. For example, five rows using "A.png",
            // "a.png" and one other path give two decodes.
            foreach (DataRow row in dt.Rows)
            {
                var p = System.Convert.ToString(row["_TaskBtnImgPath"]);
                if (!string.IsNullOrWhiteSpace(p))
                {
                    uniquePaths.Add(p);
                }
            }
            if (uniquePaths.Count == 0)
            {
                return;
            }

            var tasks = new System.Collections.Generic.List<Task>();
            foreach (var relPath in uniquePaths)
            {
                var rel = relPath;
                // Each unique path is decoded in its own Task.Run. A failure is caught and
                // reported inside that task, so one bad image does not fault Task.WhenAll or stop
                // the others.
                tasks.Add(Task.Run(async () =>
                {
                    try
                    {
                        var bmp = await EnsureTaskImageDecodedAsync(rel).ConfigureAwait(false);
                        if (bmp == null)
                        {
                            PlayerErrorHelper.WriteLogInfo($"[BTNIMG] preload decode NULL rel='{rel}'");
                        }
                    }
                    catch (Exception ex)
                    {
                        PlayerErrorHelper.SendError("BelvarioRegistration.PreloadTaskButtonImages ERROR : ", ex);
                    }
                }));
            }
            await Task.WhenAll(tasks);
        }

        /// <summary>
        /// The waiting flag makes a second call return at once while one call is still waiting for
        /// the popup backdrop to close. A cancelled wait ends the refresh, and the flag is cleared
        /// in every case.
        /// </summary>
        private async Task RefreshBtns()
        {
            if (ListIsWaitingToBeRefreshed)
            {
                return;
            }
            ListIsWaitingToBeRefreshed = true;
            try
            {
                await WaitUntilNotVisibleAsync(SpBackgroundPopup);
            }
            catch (OperationCanceledException)
            {
                return;
            }
            finally
            {
                ListIsWaitingToBeRefreshed = false;
            }
            if (IsKilled)
            {
                return;
            }

            // Stopping the timer prevents another scheduled refresh from starting during the fetch
            // and draw; the finally below restarts it unless the control has been killed.
            if (TimerRegistration != null)
            {
                TimerRegistration.Stop();
            }
            try
            {
                var swData = Stopwatch.StartNew();
                await GetData();
                swData.Stop();

                // The filter timeout is applied before the signature is built, so clearing the
                // filter changes the signature and forces a redraw.
                ApplyFilterTacheTimeoutIfDue();
                var signature = BuildContentSignature();
                // An unchanged signature skips the preload and the redraw; the spinner is still
                // removed, so it does not stay on screen.
                if (_drawGuard.ShouldSkipDraw(signature, this.Name))
                {
                    HideRemoveFAWaiter();
                    return;
                }

                // Precharge+decode toutes les images des boutons HORS UI (Task.Run, en parallele)
                // avant l'Apply.
                var swImg = Stopwatch.StartNew();
                await PreloadTaskButtonImagesAsync();
                swImg.Stop();

                // Mesure du tas natif avant et apres l'Apply (UI).
                long nhSync0 = MemoryDiagnostics.TryReadNativeHeapBytes();
                var swSync = Stopwatch.StartNew();
                ApplyContent(signature);
                swSync.Stop();
                long nhSync1 = MemoryDiagnostics.TryReadNativeHeapBytes();
                string syncMem = nhSync0 >= 0
                    ? " nheapSync=" + MemoryDiagnostics.FormatDeltaMo(nhSync1 - nhSync0)
                    : string.Empty;

                PlayerErrorHelper.WriteLogInfo($"[FREEZE] RefreshBtns GetData(async)={swData.ElapsedMilliseconds}ms PreloadImg(async)={swImg.ElapsedMilliseconds}ms ApplyContent(UI-sync)={swSync.ElapsedMilliseconds}ms tasks={DtListTache?.Rows.Count ?? 0} distribOpen={TicketDistributionAllowed} images={AllowDisplayImage}{syncMem}");
            }
            catch (OperationCanceledException cex)
            {
                return;
            }
            finally
            {
                // Runs on every exit path, including the skipped-draw and cancelled ones, so the
                // timer is always resumed for a live control.
                if (!IsKilled)
                {
                    _TimerRegistration?.Start();
                }
            }
        }

        /// <summary>
        /// Si le filtre de tache a ete choisi depuis plus de <see cref="FilterTacheResetDelay"/>,
        /// on retombe automatiquement sur le filtre par defaut.
        /// </summary>
        private void ApplyFilterTacheTimeoutIfDue()
        {
            // Clears the filter only when both a filter and its set time exist. For example, a
            // filter set at time T is cleared by the first refresh after T plus 130 seconds.
            if (LastUTCFilterTacheSet.HasValue
                && FiltreCurrentTypeTache.HasValue
                && LastUTCFilterTacheSet.Value.Add(FilterTacheResetDelay).AddSeconds(10) < DateTime.UtcNow)
            {
                FiltreCurrentTypeTache = null;
            }
        }

        /// <summary>
        /// Signature du contenu que l'on va afficher : sert a sauter les rafraichissements
        /// identiques. Couvre les entrees de
        /// BuildTaskButtonsList, dont les couleurs/la distribution/la page courante.
        /// </summary>
        private string BuildContentSignature()
        {
            // Fields are separated by the record separator U+001E. For example, distribution
            // allowed, page 2 and no filter give "1", "2" and an empty field, each followed by
            // U+001E, before the table rows are appended.
            var sb = new System.Text.StringBuilder(512);
            sb.Append(TicketDistributionAllowed ? '1' : '0').Append('\u001e');
            sb.Append(CurrentPage).Append('\u001e');
            sb.Append(FiltreCurrentTypeTache.HasValue ? FiltreCurrentTypeTache.Value.ToString() : string.Empty).Append('\u001e');
            AppendTableSignature(sb, DtListTache, "Libelle", "IDTache", "Type_Tache", "_TaskBtnColrVal", "_TaskBtnImgPath");
            AppendTableSignature(sb, DtListTypeTache, "Type_Tache", "TypeTache");
            return sb.ToString();
        }

        /// <summary>
        /// Appends the listed columns of each row, each followed by U+001F, and ends each row with
        /// U+001E. A null table adds one U+001E while an empty table adds nothing, so the two give
        /// different signatures.
        /// </summary>
        private static void AppendTableSignature(System.Text.StringBuilder sb, DataTable? table, params string[] columns)
        {
            if (table == null)
            {
                sb.Append('\u001e');
                return;
            }
            // Colonnes resolues une fois par table (pas de Contains de colonne par cellule).
            var cols = new System.Collections.Generic.List<DataColumn>(columns.Length);
            // Column names absent from the table are skipped silently and do not affect the
            // signature.
            foreach (var c in columns)
            {
                if (table.Columns.Contains(c))
                {
                    cols.Add(table.Columns[c]);
                }
            }
            foreach (DataRow row in table.Rows)
            {
                foreach (var c in cols)
                {
                    sb.Append(Convert.ToString(row[c])).Append('\u001f');
                }
                sb.Append('\u001e');
            }
        }

        /// <summary>
        /// The last-fetch time is pushed back an hour before refreshing. When called off the UI
        /// thread, the method re-invokes itself on the UI thread, so RefreshBtns always runs there.
        /// </summary>
        public async Task RefreshBtnsList()
        {
            LastDateGetServiceList = DateTime.UtcNow.AddHours(-1);

            if (!Avalonia.Threading.Dispatcher.UIThread.CheckAccess())
            {
                await Avalonia.Threading.Dispatcher.UIThread.InvokeAsync(RefreshBtnsList);
                return;
            }

            await RefreshBtns();
        }

    }
}
