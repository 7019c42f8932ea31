#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using LorsaRo.Extensions;
using SyleTia.Classes;
using SyleTia.Classes.Controller;
using SyleTia.Classes.DownloadManagement;
using SyleTia.Classes.Extensions;
using SyleTia.Classes.Helper;
using SyleTia.Controls.UI;
using SyleTia.DAL;
using UIExtension = SyleTia.Classes.Extensions.UIExtension;

#endregion

namespace SyleTia.Controls;

/// <summary>
///     Class used to compile and view Image and its filter using Avalonia Image and compliling filter as dynamic parameters
/// </summary>
public class BelvarioImageElement : BelvarioScrollableElement, IDisposable
{
    private string _source_image = string.Empty;
    #region Properties

    private Dictionary<string, string> _itemattr;
    public Dictionary<string, string> ItemAttributes
    { //will be initialized in derived class, but could be set dynamically with the menu
        get => _itemattr;
        set => _itemattr = value;
    }
    private bool _UseSingleTape = false;

    public bool UseSingleTape
    { // in menu entries set to true
        get => _UseSingleTape;
        set => _UseSingleTape = value;
    }

    private Control _myImage;
    public Control MyImage
    {
        get => _myImage;
        set => _myImage = value;
    }


    public string Source_image
    {
        get => _source_image;

        set => _source_image = value;
    }
    #endregion

    public BelvarioImageElement(Dictionary<string, string> canvas_style, Dictionary<string, string> attributes, string id,
        string html = "", string name = "", string imgsrc = "") : base(canvas_style, attributes,
        id)
    {
        // The source arrives HTML-encoded from the menu and is decoded once here.
        Source_image = imgsrc.StrHTMLDecode();
        ItemAttributes =
            attributes; // will be initialized in derived class, but could be set dynamically with the menu
        Loaded += BelvarioImageElement_LoadedAsync;
    }
    private async void BelvarioImageElement_LoadedAsync(object sender, RoutedEventArgs e)
    {
        // Element may have been killed between the Loaded dispatch and this handler running.
        if (IsKilled || MyImage == null) return;
        // MyImage may come back as a different control (an AnimatedGifControl for GIFs) and
        // replaces the Image created in Initialize.
        MyImage = await SetContentAsync(MyImage.Name, Source_image);
        if (IsKilled) return; // await may complete after a kill that happened during the download — bail before touching UI
        if (ItemAttributes != null && ItemAttributes.ConvertToArrDictionnaryEntry() != null)
        {
            var akNavData = ItemAttributes.ConvertToArrDictionnaryEntry();
            // Same rule as the HTML element: single tap only when the third navigation entry is
            // "ST".
            UseSingleTape = akNavData.Length > 2 &&
                            akNavData[2].Trim().ToUpper().Equals("ST"); // "'action_url';max_tapes;ST;...('', UniqueId,  'ST')
            Cursor = new Cursor(StandardCursorType.Hand);
            PointerPressed += BelvarioImageElement_PointerPressed;
        }
    }

    private async void BelvarioImageElement_PointerPressed(object sender, PointerPressedEventArgs e)
    {
        // A right click always triggers navigation, whatever the tap mode.
        if (e.GetCurrentPoint(this).Properties.IsRightButtonPressed)
        {
            // non default au cas ou changescreen force ST mais l'element n'en a pas, et on fait le clic droit dessus pour quitter...
            await WindowHelper.ChangeScreenOnDemand(ItemAttributes);
            e.Handled = true;
        }
        else
        {
            // In double-tap mode any click count of two or more navigates, unlike the HTML
            // element, which requires exactly two.
            if (!UseSingleTape && e.ClickCount >= 2)
            {
                await WindowHelper.ChangeScreenOnDemand(ItemAttributes);
                e.Handled = true;
            }
            else if (UseSingleTape && sender is IInputElement)
            {
                await WindowHelper.ChangeScreenOnDemand(ItemAttributes);
                e.Handled = true;
            }
        }
    }

    protected override void Initialize()
    {
        base.Initialize();
        var image = new Image {Name = TreeHelper.BuildElementName(Name, WPFCommon.Image_Prefix_name), VerticalAlignment = VerticalAlignment.Top, Width = ScrollableElementCanvas.Width, Stretch = Stretch.Fill};

        MyImage = image;
        if (ScrollableElementCanvas.Height > 0) MyImage.Height = ScrollableElementCanvas.Height;
        ScrollableElementCanvas.Children.Add(MyImage);
    }

    protected override void OnKill()
    {

        // Removed from the screen registry first, while MyImage still holds its name.
        UnregisterImage();

        // Detach the bitmap before releasing it; a cached bitmap is shared and stays alive.
        if (MyImage is Image eImage && eImage.Source is Bitmap b)
        {
            eImage.Source = null;
            // A cached bitmap is shared with other elements, so only uncached ones are released.
            if (!BitmapMemoryCache.IsCached(b))
                BitmapMemoryCache.DisposeDeferred(b);
        }

        if (MyImage != null)
            ScrollableElementCanvas.Children.Remove(MyImage);
        Loaded -= BelvarioImageElement_LoadedAsync;

        PointerPressed -= BelvarioImageElement_PointerPressed;
        ItemAttributes = null;

        ScrollableElementCanvas.ClearChildrenReleasingText();
        MyImage = null;
    }

    private void UnregisterImage()
    {
        var w = GetDisplayWindow();
        // Assumes a display window exists; GetDisplayWindow returning null would throw here.
        if (MyImage != null && w.BelvaLorCurrentScreen.Find<Image>(MyImage.Name) != null)
            w.BelvaLorCurrentScreen.RemoveChild(MyImage);
    }

    /// <summary>
    ///     Release a freshly-decoded temporary Bitmap if it isn't in SharedCache.
    /// </summary>
    private static void DisposeIfNotCached(Bitmap bmp)
    {
        if (bmp != null && !BitmapMemoryCache.IsCached(bmp)) BitmapMemoryCache.DisposeDeferred(bmp);
    }


    /// <summary>
    /// Falls back to the given default name if the source cannot be mapped to a local path.
    /// </summary>
    private string BuildImgName(string def, string src)
    {
        var imgname = def;
        try
        {
            imgname = Path.GetFileNameWithoutExtension(DownloadManager.ToLocalPath(src));
        }
        catch
        {
        }

        return imgname;
    }

    private async Task<Control> SetContentAsync(string name, string imgsrc)
    {
        UnregisterImage();

        // imgsrc commes en *URL* depuis un element de menu
        var img_url = imgsrc;

        // Relative sources are resolved against the server root; "/a.png" and "a.png" both become
        // ServerRoot + "a.png".
        if (!imgsrc.StartsWith("http://", StringComparison.OrdinalIgnoreCase) &&
            !imgsrc.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            img_url = AppContextParams.ServerRoot + imgsrc.TrimStart('/');

        var local = await DownloadManager.GetResourcePathAsync(img_url, BuildImgName(name, imgsrc), "", false, false, false, -1L, null);
        var imgpath = local;
        // When no local copy is available, the URL itself is decoded instead.
        if (!string.IsNullOrEmpty(imgpath))
            imgpath = imgpath.ToFullPath();
        else
            imgpath = img_url;
        // MAJ derniere date de consultation
        if (imgpath.StartsWith(AppContextParams.RootDataFolder, StringComparison.InvariantCultureIgnoreCase))
        {
            // The last-played record is keyed by the path relative to the data folder.
            var imgPath = imgpath.Replace($"{AppContextParams.RootDataFolder}{Path.DirectorySeparatorChar}",
                string.Empty);
            await SQLiteDownloads.UpdateLastPlayed(imgPath);
        }

        // If this element was killed while the resource was fetched, skip the UI work.
        if (IsKilled)
            return _myImage;

        // Portrait canvases decode to the display height and landscape ones to the display width;
        // -1 leaves the other dimension free, e.g. a 300x600 canvas decodes by height only.
        var displaySize = ScrollableElementCanvas.GetDisplaySize();
        var canvasIsPortrait = ScrollableElementCanvas.Height > ScrollableElementCanvas.Width;
        var loadedit = await ImageController.BipmapImageFactory(new Uri(imgpath, UriKind.Absolute), "",
            canvasIsPortrait ? -1 : displaySize.Width, canvasIsPortrait ? displaySize.Height : -1, true, false);
        // If this element was killed while the bitmap was decoding, dispose the just-decoded
        // bitmap now and skip the UI work.
        if (IsKilled)
        {
            DisposeIfNotCached(loadedit);
            return _myImage;
        }

        // GIF: swap the static Image control for an AnimatedGifControl and feed it the file path.
        if (imgsrc.EndsWith(".gif", StringComparison.InvariantCultureIgnoreCase))
        {
            // The GIF control decodes from the file itself, so the static bitmap is not needed.
            DisposeIfNotCached(loadedit);

            var gifW = ScrollableElementCanvas.Width;
            var gifH = ScrollableElementCanvas.Height;
            // Width/Height are NaN when unset, hence the explicit IsNaN checks.
            var gif = new AnimatedGifControl
            {
                Name = _myImage?.Name ?? string.Empty,
                Width = gifW,
                DecodeTargetSize = (gifW > 0 && gifH > 0 && !double.IsNaN(gifW) && !double.IsNaN(gifH))
                    ? new PixelSize((int)gifW, (int)gifH) : new PixelSize()
            };

            // Source is set before the control is attached to the canvas.
            gif.Source = imgpath;
            if (gifH > 0) gif.Height = gifH;

            // The old Image is swapped out so only the animated control stays on the canvas.
            ScrollableElementCanvas.Children.Remove(_myImage);
            ScrollableElementCanvas.Children.Add(gif);
            return gif;
        }

        var imageControl = MyImage as Image;
        if (imageControl != null)
        {
            imageControl.Source = loadedit;
        }
        else
        {
            // The element's child wasn't an Image: don't leak the decoded bitmap.
            DisposeIfNotCached(loadedit);
        }
        return _myImage;
    }

    private async Task UpdatecontentAsync(string content, string name, string src)
    {
        MyImage = await SetContentAsync(name, src);

        // Clearing removes the old image before the new control is added, so the canvas ends with
        // one child.
        ScrollableElementCanvas.ClearChildrenReleasingText();

        ScrollableElementCanvas.Children.Add(MyImage);
    }
}
