/*
 * Loads the language list when the control is loaded, builds a sized flag button for each known
 * culture code and puts the panel on the canvas. A failed load starts the 60-second retry timer,
 * whose ticks call RefreshContent until a load succeeds. Clicking a language hides the other
 * buttons, stores the forced language and reloads the display window. OnKill unhooks the handlers,
 * stops the timer, releases flag bitmaps and detaches the panel.
 */
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Threading;
using SyleTia.Classes;
using SyleTia.Classes.Extensions;
using SyleTia.Classes.Helper;
using System;
using System.Threading.Tasks;

namespace SyleTia.Controls;
internal partial class BelvarioLangueSelection : BelvarioScrollableElement
{
    #region Lifecycle
    protected override void Initialize()
    {
        base.Initialize();
        // Loaded can fire each time the control is attached, so the content is rebuilt on each
        // attach.
        Loaded += BelvarioLangueSelection_Loaded;
    }

    private void BelvarioLangueSelection_Loaded(object? sender, RoutedEventArgs e)
    {
        // Cleared here because ApplyContentAsync only clears the panel when the language list is
        // non-empty; otherwise stale buttons could remain.
        TextLayoutReleaseHelper.ClearChildrenReleasingText(SpListLng);
        RefreshContent(null, null);
    }
    #endregion

    #region Events
    private async void RefreshContent(object? s, EventArgs? a)
    {
        try
        {
            await ApplyContentAsync();
            // Success switches the timer off, so a retry tick that finally succeeds ends the retry
            // cycle.
            TimerRetryLoadLNG.IsEnabled = false;
            TimerRetryLoadLNG.Stop();
        }
        catch (OperationCanceledException)
        {
            // The kill check keeps a failure from creating a timer through the property getter
            // after OnKill has nulled it; a failed first load creates it and starts retrying.
            if (!IsKilled)
            {
                TimerRetryLoadLNG.IsEnabled = true;
                TimerRetryLoadLNG.Start();
            }
        }
        catch (Exception e)
        {
            // The same kill guard applies here; the error is still reported after retrying is
            // scheduled.
            if (!IsKilled)
            {
                TimerRetryLoadLNG.IsEnabled = true;
                TimerRetryLoadLNG.Start();
            }
            PlayerErrorHelper.SendError("BelvarioLangueSelection refreshContent ERROR ", e, null);
        }
    }
    #endregion

    #region Private method
    protected async Task ApplyContentAsync()
    {
        // The panel is removed first and re-added at the end, so repeated refreshes leave it on
        // the canvas only once; if the await throws, the panel stays off the canvas until a retry
        // succeeds.
        if (ScrollableElementCanvas.ContainsExt(SpListLng))
            ScrollableElementCanvas.Children.RemoveUIElementMB(SpListLng);

        string? MyOtherLNG = await GetMyOtherLNGAsync();
        if (!string.IsNullOrEmpty(MyOtherLNG))
        {

            TextLayoutReleaseHelper.ClearChildrenReleasingText(SpListLng);
            // For example, "FR;DE;EN" gives three entries; a code with no matching culture is
            // skipped, but it still counts in MyOtherLNGs.Length, which sizes every button.
            var MyOtherLNGs = MyOtherLNG.Split(';');
            foreach (var IsoLng in MyOtherLNGs)
            {
                var culture = LorveRia.UseFullItems.GetCultureByTwoLetterISOLanguageName(IsoLng);
                if (culture != null)
                {
                    var c = culture;
                    var btn_lng = await GetBtnLng(c.TwoLetterISOLanguageName, c.NativeName, MyOtherLNGs.Length);
                    SpListLng.Children.Add(btn_lng);
                }
            }
        }

        ScrollableElementCanvas.Children.Add(SpListLng);
    }

    private Task<Button> GetBtnLng(string Culture, string Txt, int nbLng)
    {
        // Horizontal layout splits the width and vertical layout splits the height; for example, a
        // width of 300 with 3 languages gives buttons 100 wide.
        var btn = new Button
        {
            IsVisible = true,
            Cursor = new Avalonia.Input.Cursor(Avalonia.Input.StandardCursorType.Hand),
            Name = TreeHelper.BuildElementName(Name, "langselect_btn", Culture),
            Width = Direction == "vertical" ? Width : (Width / nbLng),
            Height = Direction == "vertical" ? (Height / nbLng) : Height,
        };
        ToolTip.SetTip(btn, Txt);


        var spbtn = new StackPanel
        {
            Orientation = Orientation.Vertical,
            Width = btn.Width,
            Height = btn.Height,
            Name = TreeHelper.BuildElementName(Name, "langselect_spBtnContent", Culture),
        };

        // With text shown, the flag is capped at 64 when Height exceeds 83.2 and otherwise gets
        // 70% of Height (50 gives 35); without text it is capped at 64; an unset (NaN) or
        // non-positive result falls back to 48.
        var maxheight = (DisplayLngText ? (Height > 83.2 ? 64 : Height * 0.7) : (Height > 64 ? 64 : Height));
        if (double.IsNaN(maxheight) || maxheight <= 0) maxheight = 48;

        var img = new Image
        {
            Name = TreeHelper.BuildElementName(Name, "langselect_imgFlag", Culture),
            MaxHeight = maxheight
        };

        if (!double.IsNaN(btn.Width) && btn.Width > 0)
            img.MaxWidth = btn.Width;

        var cultureUpper = Culture.ToUpperInvariant();
        var cultureLower = Culture.ToLowerInvariant();
        Bitmap? flagBitmap = null;
        // Tries uppercase before lowercase and 48 before 32, keeping the first resource found; if
        // none loads, the image has no source.
        foreach (var flagKey in new[]
        {
            cultureUpper + "_48",
            cultureLower + "_48",
            cultureUpper + "_32",
            cultureLower + "_32"
        })
        {
            flagBitmap = ImageHelper.TryLoadFromResource("Images/flags/" + flagKey + ".png");
            if (flagBitmap != null)
                break;
        }
        img.Source = flagBitmap;
        spbtn.Children.Add(img);



        if (DisplayLngText)
        {
            // The text gets the height left after the flag plus a 5% margin: Height 50 with a 35
            // flag leaves 50 - 36.75 = 13.25, and the font is shrunk to that if it is larger.
            var btnChaine = new TextBlock()
            {
                TextAlignment = TextAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                Text = Txt.ToLower(),
                FontSize = CssFontsize,
                FontFamily = CssFontFamily,
                Foreground = CssFontColor.ToSolidColorBrush(),
                TextWrapping = TextWrapping.Wrap,
                MaxWidth = double.IsNaN(btn.Width) ? double.PositiveInfinity : btn.Width,
                MaxHeight = double.IsNaN(Height) ? double.PositiveInfinity : Math.Max(0, Height - img.MaxHeight * 1.05),
                Name = TreeHelper.BuildElementName(Name, "langselect_txtBlock", Culture),
            };

            if (btnChaine.MaxHeight > 0 && CssFontsize > btnChaine.MaxHeight)
                btnChaine.FontSize = btnChaine.MaxHeight;

            spbtn.Children.Add(btnChaine);
        }


        if (CssBackColor != null)
            btn.Background = new SolidColorBrush((Color)CssBackColor);
        else
            btn.Background = Brushes.Transparent;
        btn.BorderThickness = new Avalonia.Thickness(0);

        // The button for the current language stays fully opaque but disabled; the others are half
        // transparent. The match needs AppContextParams.Lng in uppercase.
        if (Culture.ToUpper() == AppContextParams.Lng)
            btn.IsEnabled = false;
        else
            btn.Opacity = .5;

        btn.Content = spbtn;
        btn.CommandParameter = Culture;

        btn.Classes.Add("flatBtn");

        btn.Click += BtnLng_Click;
        return Task.FromResult(btn);
    }

    protected async void BtnLng_Click(object? sender, RoutedEventArgs e)
    {
        // CommandParameter holds the culture code that GetBtnLng assigned to the button.
        var LNG = ((Button)sender!).CommandParameter!.ToString()!.ToUpper();

        foreach (var c in SpListLng.Children)
        {
            // The other buttons are hidden and the clicked one is disabled, so no second choice
            // can be made while the reload runs.
            if (c is Button b)
            {
                if (b.CommandParameter.ToString().ToUpper() != LNG)
                    b.IsVisible = false;
                else
                    b.IsEnabled = false;
            }
        }

        // Set before the window reload is awaited; with no display window, only the forced
        // language changes.
        AppContextParams.ForcedLng = LNG;
        var window = GetDisplayWindow();
        if (window != null)
            await window.ReloadScreen();
    }
    #endregion


    protected override void OnKill()
    {
        Loaded -= BelvarioLangueSelection_Loaded;

        // Uses the field rather than the property, so killing the control never creates a timer.
        if (_timerRetryLoadLNG != null)
        {
            _timerRetryLoadLNG.Tick -= RefreshContent;
            _timerRetryLoadLNG.Stop();
        }
        _timerRetryLoadLNG = null;

        if (_spListLng != null)
        {
            foreach (var child in _spListLng.Children)
            {
                if (child is Button btn)
                {
                    btn.Click -= BtnLng_Click;
                    ToolTip.SetTip(btn, null);
                    if (btn.Content is StackPanel stack)
                    {
                        foreach (var item in stack.Children)
                        {
                            // Only bitmaps that are not held by BitmapMemoryCache are handed to
                            // DisposeDeferred; cached ones are just detached from the image.
                            if (item is Image img && img.Source is Bitmap bmp)
                            {
                                img.Source = null;
                                if (!BitmapMemoryCache.IsCached(bmp)) BitmapMemoryCache.DisposeDeferred(bmp);
                            }
                        }
                    }
                }
            }
            TextLayoutReleaseHelper.ClearChildrenReleasingText(_spListLng);
        }

        // The panel is taken off the canvas before its reference is cleared.
        if (ScrollableElementCanvas.ContainsExt(SpListLng))
            ScrollableElementCanvas.Children.RemoveUIElementMB(SpListLng);

        _spListLng = null;
    }
}
