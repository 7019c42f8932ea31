/*
 * Builds an Avalonia scroll viewer whose content is a Canvas, wrapped in a Border that carries
 * position, size, shadow, background and border styling. That styling is read from two string
 * dictionaries: a CSS-like style map and an attribute map. The constructor stores both maps,
 * settles the element name and calls Initialize. Initialize creates the canvas and border, applies
 * each styling step in a fixed order and finally links border, viewer and canvas together. Font,
 * colour and alignment values are resolved lazily by properties that prefer the style map, then
 * the attribute map, then the main view's current screen, and cache the first result. The class
 * also mutes or unmutes media players on the current screen, and its Kill and Dispose path clears
 * the canvas children and detaches the viewer from its border.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Threading;
using LorsaRo.Extensions;
using LorsaRo.Models;
using SyleTia.Classes;
using SyleTia.Classes.Diagnostics;
using SyleTia.Classes.Extensions;
using SyleTia.Classes.Helper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyleTia.Controls
{
    /// <summary>
    /// Derived types fill ScrollableElementCanvas with their own content. The viewer becomes the
    /// child of ScrollableElement_MBBorder, so the border, not the viewer, receives Canvas
    /// coordinates and the shadow effect, and the border is what gets placed in a parent layout.
    /// </summary>
    public abstract class BelvarioScrollableElement : ScrollViewer, IDisposable
    {
        private string _id = string.Empty;
        /// <summary>
        /// Both maps are the caller's own dictionaries, kept by reference and only read in this
        /// class; null! marks that the constructor assigns them before use.
        /// </summary>
        private Dictionary<string, string> _scrollableElement_attributes = null!;
        private Dictionary<string, string> _scrollableElement_canvas_style = null!;
        private Canvas _scrollableElementCanvas = null!;
        private Border _scrollableElement_border = null!;

        /// <summary>
        /// Caches for the Css getters below. Null means not yet resolved, and a value given through
        /// a setter wins, because each getter only looks up sources while its field is empty.
        /// </summary>
        private double? _cssfontsize;
        private Color? _cssbackcolor;
        private Color? _cssfontcolor;
        private FontFamily? _cssfontfamily;
        private HorizontalAlignment? _cssHorizontalAlignment;
        private VerticalAlignment? _cssVerticalAlignment;

        /// <summary>
        /// Raw layout numbers read from the style map by SetElementSizeAndPosition. Left beats
        /// right and top beats bottom, so at most one of each pair is filled from the map.
        /// </summary>
        private double? _o_width;
        private double? _o_right;
        private double? _o_height;
        private double? _o_left;
        private double? _o_top;
        private double? _o_bottom;
        /// <summary>
        /// Volatile, so a Kill on one thread is seen by reads of IsKilled on another without
        /// locking.
        /// </summary>
        private volatile bool _isKilled;

        protected string Id { get => _id; set => _id = value; }
        protected Dictionary<string, string> ScrollableElement_attributes { get => _scrollableElement_attributes; set => _scrollableElement_attributes = value; }
        protected Dictionary<string, string> ScrollableElement_canvas_style { get => _scrollableElement_canvas_style; set => _scrollableElement_canvas_style = value; }
        public Canvas ScrollableElementCanvas { get => _scrollableElementCanvas; set => _scrollableElementCanvas = value; }
        /// <summary>
        /// True whenever the canvas reference is set, which is from Initialize onward; nothing in
        /// this class resets it to null.
        /// </summary>
        internal bool EstEncoreMontee => ScrollableElementCanvas != null;

        public Border ScrollableElement_MBBorder { get => _scrollableElement_border; set => _scrollableElement_border = value; }

        public double CssFontsize
        {
            get
            {
                // The style key font-size wins over the attribute textfontsize. If font-size is
                // present but fails to parse, the else-if is skipped, so textfontsize is never
                // consulted and the fallback below decides.
                if (!_cssfontsize.HasValue && WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_canvas_style, "font-size"))
                {
                    if (ScrollableElement_canvas_style["font-size"].TryStrToDouble(out double cossize))
                    {
                        _cssfontsize = cossize;
                    }

                }
                else if (!_cssfontsize.HasValue && WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "textfontsize"))
                {
                    if (ScrollableElement_attributes["textfontsize"].TryStrToDouble(out double attssize))
                    {
                        _cssfontsize = attssize;
                    }
                }
                // Like the colour and family getters, a missing main view or current screen falls
                // back, here to the element's own font size.
                if (!_cssfontsize.HasValue)
                {
                    MainView? tvb = GetDisplayWindow();
                    _cssfontsize = tvb?.BelvaLorCurrentScreen?.SVContent?.FontSize ?? FontSize;
                }
                return _cssfontsize.Value;
            }
            set => _cssfontsize = value;
        }

        /// <summary>
        /// The only Css getter with no fallback. A null result means neither map had a usable
        /// colour, and SetElementBackGround then paints the border transparent.
        /// </summary>
        public Color? CssBackColor
        {
            get
            {
                if (!_cssbackcolor.HasValue && WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_canvas_style, "background-color"))
                {
                    _cssbackcolor = ScrollableElement_canvas_style["background-color"].GetMediaColorFromString();
                }
                else if (!_cssbackcolor.HasValue && WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "backcolor"))
                {
                    _cssbackcolor = ScrollableElement_attributes["backcolor"].GetMediaColorFromString();
                }
                return _cssbackcolor;
            }
            set => _cssbackcolor = value;
        }

        public Color CssFontColor
        {
            get
            {
                if (!_cssfontcolor.HasValue && WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_canvas_style, "color"))
                {
                    _cssfontcolor = ScrollableElement_canvas_style["color"].GetMediaColorFromString();
                }
                else if (!_cssfontcolor.HasValue && WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "textfontcolor"))
                {
                    _cssfontcolor = ScrollableElement_attributes["textfontcolor"].GetMediaColorFromString();
                }
                // Without a colour in either map, the current screen's foreground is used only
                // when it is a solid colour brush; any other brush type, or a missing view, gives
                // black.
                if (!_cssfontcolor.HasValue)
                {
                    MainView? tvb = GetDisplayWindow();
                    _cssfontcolor = (tvb?.BelvaLorCurrentScreen?.SVContent?.Foreground as ISolidColorBrush)?.Color ?? Colors.Black;
                }
                return _cssfontcolor.Value;
            }
            set => _cssfontcolor = value;
        }

        public FontFamily CssFontFamily
        {
            get
            {
                // Surrounding whitespace and then double quotes are trimmed before resolving, so a
                // font name written inside double quotes resolves by its bare name, e.g. Arial.
                if (_cssfontfamily == null && WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_canvas_style, "font-family"))
                {
                    _cssfontfamily = FontFamilyResolver.Resolve(ScrollableElement_canvas_style["font-family"].Trim().Trim('"').Trim("'"));
                }
                else if (_cssfontfamily == null && WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "textfontname"))
                {
                    _cssfontfamily = FontFamilyResolver.Resolve(ScrollableElement_attributes["textfontname"].Trim().Trim('"').Trim("'"));
                }
                // Three sources are tried in turn: the maps, then the current screen's font family
                // when every link from the main view down is non-null, then
                // FontFamilyResolver.Default. The getter therefore has a value even without a main
                // view.
                if (_cssfontfamily == null)
                {
                    MainView? tvb = GetDisplayWindow();
                    if (tvb != null && tvb.BelvaLorCurrentScreen != null && tvb.BelvaLorCurrentScreen.SVContent != null && tvb.BelvaLorCurrentScreen.SVContent.FontFamily != null)
                    {
                        _cssfontfamily = tvb.BelvaLorCurrentScreen.SVContent.FontFamily;
                    }
                }
                if (_cssfontfamily == null)
                {
                    _cssfontfamily = FontFamilyResolver.Default;
                }
                return _cssfontfamily;
            }
            set => _cssfontfamily = value;
        }

        public HorizontalAlignment CssHorizontalAlignment
        {
            get
            {
                if (!_cssHorizontalAlignment.HasValue && WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_canvas_style, "text-align"))
                {
                    var alignval = ScrollableElement_canvas_style["text-align"];
                    // Trimming and lower-casing make ' Center ' match. Any other text, including
                    // left or justify, gives Left, and a missing key gives Left too.
                    alignval = alignval.Trim().ToLower();
                    if (alignval == "center")
                    {
                        _cssHorizontalAlignment = HorizontalAlignment.Center;
                    }
                    else if (alignval == "right")
                    {
                        _cssHorizontalAlignment = HorizontalAlignment.Right;
                    }
                    else
                    {
                        _cssHorizontalAlignment = HorizontalAlignment.Left;
                    }
                }
                if (!_cssHorizontalAlignment.HasValue)
                {
                    _cssHorizontalAlignment = HorizontalAlignment.Left;
                }
                return _cssHorizontalAlignment.Value;
            }
            set => _cssHorizontalAlignment = value;
        }

        public VerticalAlignment CssVerticalAlignment
        {
            get
            {
                if (!_cssVerticalAlignment.HasValue && WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_canvas_style, "vertical-align"))
                {
                    var alignval = ScrollableElement_canvas_style["vertical-align"];
                    // Only top and bottom are recognised. Any other value, such as middle, gives
                    // Center, while a missing key gives Top, so an unrecognised value and an
                    // absent one end up differently.
                    alignval = alignval.Trim().ToLower();
                    if (alignval == "top")
                    {
                        _cssVerticalAlignment = VerticalAlignment.Top;
                    }
                    else if (alignval == "bottom")
                    {
                        _cssVerticalAlignment = VerticalAlignment.Bottom;
                    }
                    else
                    {
                        _cssVerticalAlignment = VerticalAlignment.Center;
                    }
                }
                if (!_cssVerticalAlignment.HasValue)
                {
                    _cssVerticalAlignment = VerticalAlignment.Top;
                }
                return _cssVerticalAlignment.Value;
            }
            set => _cssVerticalAlignment = value;
        }

        /// <summary>
        /// Filled by SetElementSizeAndPosition. A null means the style map had no such key, or that
        /// right lost to left or bottom lost to top.
        /// </summary>
        public double? O_width { get => _o_width; set => _o_width = value; }
        public double? O_right { get => _o_right; set => _o_right = value; }
        public double? O_height { get => _o_height; set => _o_height = value; }
        public double? O_left { get => _o_left; set => _o_left = value; }
        public double? O_top { get => _o_top; set => _o_top = value; }
        public double? O_bottom { get => _o_bottom; set => _o_bottom = value; }

        /// <summary>
        /// Renvoie une référence à l'élément MainView
        /// </summary>
        /// <returns>null si impossible</returns>
        public MainView GetDisplayWindow()
        {
            // Thin wrapper over WindowHelper.GetMainView; the Css getters reach it only on their
            // fallback path.
            return WindowHelper.GetMainView();
        }

        /// <summary>
        /// Renvoie une icône pour les éléments boutons
        /// </summary>
        /// <param name="icon">nom de l'icône</param>
        /// <param name="brush">couleur de l'icône</param>
        /// <returns>icône</returns>
        public UI.FaIcon GetIconImage(string icon, IBrush brush)
        {
            // A new icon is built on each call, so nothing is shared between buttons.
            return new UI.FaIcon()
            {
                Foreground = brush,
                Value = icon,

            };
        }

        /// <summary>
        /// Collects only players that sit directly inside a Border on the current screen's main
        /// canvas. Players nested deeper, or placed without a Border, are not found.
        /// </summary>
        private List<BelvarioMediaPlayer> GetMediaPLayers(MainView mw)
        {
            List<BelvarioMediaPlayer> rt = new List<BelvarioMediaPlayer>();
            // A null view gives an empty list rather than an exception.
            if (mw == null) { return rt; }

            // Any exception during the scan, such as a missing current screen or main canvas, is
            // logged, and the players gathered so far are still returned.
            try
            {
                foreach (var item in mw.BelvaLorCurrentScreen.MainCanvas.Children)
                {
                    Border? borderitem = item as Border;
                    if (borderitem != null)
                    {
                        BelvarioMediaPlayer mediaPlayer = borderitem.Child as BelvarioMediaPlayer;
                        if (mediaPlayer != null)
                        {
                            rt.Add(mediaPlayer);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                PlayerErrorHelper.SendError("BelvarioCaller.GetMediaPLayers : ", exception);
            }
            return rt;
        }

        /// <summary>
        /// Mute les autres media player a ce moment
        /// </summary>
        public void MuteOtherMediaSound()
        {
            MainView? tvb = WindowHelper.GetMainView();
            if (tvb == null) { return; }
            // Every player found is muted; no check skips the element that makes the call.
            var mps = GetMediaPLayers(tvb);

            foreach (var item in mps)
            {
                // Errors are caught per player, so one failing player does not stop the rest from
                // being muted.
                try
                {
                    string url = item.GetBorwserURL();
                    // Players showing the bundled YouTube or Dailymotion page are muted through
                    // the embedded browser. The match is a case-insensitive substring test on the
                    // URL.
                    if (url.Contains("/resources/youtube.html", StringComparison.InvariantCultureIgnoreCase)
                        || url.Contains("/resources/dailymotion.html", StringComparison.InvariantCultureIgnoreCase))
                    {
                        item.WebBroMute();
                    }
                    else
                    {
                        var player = item.CurrentVideoPlayerOrNull;
                        // Mute goes only to a native player that exists and is not already muted,
                        // so repeated calls send no extra mute requests.
                        if (player != null && !player.IsMuted())
                        {
                            player.Mute();
                        }
                    }
                }
                catch (Exception exception)
                {
                    PlayerErrorHelper.SendError("BelvarioCaller.MuteOtherMediaSound : ", exception);
                }
            }
        }
        /// <summary>
        /// UnMute les autres media player a ce moment
        /// </summary>
        public void UnMuteOtherMediaSound()
        {
            MainView? tvb = WindowHelper.GetMainView();
            if (tvb == null) { return; }
            // Mirrors MuteOtherMediaSound with the same discovery and the same URL test; unmute
            // goes only to native players that currently report muted.
            var mps = GetMediaPLayers(tvb);

            foreach (var item in mps)
            {
                try
                {
                    string url = item.GetBorwserURL();
                    if (url.Contains("/resources/youtube.html", StringComparison.InvariantCultureIgnoreCase)
                        || url.Contains("/resources/dailymotion.html", StringComparison.InvariantCultureIgnoreCase))
                    {
                        item.WebBroUnMute();
                    }
                    else
                    {
                        var player = item.CurrentVideoPlayerOrNull;
                        if (player != null && player.IsMuted())
                        {
                            player.Unmute();
                        }
                    }
                }
                catch (Exception exception)
                {
                    PlayerErrorHelper.SendError("BelvarioCaller.UnMuteOtherMediaSound : ", exception);
                }
            }
        }

        public BelvarioScrollableElement(Dictionary<string, string> canvas_style, Dictionary<string, string> attributes, string id)
        {
            // attributes must not be null, since ContainsKey is called on it straight away.
            ScrollableElement_attributes = attributes;
            ScrollableElement_canvas_style = canvas_style;

            bool idexists = this.ScrollableElement_attributes.ContainsKey("id");
            if (!idexists )
            {
                //not valid
                if (!string.IsNullOrWhiteSpace(id) && short.TryParse(id.Substring(0, 1), out _))
                {
                    id = id.AsWPFName();
                }
            }
            // An id attribute always wins over the id argument. The Name set here is replaced by
            // Initialize, which prefixes it with the name attribute.
            this.Name = this.Id = idexists ? ScrollableElement_attributes["id"].AsWPFName() : id!;

            LiveInstanceProbe.Track(this);
            // Initialize is virtual and runs from this base constructor. An override therefore
            // executes before the body of the derived constructor and cannot rely on state that
            // body sets.
            this.Initialize();
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only the disposing path does work. The finalizer's call with false does nothing in
            // this class, so managed objects are left alone in that case.
            if (disposing)
            {
                // Kill comes first, so the flag is set and OnKill has run before the children are
                // cleared.
                Kill();
                if (ScrollableElementCanvas != null)
                {
                    TextLayoutReleaseHelper.ClearChildrenReleasingText(ScrollableElementCanvas);
                }
                if (ScrollableElement_MBBorder != null)
                {
                    // Detaching the viewer from its border means the border no longer holds this
                    // element once it is dropped.
                    ScrollableElement_MBBorder.Child = null;
                }
            }
        }

        ~BelvarioScrollableElement()
        {
            Dispose(false);
        }
        /// <summary>
        /// Maps the signs of the shadow offsets to one of eight fixed directions rather than an
        /// exact angle; vertical is the y offset and horizontal the x offset. Offsets x 2, y 3 give
        /// base 270, then 315 because x is positive. x -2, y -3 give 90, then 135. x 0, y -5 stay
        /// at 90, and both zero give 0.
        /// </summary>
        private double CalculateDifferenceBetweenAnglesForShadow(double vertical, double horizontal)
        {
            if (vertical == 0 && horizontal == 0)
                return 0;

            // Angle de référence selon la position verticale
            double baseAngle;
            if (vertical < 0) baseAngle = 90;       // Vue en bas, valeurs négatives (angle descendant)
            else baseAngle = 270;                   // Vue en haut (angle montant)

            // Ajustement selon la position horizontale
            if (horizontal > 0 && baseAngle == 90) baseAngle = 45;       // Diagonale bas-droite avec valeurs négatives
            else if (horizontal > 0 && baseAngle == 270) baseAngle = 315; // Diagonale haut-droite
            else if (horizontal < 0 && baseAngle == 270) baseAngle = 225; // Diagonale haut-gauche
            else if (horizontal < 0 && baseAngle == 90) baseAngle = 135;  // Diagonale bas-gauche avec valeurs négatives

            return baseAngle;
        }

        /// <summary>
        /// Needs the canvas and border to exist, so it can only run after Initialize creates them.
        /// It copies width, height and position from the style map into the O_ values and applies
        /// them.
        /// </summary>
        private void SetElementSizeAndPosition()
        {
            double widthcoeff = AppContextParams.WidthCoeff;
            double heightcoeff = AppContextParams.HeightCoeff;

            // Both coefficients are forced to 1.0, so every style number is used unscaled: a width
            // of 300 gives 300.
            widthcoeff = heightcoeff = 1.0D;

            if (WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_canvas_style, "width"))
            {
                this.O_width = ScrollableElement_canvas_style["width"].StrToDouble();
            }

            if (WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_canvas_style, "height"))
            {
                this.O_height = ScrollableElement_canvas_style["height"].StrToDouble();
            }

            if (WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_canvas_style, "left"))
            {
                this.O_left = ScrollableElement_canvas_style["left"].StrToDouble();
            }
            else if (WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_canvas_style, "right"))
            {
                this.O_right = ScrollableElement_canvas_style["right"].StrToDouble();
            }
            if (WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_canvas_style, "top"))
            {
                this.O_top = ScrollableElement_canvas_style["top"].StrToDouble();
            }
            else if (WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_canvas_style, "bottom"))
            {
                this.O_bottom = ScrollableElement_canvas_style["bottom"].StrToDouble();
            }

            if (this.O_width.HasValue)
            {
                // Width goes to both the viewer and its inner canvas, so they share one size.
                this.Width = this.ScrollableElementCanvas.Width = (this.O_width.Value * widthcoeff);
            }

            if (this.O_height.HasValue)
            {
                // A negative height is only logged; the viewer and canvas keep their default
                // height.
                if (this.O_height.Value < 0)
                {
                    PlayerErrorHelper.WriteLogDebug("BelvarioCaller on a pas passer la bonne hauteur du grid elle est negative depuis le caller ");
                }
                else
                {
                    this.Height = this.ScrollableElementCanvas.Height = (this.O_height.Value * heightcoeff);
                }
            }

            if (O_left.HasValue)
            {
                var left = O_left.Value * widthcoeff;
                // Position is set as Canvas attached properties on the border, because the border
                // is the piece placed in a parent canvas. Right is used only when left is absent,
                // and bottom only when top is absent.
                this.ScrollableElement_MBBorder.SetValue(Canvas.LeftProperty, left);
            }
            else if (O_right.HasValue)
            {
                var right = O_right.Value * widthcoeff;
                this.ScrollableElement_MBBorder.SetValue(Canvas.RightProperty, right);
            }

            if (O_top.HasValue)
            {
                var top = O_top.Value * heightcoeff;
                this.ScrollableElement_MBBorder.SetValue(Canvas.TopProperty, top);
            }
            else if (O_bottom.HasValue)
            {
                var bottom = O_bottom.Value * heightcoeff;
                this.ScrollableElement_MBBorder.SetValue(Canvas.BottomProperty, bottom);
            }

        }

        /// <summary>
        /// Parses box-shadow into a DropShadowDirectionEffect handed back through effect, so
        /// SetElementBackGround can later apply opacity to the same object. The effect reaches the
        /// border only when the value has four or more tokens and at least one nonzero number.
        /// </summary>
        private void SetElementBoxShadow(ref DropShadowDirectionEffect? effect)
        {
            if (WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_canvas_style, "box-shadow"))
            {
                try
                {
                    var boxshadowvalues = ScrollableElement_canvas_style["box-shadow"];
                    effect = new DropShadowDirectionEffect();

                    // Only tokens ending in "px" are counted as lengths. All four values stay 0
                    // unless at least three such tokens exist, e.g. "2px 3px 4px 1px #000" gives
                    // offsets 2 and 3, blur 4 and depth 1; without a fourth the depth stays 0.
                    string[] tabval = boxshadowvalues.Split(" ", StringSplitOptions.RemoveEmptyEntries);
                    List<string> tabpx = new List<string>();

                    foreach (string item in tabval)
                    {
                        if (item.EndsWith("px", StringComparison.InvariantCultureIgnoreCase))
                        {
                            tabpx.Add(item);
                        }
                    }
                    string[] tbpx = tabpx.ToArray();
                    double offsetx = 0;
                    double offsety = 0;
                    double blurradius = 0;
                    double shadowdepht = 0;
                    if (tbpx.Count() > 2)
                    {
                        offsetx = tbpx[0].StrToDouble();
                        offsety = tbpx[1].StrToDouble();
                        blurradius = tbpx[2].StrToDouble();
                        if (tbpx.Count() > 3)
                            shadowdepht = tbpx[3].StrToDouble();
                    }
                    // Strips the parsed numbers, re-formatted with px, from the original text, and
                    // treats what is left as the colour. For '2px 3px 4px #000' the remainder is
                    // '#000'.
                    string remains = boxshadowvalues
                        .Replace(offsetx.ToString() + "px", string.Empty)
                        .Replace(offsety.ToString() + "px", string.Empty)
                        .Replace(blurradius.ToString() + "px", string.Empty)
                        .Replace(shadowdepht.ToString() + "px", string.Empty);
                    if (!string.IsNullOrWhiteSpace(remains))
                    {
                        try
                        {
                            // A colour that fails to parse is logged, the effect keeps its default
                            // colour, and the shadow setup continues.
                            Color shadowDipColor = remains.Trim().GetAsDColor().ToMediaColor();
                            effect.Color = shadowDipColor;
                        }
                        catch (Exception ex)
                        {
                            PlayerErrorHelper.SendError("Error box-shadow getcolor " + ex.Message, ex);
                        }
                    }

                    // This counts all tokens, not only px tokens. With four or more tokens and
                    // fewer than three px values, every number is 0 and the effect is dropped.
                    if (tabval.Length >= 4)
                    {
                        if (offsetx == 0.0D && offsety == 0.0D && blurradius == 0.0D && shadowdepht == 0.0D)
                        {
                            effect = null;
                        }
                        else
                        {
                            effect.BlurRadius = blurradius;
                            effect.ShadowDepth = shadowdepht;
                            var angleradians = Math.Atan2(offsety, offsetx);
                            double angledegrees = angleradians * (180.0 / Math.PI);

                            // Direction comes from the sign-based mapping, so offsets 2px 3px give
                            // 315 whatever their exact ratio.
                            var direction = CalculateDifferenceBetweenAnglesForShadow(offsety, offsetx);
                            effect.Direction = direction;
                            // Only this branch attaches the effect. With fewer than four tokens
                            // the effect is built and returned through ref but never set on the
                            // border.
                            ScrollableElement_MBBorder.Effect = effect;
                        }
                    }
                }
                catch (Exception ex)
                {
                    PlayerErrorHelper.SendError("Error occured BelvarioScrollableElement Initialize box-shadow " + ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Must run after SetElementBoxShadow, because it applies opacity to the effect that step
        /// produced.
        /// </summary>
        private void SetElementBackGround(ref DropShadowDirectionEffect? effect)
        {
            if (CssBackColor.HasValue)
            {
                Color backgroundcolor = CssBackColor.Value;
                this.ScrollableElement_MBBorder.Background = new SolidColorBrush(backgroundcolor);
            }
            else
            {
                this.ScrollableElement_MBBorder.Background = Brushes.Transparent;
            }

            if (WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_canvas_style, "opacity"))
            {
                var op = ScrollableElement_canvas_style["opacity"].StrToDouble();
                // Values of 100 or above are ignored. Smaller values go unchanged to both the
                // border and the shadow, so 0.5 gives half opacity to each.
                if (op < 100)
                {
                    this.ScrollableElement_MBBorder.Opacity = op;
                    if (effect != null)
                    {
                        effect.Opacity = op;
                    }
                }
            }
        }

        private void SetElementBorders()
        {
            if (WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_canvas_style, "border-width"))
            {
                // The width is truncated to a whole number, so 2.7 becomes 2. A positive width
                // also sets an equal negative margin on every side: 3 gives thickness 3 and margin
                // -3.
                var bw = (int)ScrollableElement_canvas_style["border-width"].StrToDouble();
                this.ScrollableElement_MBBorder.BorderThickness = new Avalonia.Thickness(bw);
                if (bw > 0)
                {
                    this.ScrollableElement_MBBorder.Margin = new Avalonia.Thickness(bw * -1);
                }
            }

            if (WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_canvas_style, "border-color"))
            {
                this.ScrollableElement_MBBorder.BorderBrush = new SolidColorBrush(ScrollableElement_canvas_style["border-color"].GetMediaColorFromString());
            }
            if (WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_canvas_style, "border-radius"))
            {
                try
                {
                    var borderradius = ScrollableElement_canvas_style["border-radius"];
                    // One value sets every corner. Two values alternate, so '4 8' gives top-left
                    // 4, top-right 8, bottom-right 4, bottom-left 8. Three values reuse the second
                    // for bottom-left. Four or more use the first four in top-left, top-right,
                    // bottom-right, bottom-left order.
                    string[] brp = borderradius.Split(" ", StringSplitOptions.RemoveEmptyEntries);

                    if (brp.Length != 0)
                    {
                        if (brp.Length == 1)
                        {
                            this.ScrollableElement_MBBorder.CornerRadius = new CornerRadius(brp[0].StrToDouble());
                        }
                        else if (brp.Length == 2)
                        {
                            var topleft = brp[0].StrToDouble();
                            var topright = brp[1].StrToDouble();
                            this.ScrollableElement_MBBorder.CornerRadius = new CornerRadius(topleft, topright, topleft, topright);
                        }
                        else if (brp.Length == 3)
                        {
                            var topleft = brp[0].StrToDouble();
                            var topright = brp[1].StrToDouble();
                            var bottomright = brp[2].StrToDouble();
                            this.ScrollableElement_MBBorder.CornerRadius = new CornerRadius(topleft, topright, bottomright, topright);
                        }
                        else if (brp.Length > 3)
                        {
                            var topleft = brp[0].StrToDouble();
                            var topright = brp[1].StrToDouble();
                            var bottomright = brp[2].StrToDouble();
                            var bottomleft = brp[3].StrToDouble();
                            this.ScrollableElement_MBBorder.CornerRadius = new CornerRadius(topleft, topright, bottomright, bottomleft);
                        }
                    }
                }
                catch (Exception ex)
                {
                    PlayerErrorHelper.SendError("Error occured BelvarioScrollableElement Initialize border-radius " + ex.Message, ex);
                }
            }
        }


        /// <summary>
        /// Builds the tree in a set order. It creates the canvas and border, names them and
        /// disables the scrollbars, then applies z-index, size and position, shadow, background,
        /// borders and text properties. Only after that does it link the canvas as Content and this
        /// viewer as the border's Child.
        /// </summary>
        protected virtual void Initialize()
        {
            ScrollableElementCanvas = new Canvas();

            ScrollableElement_MBBorder = new Border();

            var attname = ScrollableElement_attributes.ContainsKey("name") ? ScrollableElement_attributes["name"] : "Element";
            // Replaces the Name set in the constructor with the name attribute (default 'Element')
            // plus Id, or plus a fresh Guid when Id is empty: name 'Label' and Id 'title' give
            // 'Label_title'.
            Name = attname + "_" + (string.IsNullOrEmpty(Id) ? $"Unamed_{Guid.NewGuid()}" : Id);
            ScrollableElement_MBBorder.Name = TreeHelper.BuildElementName(Name, "ScrollableElementBorder_");
            DropShadowDirectionEffect? effect = null;

            ScrollableElementCanvas.Name = TreeHelper.BuildElementName(Name, "ScrollableEllementCanvas");

            // With both scrollbars disabled, the viewer does not scroll its canvas unless a
            // derived type changes this.
            this.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;

            this.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;

            // A value that is not a whole number, e.g. "auto", leaves the default z-index.
            if (WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_canvas_style, "z-index")
                && int.TryParse(ScrollableElement_canvas_style["z-index"], out int zIndex))
            {
                ScrollableElement_MBBorder.ZIndex = zIndex;
            }

            this.SetElementSizeAndPosition();

            this.SetElementBoxShadow(ref effect);

            this.SetElementBackGround(ref effect);

            this.SetElementBorders();

            // Reading these properties triggers their lazy lookup, so the cached values are fixed
            // at this point unless a setter changes them later.
            this.Foreground = new SolidColorBrush(CssFontColor);

            this.FontSize = CssFontsize;

            this.FontFamily = CssFontFamily;

            this.ScrollableElementCanvas.HorizontalAlignment = CssHorizontalAlignment;

            this.ScrollableElementCanvas.VerticalAlignment = CssVerticalAlignment;

            this.Content = ScrollableElementCanvas;

            // Done last, after all styling, so the border becomes the outer element that carries
            // this viewer.
            this.ScrollableElement_MBBorder.Child = this;
        }

        protected bool IsKilled => _isKilled;

        /// <summary>
        /// Sets the flag before calling OnKill, so an override already sees IsKilled as true;
        /// nothing here stops Kill from running more than once.
        /// </summary>
        public void Kill()
        {
            _isKilled = true;
            OnKill();
        }

        /// <summary>
        /// Hook for derived types to stop their own work; empty in this class.
        /// </summary>
        protected virtual void OnKill()
        {
        }

        public void UnregisterChildren()
        {
            MainView? mw = GetDisplayWindow();
            // Clears the canvas children only when a main view is available; otherwise the
            // children stay in place.
            if (ScrollableElementCanvas != null && mw != null)
            {
                TextLayoutReleaseHelper.ClearChildrenReleasingText(ScrollableElementCanvas);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Keys coming from an embedded WebView2 never reach the base ScrollViewer. Left and
            // Right are also marked handled, while other keys simply return unhandled.
            if (e.Source is Classes.Platform.Web.WebView2Adapter)
            {
                if (e.Key == Key.Left || e.Key == Key.Right)
                {
                    e.Handled = true;
                }
                return;
            }
            base.OnKeyDown(e);
        }

    }
}
