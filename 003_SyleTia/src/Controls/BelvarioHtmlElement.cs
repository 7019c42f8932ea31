/*
 * Shows HTML text inside the element's scrollable canvas through one lazily created, read-only
 * rich text box, and turns left clicks into screen changes for items that carry attributes. The
 * constructor sends the first HTML through UpdateContent, which clears the canvas, adds the text
 * box and passes the text to SetContent. SetContent writes the HTML only when it differs from what
 * is shown. When an effect duration is given and the window is past its first load, it also starts
 * an opacity fade that runs with the element's CacheMode lifted. OnKill detaches the click handler
 * and drops the attributes and the text box.
 */
#region

using System;
using System.Collections.Generic;
using System.Diagnostics;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Threading;
using Avalonia.Styling;
using Avalonia.Animation.Easings;
using LorsaRo.Extensions;
using SyleTia.Classes.Extensions;
using SyleTia.Classes.Helper;
using SyleTia.Classes.Diagnostics;
using SyleTia.Controls.UI;
using TreeHelper = SyleTia.Classes.Helper.TreeHelper;
using UIExtension = SyleTia.Classes.Extensions.UIExtension;

#endregion

namespace SyleTia.Controls;

/// <summary>
///     Class displaying Html content on screen through a HtmlRichTextBox.
/// </summary>
public class BelvarioHtmlElement : BelvarioScrollableElement, IDisposable
{
    #region Properties

    private Dictionary<string, string> _itemattr;
    public Dictionary<string, string> ItemAttributes
    { //will be initialized in derived class, but could be set dynamically with the menu
        get => _itemattr;
        set => _itemattr = value;
    }
    private bool _UseSingleTape;

    public bool UseSingleTape
    { // in menu entries set to true, on movieContentDisplayer false
        get => _UseSingleTape;
        set => _UseSingleTape = value;
    }

    private HtmlRichTextBox _ctrl_rtb;

    /// <summary>
    /// Builds the text box on first read and then reuses it, so repeated UpdateContent calls re-add
    /// the same instance. Once OnKill sets it to null, the next read builds a fresh one. An unset
    /// canvas height (NaN) gives an unlimited MaxHeight.
    /// </summary>
    private HtmlRichTextBox Ctrl_rtb
    {
        get
        {
            if (_ctrl_rtb == null)
            {
                // A style that already holds vertical-align keeps its value. The default is
                // written before the box stores the same dictionary in its Tag.
                if (ScrollableElement_canvas_style != null &&
                    !ScrollableElement_canvas_style.ContainsKey("vertical-align"))
                    ScrollableElement_canvas_style["vertical-align"] =
                        "middle";

                _ctrl_rtb = new HtmlRichTextBox
                {
                    IsReadOnly = true,
                    BorderThickness = new Thickness(0.0),
                    Focusable = false,
                    Name = TreeHelper.BuildElementName(Name, "_BelvarioHtmlElement_ctrl_rtb"),
                    IsVisible = true,
                    Width = ScrollableElementCanvas.Width,
                    MaxHeight =
                        double.IsNaN(ScrollableElementCanvas.Height)
                            ? double.PositiveInfinity
                            : ScrollableElementCanvas.Height,
                    Background = Brushes.Transparent,
                    BorderBrush = Brushes.Transparent,
                    FontSize = CssFontsize,
                    Foreground = CssFontColor.ToSolidColorBrush(),

                    FontFamily = CssFontFamily,
                    VerticalAlignment = VerticalAlignment.Center,

                    Tag = ScrollableElement_canvas_style, 
                    
                    Html = string.Empty
                };
            }
            return _ctrl_rtb;
        }
        set => _ctrl_rtb = value;
    }
    #endregion

    public BelvarioHtmlElement(Dictionary<string, string> canvas_style, Dictionary<string, string> attributes, string id,
        string html = "N/A", string name = "") : base(canvas_style, attributes, id)
    {
        // Runs before ItemAttributes is set, and does nothing if the base class left
        // ScrollableElementCanvas null.
        UpdateContent(html); //Necessaire pour voir qqchose
        ItemAttributes =
            attributes; //used for cursor display of item, and to recover data-akNav on pressed( +mousedown only case ), but can be dynamic

        // If the attributes or their conversion are null, the element keeps its default cursor and
        // background and never reacts to clicks.
        if (ItemAttributes != null && ItemAttributes.ConvertToArrDictionnaryEntry() != null)
        {
            var akNavData = ItemAttributes.ConvertToArrDictionnaryEntry();
            // Fewer than three entries leaves single-tap off. Case and surrounding spaces are
            // ignored, so " st " also counts.
            UseSingleTape = akNavData.Length > 2 &&
                            akNavData[2].Trim().ToUpper().Equals("ST"); // "'action_url';max_tapes;ST;...('', UniqueId,  'ST')
            Cursor = new Cursor(StandardCursorType.None);
            // A transparent background, rather than none, lets the whole area receive pointer
            // presses.
            Background = Brushes.Transparent; // For click area.
            PointerPressed += BelvarioHtmlElement_PointerPressed;
        }
    }

    private async void BelvarioHtmlElement_PointerPressed(object sender, PointerPressedEventArgs e)
    {
        if (!e.GetCurrentPoint(this).Properties.IsLeftButtonPressed)
            return;

        // && binds tighter than ||. A single-tap item reacts to the first click, and any other
        // item reacts only to the second click of a double click. A ClickCount of 3 triggers
        // neither.
        if (UseSingleTape && e.ClickCount == 1 || !UseSingleTape && e.ClickCount == 2)
        {
            // Handled is set before the await, so it still takes effect while the event is being
            // routed.
            e.Handled = true;
            await WindowHelper.ChangeScreenOnDemand(ItemAttributes);
        }
    }

    protected override void Initialize()
    {
        base.Initialize();
    }

    protected override void OnKill()
    {
        PointerPressed -= BelvarioHtmlElement_PointerPressed;
        ItemAttributes = null;
        Ctrl_rtb = null;
    }

    #region Private methods

    private void SetContent(string htmlcontent, int effectduration)
    {
        // Without a display window the HTML is not applied, even though UpdateContent has already
        // put the box on the canvas.
        var w = GetDisplayWindow();
        if (w == null)
            return;
        try
        {
            htmlcontent = htmlcontent.TrimEnd("<br>").TrimEnd("<br />").ReplaceNewLine("<br />");

            // The comparison uses the adjusted text, so setting the same HTML again skips both the
            // re-render and the fade.
            if (Ctrl_rtb.Html != htmlcontent)
            {
                Ctrl_rtb.FontSize = CssFontsize;

                var buildSw = Stopwatch.StartNew();
                Ctrl_rtb.Html = htmlcontent;
                buildSw.Stop();
                UiDiag.Log($"[BUILD-PROF.IN] BelvarioHtmlElement Html-setter ms={buildSw.ElapsedMilliseconds} (len={htmlcontent?.Length ?? 0})");
                // The duration is in seconds, so a value of 2 fades the text box from opacity 0 to
                // 1 over two seconds. A duration of zero or less shows the text at once.
                if (!w.IsFirstLoad && effectduration > 0)
                {
                    var myAnimation = new Animation
                    {
                        Duration = TimeSpan.FromSeconds(effectduration),
                        Children =
                        {
                            new KeyFrame
                            {
                              
                                Setters = {new Setter(OpacityProperty, 0.0)},
                                Cue = new Cue(0.0)
                            },
                            new KeyFrame
                            {
                                Cue = new Cue(1.0),                                
                                Setters = {new Setter(OpacityProperty, 1.0)}
                            }
                        }
                    };
                    // The call is not awaited, so SetContent returns while the fade runs. Errors
                    // from the animation are caught inside that method, not by the catch below.
                    RunFadeWithCacheSuspended(myAnimation);
                }
            }
        }
        catch (Exception e)
        {
            PlayerErrorHelper.SendError("BelvarioHtmlElement.updatesize CATCHED", e);
        }
    }

    /// <summary>
    ///     Runs the opacity fade on the rich text box while this element's CacheMode is
    ///     suspended. CacheMode is restored regardless of outcome.
    /// </summary>
    private async void RunFadeWithCacheSuspended(Animation animation)
    {
        var savedCache = CacheMode;
        try
        {
            // CacheMode is lifted only when one was set, so an element without caching is left
            // untouched.
            if (savedCache != null)
                CacheMode = null;
            await animation.RunAsync(Ctrl_rtb);
        }
        catch (Exception e)
        {
            PlayerErrorHelper.SendError("BelvarioHtmlElement.RunFadeWithCacheSuspended CATCHED", e);
        }
        finally
        {
            // The saved value is put back only if CacheMode is still null, so a CacheMode assigned
            // elsewhere during the fade is not overwritten.
            if (savedCache != null && CacheMode == null)
                CacheMode = savedCache;
        }
    }

    #endregion

    public void UpdateContent(string htmlcontent, int effectduration = 0)
    {
        if (ScrollableElementCanvas == null)
            return;

        ScrollableElementCanvas.ClearChildrenReleasingText();

        var buildSw = Stopwatch.StartNew();
        // The getter creates the box on the first call, so this timing covers creation as well as
        // attaching it to the canvas.
        ScrollableElementCanvas.Children.Add(Ctrl_rtb);
        buildSw.Stop();
        UiDiag.Log($"[BUILD-PROF.IN] BelvarioHtmlElement Ctrl_rtb-create+add ms={buildSw.ElapsedMilliseconds}");

        SetContent(htmlcontent, effectduration);
    }
}
