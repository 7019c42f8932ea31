/*
 * Builds and tears down one displayed screen. AddElementsToContainerAsync parses the content into
 * controls and applies the body background colour and image to the main view's current screen. It
 * then attaches the scrollable widgets to MainCanvas. KillOldScreen empties the canvas, swaps
 * every background for Brushes.Transparent and queues deferred disposal of bitmaps the image cache
 * does not own. SetBackGroundImageAsync may run without being awaited, so the shared _screenKilled
 * and _screenGeneration fields let it drop a decode that finishes after its screen is gone. The
 * content scroll viewer's offset is pinned to zero.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.VisualTree;
using LorsaRo;
using LorsaRo.DTO.DigitalSignage;
using LorsaRo.Extensions;
using SyleTia.Classes;
using SyleTia.Classes.Controller;
using SyleTia.Classes.DownloadManagement;
using SyleTia.Classes.Extensions;
using SyleTia.Classes.Helper;
using SyleTia.Classes.UIReader;
using SyleTia.Controls;
using SyleTia.DAL;
using SyleTia.UIReader;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace SyleTia
{
    public partial class BelvaLor : UserControl
    {
        /// <summary>
        /// Re-entrance guard, true only while PinContentScrollToZero is writing the offset itself.
        /// </summary>
        bool _pinningScroll;

        // Posé par KillOldScreen au démontage de l'écran : SetBackGroundImageAsync
        // (fire-and-forget) abandonne alors la pose du fond décodé.
        volatile bool _screenKilled;

        // Incrémenté par KillOldScreen : un décode lancé pour un écran précédent
        // ne pose pas son fond sur l'écran suivant.
        volatile int _screenGeneration;

        public BelvaLor()
        {
            InitializeComponent();
            // On garde l'offset du contenu à zéro, d'où qu'il vienne. La garde
            // ré-entrance évite la boucle via le ScrollChanged induit par notre propre pin.
            SVContent.ScrollChanged += PinContentScrollToZero;
        }

        /// <summary>
        /// Any non-zero offset, e.g. (0,120), is reset to (0,0). The ScrollChanged that this reset
        /// raises returns early, both through the guard and because the offset is already default.
        /// </summary>
        void PinContentScrollToZero(object sender, ScrollChangedEventArgs e)
        {
            if (_pinningScroll || SVContent.Offset == default)
            {
                return;
            }

            _pinningScroll = true;

            // The finally clears the guard even if setting Offset throws; otherwise every later
            // scroll would be ignored.
            try
            {
                SVContent.Offset = default;
            }
            finally
            {
                _pinningScroll = false;
            }
        }

        /// <summary>
        /// Runs the teardown through Dispose(true) and suppresses the finalizer, so the teardown is
        /// not repeated.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~BelvaLor()
        {
            // safety net: only runs if Dispose was never called.
            Dispose(false);
        }

        /// <summary>
        /// Only the explicit path (disposing = true) does any work. The finalizer path calls this
        /// with false, so KillOldScreen and its UI calls never run from the finalizer thread.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                KillOldScreen();
            }
        }

        /// <summary>
        /// Returns a text dump of MainCanvas's visual subtree, one line per visual in depth-first
        /// pre-order, or an empty string when MainCanvas is null.
        /// </summary>
        private string ShowVisualTree()
        {
            var output = new StringBuilder();
            if (MainCanvas != null)
                GetAllItems(MainCanvas, output);
            return output.ToString();
        }

        /// <summary>
        /// Each line is the runtime type, " name " and the Name value. Lines are not indented, so
        /// nesting depth does not show in the output.
        /// </summary>
        private void GetAllItems(AvaloniaObject element, StringBuilder output)
        {
            output.AppendLine(element.GetType().ToString() + " name " + element.GetValue<string>(StyledElement.NameProperty));

            var items = Avalonia.VisualTree.VisualExtensions.GetVisualChildren(element as Visual).ToArray();

            int count = items.Count();

            for (int i = 0; i < count; i++)
            {
                GetAllItems(items[i], output);
            }
        }

        /// <summary>
        /// Indique si le dernier rendu est passé par la construction adaptée au device.
        /// </summary>
        public bool LastBuildWasAdapted { get; set; }

        /// Diffère le dispose du Source (Bitmap) d'un ImageBrush, sauf s'il appartient
        /// au cache d'images.
        private static void DisposeImageBrushSourceDeferred(IBrush? brush)
        {
            // Acts only on an ImageBrush whose Source is a Bitmap; solid colour brushes such as
            // Transparent fall through. Cached bitmaps are skipped because the cache keeps using
            // them.
            if (brush is ImageBrush { Source: Bitmap bmp } &&
                !BitmapMemoryCache.IsCached(bmp))
            {
                BitmapMemoryCache.DisposeDeferred(bmp);
            }
        }

        private static bool ShouldUseRetainedBackgroundCache()
        {
            // True only for the setting value "On" in any letter case; a null AppSettings or any
            // other value gives false.
            return string.Equals(SettingsHelper.AppSettings?.RetainedBackgroundCache,
                                 "On", StringComparison.OrdinalIgnoreCase);
        }

        private void ClearRetainedBackgroundLayer()
        {
            // The bitmap is read before Source is cleared, so the layer no longer references it
            // when disposal is queued. Cached bitmaps are left alone.
            Bitmap? previous = BgRetainedLayer.Source as Bitmap;
            BgRetainedLayer.Source = null;
            BgRetainedLayer.IsVisible = false;
            if (previous != null && !BitmapMemoryCache.IsCached(previous))
                BitmapMemoryCache.DisposeDeferred(previous);
        }

        /// <summary>
        /// Ce contrôle peut être réutilisé : les vidages posent Brushes.Transparent
        /// (immuable) à la place des fonds, dont les bitmaps sont libérés en différé.
        /// </summary>
        public void KillOldScreen()
        {
            // Both flags change before anything is destroyed, so a decode already in flight sees
            // the kill when it resumes.
            _screenKilled = true;
            // The generation outlives the next AddElementsToContainerAsync, which resets
            // _screenKilled. A decode started for an earlier screen is therefore still rejected
            // after a new screen is built.
            _screenGeneration++;

            MemoryDiagnostics.MarkNativeHeap("KillOldScreen.in");

            // Détacher les vues attachées à ce contrôle avant le remplacement.
            WindowHelper.GetMainView()?.BelvarioOverlay?.FermerSiLieALEcran();

            new UIDestroyer().DestroyUILogicalTreeAndElements(MainCanvas);

            MemoryDiagnostics.MarkNativeHeap("KillOldScreen.afterDestroy");

            TextLayoutReleaseHelper.ClearChildrenReleasingText(MainCanvas);

            // The same sequence runs for MainCanvas, SVContent and the control itself: keep the
            // old brush, install Transparent, then queue the old bitmap for disposal. Nothing
            // still displayed refers to a bitmap that is being released.
            IBrush? toReleaseMaPrincipale = MainCanvas.Background;
            MainCanvas.Background = Brushes.Transparent;
            DisposeImageBrushSourceDeferred(toReleaseMaPrincipale);

            IBrush? toReleaseSVContent = SVContent.Background;
            SVContent.Background = Brushes.Transparent;
            DisposeImageBrushSourceDeferred(toReleaseSVContent);

            IBrush? toReleaseBackground = Background;
            Background = Brushes.Transparent;
            DisposeImageBrushSourceDeferred(toReleaseBackground);

            // The retained background layer is emptied as well, so the next screen starts without
            // the previous image.
            ClearRetainedBackgroundLayer();

            WPFCommon.RotateApplicationCancelTokenSource();
        }

        public async Task LoadPage(ContentToDisplay? screen)
        {
            // A null screen leaves the current content as it is.
            if (screen != null)
                await AddElementsToContainerAsync(screen);
        }

        /// <summary>
        /// Décode l'image de fond à la taille du device et la pose sur BgRetainedLayer.
        /// </summary>
        public async Task SetBackGroundImageAsync(string bckImgLoc)
        {
            PlayerErrorHelper.WriteLogInfo($"BelvaLor.SetBackGroundImageAsync >>> bckImgLoc='{bckImgLoc}'");
            // Snapshot taken before any await. For example, a snapshot of 4 against a current
            // value of 5 after the decode means KillOldScreen ran in between, and the bitmap is
            // discarded.
            int generation = _screenGeneration;
            try
            {
                MainView? mw = WindowHelper.GetMainView();
                if (mw == null)
                {
                    PlayerErrorHelper.WriteLogInfo("BelvaLor.SetBackGroundImageAsync mw=null — abort");
                    return;
                }

                Avalonia.Media.Imaging.Bitmap? background = null;
                // Waits up to 10 seconds for a device profile. When none comes back, the main
                // view's Width and Height size the decode instead.
                var device = await DeviceProfile.WaitForValidAsync(mw, TimeSpan.FromSeconds(10));
                double devicePlacementWidth = device?.LogicalWidth ?? mw.Width;
                double devicePlacementHeight = device?.LogicalHeight ?? mw.Height;
                // Portrait only when height strictly exceeds width, so a square counts as
                // landscape. At 1080x1920 the decode is bound by a height of 1920 with -1 for
                // width; at 1920x1080 it is bound by a width of 1920 with -1 for height.
                bool portrait = devicePlacementHeight > devicePlacementWidth;

                if (portrait)
                {
                    background = await ImageController.BipmapImageFactory(
                        new Uri(bckImgLoc), "", -1, devicePlacementHeight, false);
                }
                else
                {
                    background = await ImageController.BipmapImageFactory(
                        new Uri(bckImgLoc), "", devicePlacementWidth, -1, false);
                }

                PlayerErrorHelper.WriteLogInfo($"BelvaLor.SetBackGroundImageAsync bitmap={(background != null ? $"{background.PixelSize.Width}x{background.PixelSize.Height}" : "NULL")} portrait={portrait}");

                // Either condition abandons the result: the kill flag, or a generation bump that
                // happened even if a newer screen has since cleared that flag. A freshly decoded
                // bitmap not owned by the cache is released here.
                if (_screenKilled || generation != _screenGeneration)
                {
                    PlayerErrorHelper.WriteLogInfo("BelvaLor.SetBackGroundImageAsync écran démonté pendant le décode — bitmap libéré, pose abandonnée (AUD-07)");
                    if (background != null && !BitmapMemoryCache.IsCached(background))
                        BitmapMemoryCache.DisposeDeferred(background);
                    return;
                }
                else
                {
                    bool useRetainedCache = ShouldUseRetainedBackgroundCache();
                    if (useRetainedCache)
                    {
                        // RenderAtScale is WidthCoeff times the top level's RenderScaling, clamped
                        // to 0.25–2. A WidthCoeff of 0.5 at scaling 1.5 gives 0.75; 3 at scaling 1
                        // is clamped to 2. A WidthCoeff of zero or below counts as 1.
                        double renderScale = TopLevel.GetTopLevel(this)?.RenderScaling ?? 1.0;
                        double scaleCoeff = AppContextParams.WidthCoeff > 0 ? AppContextParams.WidthCoeff : 1.0;
                        BgRetainedLayer.CacheMode = new BitmapCache
                        {
                            RenderAtScale = Math.Clamp(scaleCoeff * renderScale, 0.25, 2)
                        };
                    }
                    else
                    {
                        BgRetainedLayer.CacheMode = null;
                    }

                    // The new bitmap goes in before the old one is queued for disposal. The
                    // ReferenceEquals check keeps the method from releasing the very instance it
                    // just displayed.
                    Bitmap? oldBgBitmap = BgRetainedLayer.Source as Bitmap;

                    BgRetainedLayer.Source = background;
                    BgRetainedLayer.IsVisible = true;
                    if (oldBgBitmap != null && !ReferenceEquals(oldBgBitmap, background) &&
                        !BitmapMemoryCache.IsCached(oldBgBitmap))
                        BitmapMemoryCache.DisposeDeferred(oldBgBitmap);

                    // SVContent is made transparent so the retained layer beneath it shows
                    // through.
                    SVContent.Background = Brushes.Transparent;
                    PlayerErrorHelper.WriteLogInfo($"BelvaLor.SetBackGroundImageAsync fond posé sur BgRetainedLayer (cache={(useRetainedCache ? "On" : "Off")}, bmp={(background != null ? "OK" : "NULL")}) — couleur du layout conservée sous les zones alpha [A-AVA-154]");
                }

                // Last-played is recorded only for files under RootDataFolder, keyed by their
                // relative path. For example, RootDataFolder + separator + "img/bg.jpg" becomes
                // "img/bg.jpg".
                if (bckImgLoc.StartsWith(AppContextParams.RootDataFolder, StringComparison.InvariantCultureIgnoreCase))
                {
                    // After ConfigureAwait(false) the rest of the method may run off the UI
                    // thread; only a local assignment follows.
                    await SQLiteDownloads.UpdateLastPlayed(bckImgLoc.Replace(AppContextParams.RootDataFolder + Path.DirectorySeparatorChar, string.Empty)).ConfigureAwait(false);
                }

                mw = null;
            }
            catch (Exception ex)
            {
                // Callers may discard this task, so exceptions are reported here instead of being
                // rethrown.
                PlayerErrorHelper.SendError("BelvaLor.SetBackGroundImageAsync EXCEPTION (fire-and-forget context)", ex);
            }
        }

        /// <summary>
        /// Each style key applies only when it is present and non-empty. Otherwise the values fall
        /// back to a size of 26, the resolver's default family and black text.
        /// </summary>
        internal void ApplyBodyTextStyles(Dictionary<string, string> bodyStyle)
        {
            if (WPFStaticTools.DicEntryExistsAndNotEmpty(bodyStyle, "font-size"))
                SVContent.FontSize = bodyStyle["font-size"].StrToDouble();
            else
                SVContent.FontSize = 26;

            if (WPFStaticTools.DicEntryExistsAndNotEmpty(bodyStyle, "font-family"))
                SVContent.FontFamily = FontFamilyResolver.Resolve(bodyStyle["font-family"]);
            else
                SVContent.FontFamily = FontFamilyResolver.Default;

            if (WPFStaticTools.DicEntryExistsAndNotEmpty(bodyStyle, "color"))
            {
                SolidColorBrush mySolid = new(bodyStyle["color"].GetAsDColor().ToMediaColor(), 1);
                SVContent.Foreground = mySolid;
            }
            else
            {
                SVContent.Foreground = Brushes.Black;
            }
        }

        public async Task AddElementsToContainerAsync(ContentToDisplay strInterface)
        {
            // Clears the kill flag for the screen being built. _screenGeneration is deliberately
            // left alone, so decodes from earlier screens stay rejected.
            _screenKilled = false;

            PlayerErrorHelper.WriteLogInfo($"BelvaLor.AddElementsToContainerAsync >>> Content length={strInterface?.Content?.Length ?? 0}");

            MainView? mw = WindowHelper.GetMainView();
            // Without a main view nothing is parsed or built, and the previous LastBuildWasAdapted
            // value stays.
            if (mw == null)
            {
                PlayerErrorHelper.WriteLogInfo("BelvaLor.AddElementsToContainerAsync mw=null (GetMainView returned null) — abort (avant parse, aucun widget construit)");
                return;
            }

            // Profil de capacite : le device le plus contraint commande la construction.
            // Null = fail-open.
            var devProfile = await DeviceProfile.WaitForValidAsync(mw, TimeSpan.FromSeconds(10));
            PlayerErrorHelper.WriteLogInfo($"BelvaLor.AddElementsToContainerAsync mw.Width={mw.Width} mw.Height={mw.Height} mw.Bounds={mw.Bounds.Width}x{mw.Bounds.Height} devProfile={(devProfile == null ? "null(fail-open)" : $"{devProfile.LogicalWidth}x{devProfile.LogicalHeight}")}");

            // This single stopwatch times the parse, the background setup and the widget
            // attachment, up to the TOTAL log.
            var swParse = System.Diagnostics.Stopwatch.StartNew();

            // Lecture et résultat de l’interface.
            InterfaceDataHolder holder = await new XMLHtmlReader().Read_Interface(strInterface, devProfile);

            SyleTia.Classes.Diagnostics.UiDiag.Log($"[UISTALL] Read_Interface (parse+création widgets) = {swParse.ElapsedMilliseconds} ms (chrono continue jusqu'au TOTAL)");

            // A null parse result stops the method before any background or widget change.
            if (holder == null)
            {
                PlayerErrorHelper.WriteLogInfo("BelvaLor.AddElementsToContainerAsync <<< idh=null (Read_Interface returned null) — abort");
                return;
            }

            PlayerErrorHelper.WriteLogInfo($"BelvaLor.AddElementsToContainerAsync parsed: Controls.Count={holder.Controls?.Count ?? 0} BodyStyle.Count={holder.Body_style_attributes?.Count ?? 0} layoutAdapted={holder.LayoutAdapted}");
            LastBuildWasAdapted = holder.LayoutAdapted;

            // Gestion du background
            if (WPFStaticTools.DicEntryExistsAndNotEmpty(holder.Body_style_attributes, "background-color"))
            {
                // The background colour goes on the main view's current screen, with white when
                // the key is absent or empty.
                SolidColorBrush mySolid = new(holder.Body_style_attributes["background-color"].GetAsDColor().ToMediaColor(), 1);
                mw.BelvaLorCurrentScreen.Background = mySolid;
            }
            else
                mw.BelvaLorCurrentScreen.Background = Brushes.White;

            string? bgImage;

            // A missing key leaves bgImage null, which takes the transparent-container branch.
            holder.Body_style_attributes.TryGetValue("background-image", out bgImage);
            PlayerErrorHelper.WriteLogInfo($"BelvaLor.AddElementsToContainerAsync background-image attr='{bgImage ?? "(null)"}'");

            if (!string.IsNullOrEmpty(bgImage))
            {
                // The CSS value becomes a URL, then its full-size variant. Leading slashes are
                // trimmed before the server root is prepended, so "/media/bg.jpg" gives ServerRoot
                // + "media/bg.jpg". The download manager then maps this to a local resource.
                string? imgUrl = bgImage.ExtractBackGroundURL();
                imgUrl = imgUrl.BackgroundFullsizeURL();

                string path = AppContextParams.ServerRoot + imgUrl.TrimStart('/');
                PlayerErrorHelper.WriteLogInfo($"BelvaLor.AddElementsToContainerAsync bg URL extracted: imgUrl='{imgUrl}' path='{path}'");
                string el = await DownloadManager.GetResourcePathAsync(path, imgUrl, "");
                PlayerErrorHelper.WriteLogInfo($"BelvaLor.AddElementsToContainerAsync GetResourcePathAsync returned el='{el}'");
                imgUrl = el.ToFullPath();
                PlayerErrorHelper.WriteLogInfo($"BelvaLor.AddElementsToContainerAsync ToFullPath: imgUrl='{imgUrl}' (RootDataFolder='{AppContextParams.RootDataFolder}')");

                // A result equal to RootDataFolder itself means no local file was resolved. The
                // image is then decoded from the server path, and the task is not awaited so
                // widget attachment goes ahead.
                if (imgUrl == AppContextParams.RootDataFolder)
                {
                    PlayerErrorHelper.WriteLogInfo($"BelvaLor.AddElementsToContainerAsync → SetBackGroundImageAsync(path) — original URL (download pending, fire-and-forget)");
                    _ = SetBackGroundImageAsync(path);
                }
                else
                {
                    // A resolved local file is checked first. An invalid image only skips the
                    // background, and the screen is still built.
                    bool isValid = await ImageController.IsValidImage(imgUrl);
                    PlayerErrorHelper.WriteLogInfo($"BelvaLor.AddElementsToContainerAsync IsValidImage={isValid} for '{imgUrl}' (exists={File.Exists(imgUrl)})");

                    if (isValid)
                    {
                        await SetBackGroundImageAsync(imgUrl);
                    }
                    else
                    {
                        PlayerErrorHelper.WriteLogInfo($"BelvaLor.AddElementsToContainerAsync background SKIPPED — IsValidImage=false");
                    }
                }
            }
            else
            {
                // Without a background-image, the main container is made transparent.
                mw.GridMainContainer.Background = Brushes.Transparent;
                PlayerErrorHelper.WriteLogInfo("BelvaLor.AddElementsToContainerAsync no background-image, GridMainContainer.Background=Transparent");
            }

            // On rend les controles graphiques.
            PlayerErrorHelper.WriteLogInfo($"BelvaLor.AddElementsToContainerAsync adding {holder.Controls.Count} controls to MainCanvas");
            int renderedCount = 0;
            // Only BelvarioScrollableElement items are attached, via their border; other controls are
            // logged and dropped.
            foreach (Control control in holder.Controls)
            {
                if (control is BelvarioScrollableElement belvarioScValue)
                {
                    var swAttach = System.Diagnostics.Stopwatch.StartNew();
                    // The element's ScrollableElement_MBBorder is what joins the canvas, not the
                    // element itself.
                    mw.BelvaLorCurrentScreen.MainCanvas.Children.Add(belvarioScValue.ScrollableElement_MBBorder);
                    swAttach.Stop();
                    renderedCount++;
                    SyleTia.Classes.Diagnostics.UiDiag.Log($"[BUILD-PROF] attach type={belvarioScValue.GetType().Name} ms={swAttach.ElapsedMilliseconds}");
                    PlayerErrorHelper.WriteLogInfo($"BelvaLor.AddElementsToContainerAsync widget #{renderedCount} added: name='{belvarioScValue.Name}' type='{belvarioScValue.GetType().Name}' size={belvarioScValue.Width}x{belvarioScValue.Height}");
                }
                else if (control != null)
                {
                    PlayerErrorHelper.WriteLogInfo($"BelvaLor.AddElementsToContainerAsync widget SKIPPED (not BelvarioScrollableElement): type='{control.GetType().Name}'");
                }
            }
            // The holder's list is emptied once attachment is done, so it no longer references the
            // attached controls.
            holder.Controls.Clear();

            // The layout transform is applied only after every widget is on the canvas.
            mw.SetLayoutTransformMainCanvas();

            swParse.Stop();
            SyleTia.Classes.Diagnostics.UiDiag.Log($"[UISTALL] AddElementsToContainerAsync TOTAL = {swParse.ElapsedMilliseconds} ms ({renderedCount} widgets)");

            PlayerErrorHelper.WriteLogInfo($"BelvaLor.AddElementsToContainerAsync <<< {renderedCount} widgets attached, MainCanvas.Children.Count={mw.BelvaLorCurrentScreen.MainCanvas.Children.Count}");
            // Native-heap and live-instance diagnostics run last, after the new screen is fully
            // built.
            MemoryDiagnostics.MarkNativeHeap("NewScreen.built");

            SyleTia.Classes.Diagnostics.LiveInstanceProbe.ReportAfterRebuild("rebuild");
        }
    }
}
