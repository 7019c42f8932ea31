/*
 * Shows the current time inside a scrollable element, either as text refreshed every 500 ms or as
 * a drawn analog dial. The time always comes from Displaydt, which converts the machine time into
 * the clock's zone and adds a server offset that Initialize measures once in the background.
 * Nothing is built until the Loaded event. After that, the analog dial's face is created once and
 * only the hands move, driven by a DispatcherTimer, by a shared render-frame loop, or by
 * compositor animations that spin the hands on their own. OnKill releases the brushes, child
 * controls, timers and subscriptions together, and static counters throttle the logging of failed
 * server synchronisations across every instance.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Shapes;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Rendering.Composition;
using Avalonia.Rendering.Composition.Animations;
using Avalonia.Threading;
using LorsaRo.Extensions;
using SyleTia.Classes;
using SyleTia.Classes.DownloadManagement;
using SyleTia.Classes.Extensions;
using SyleTia.Classes.Helper;
using SyleTia.Classes.Behavior;
using SyleTia.Controls.UI;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Threading.Tasks;

namespace SyleTia.Controls
{
    /// <summary>
    /// Each option is read from the attribute dictionary held by the base class, and unparsable
    /// values fall back to defaults. Digital or analog mode is chosen once, in OnLoaded, so
    /// changing "isanalog" after load has no effect until the element is rebuilt.
    /// </summary>
    public class BelvarioClock : BelvarioScrollableElement, IDisposable
    {
        /// <summary>
        /// Written by the Bcalendar getter on every read, so it holds whatever the attributes
        /// resolved to most recently.
        /// </summary>
        public string _bcalendar = string.Empty;
        /// <summary>
        /// Written by the Clocktimezone getter on every read, either from the attribute or from the
        /// application's time-zone setting.
        /// </summary>
        public string _clocktimezone = string.Empty;
        /// <summary>
        /// Lazily built brush caches, filled on first use by the Get*Brush helpers and set back to
        /// null in OnKill so the next build picks up fresh attribute values.
        /// </summary>
        private IBrush _colorClockBrush;
        private IBrush _backClockColorBrush;
        private IBrush _handBrush;
        private IBrush _shineBrush;
        private IBrush _secondHandBrush;
        /// <summary>
        /// A .NET date/time format string produced by BuildFormat. ShowSeconds and ShowDateWindow
        /// test this string, so it must be set before the analog dial is first drawn.
        /// </summary>
        private string _format = string.Empty;
        /// <summary>
        /// Drives the digital text, or the analog dial when neither smooth mode is used. In
        /// composition mode it exists only when a date window has to be refreshed.
        /// </summary>
        private DispatcherTimer _timer_Clock;
        private AutoAdjustFontSizeTextBlock _tb_clock;
        private Viewbox _viewboxtb;

        /// <summary>
        /// The offset in seconds between server UTC and machine UTC, added to every displayed time.
        /// It stays 0 until the asynchronous check in Initialize completes, and also when that
        /// check fails.
        /// </summary>
        private double _seconds_to_add;
        /// <summary>
        /// Counts digital ticks only so that the first three, and then every 60th, can be traced
        /// without filling the log.
        /// </summary>
        private int _tickCount;

        // ---------- Analogique ----------
        private Canvas _analogCanvas;
        /// <summary>
        /// False until BuildStaticElements has run for the current analog canvas. StartAnalogClock
        /// and OnKill reset it to force a rebuild.
        /// </summary>
        private bool _staticInitialized;
        private Line _handHour;
        private Line _handMinute;
        private Line _handSecond;
        private Ellipse _secondDisc;
        private Rectangle _dateRect;
        private TextBlock _dateTb;
        /// <summary>
        /// The day number last written into the date window. -1 means none has been written yet, so
        /// the next update always writes text.
        /// </summary>
        private int _lastDay = -1;

        // ---------- Mode smooth via l'API de composition ----------
        private bool _useCompositionClock;
        /// <summary>
        /// Set once the hands' rotation animations are running, or once acquisition has given up.
        /// Later calls to SetupCompositionHandsOnce then only refresh the static geometry and the
        /// date.
        /// </summary>
        private bool _compClockStarted;
        private DispatcherTimer _compHandTimer; // sonde jusqu'à la première mise en page des aiguilles
        /// <summary>
        /// Number of 100 ms probe ticks used so far. OnCompHandAcquireTick stops after 30, about
        /// three seconds.
        /// </summary>
        private int _compHandTries;
        /// <summary>
        /// Clock center in analog-canvas coordinates, saved so the retry timer can start the
        /// rotations without recomputing the layout.
        /// </summary>
        private Point _compClockCenter;
        /// <summary>
        /// Visuals whose RotationAngle animations are running. They are kept so
        /// StopCompositionHands can stop exactly those animations.
        /// </summary>
        private CompositionVisual _compHourVisual;
        private CompositionVisual _compMinuteVisual;
        private CompositionVisual _compSecondVisual;

        // ---------- Mode smooth : abonnement au moteur de rendu commun ----------
        private IDisposable _frameSub;
        /// <summary>
        /// Milliseconds of frame time gathered since the last smooth redraw. OnSmoothFrame redraws
        /// only once this reaches 30.
        /// </summary>
        private double _smoothAccumMs;
        /// <summary>
        /// True while OnAttachedForSmooth is subscribed to AttachedToVisualTree. It prevents a
        /// second subscription and tells OnKill to unsubscribe.
        /// </summary>
        private bool _attachHookPending;

        /// <summary>
        /// Static, so every clock instance shares one failure count and one last-log time. Both are
        /// guarded by _syncLogLock, because the server check resumes off the UI thread after
        /// ConfigureAwait(false).
        /// </summary>
        private static int _syncFailCount;
        private static DateTime _syncLastLogUtc;

        /// <summary>
        /// The base constructor receives the style, the attributes and the id. No visuals are
        /// created here; that happens through Initialize and then OnLoaded.
        /// </summary>
        public BelvarioClock(Dictionary<string, string> canvas_style, Dictionary<string, string> attributes, string id)
            : base(canvas_style, attributes, id)
        {
        }

        public bool IsAnalog
        {
            get
            {
                // A missing or non-boolean "isanalog" value (for example "yes") gives false, so
                // the digital clock is the default.
                if (ScrollableElement_attributes.ContainsKey("isanalog") && bool.TryParse(ScrollableElement_attributes["isanalog"], out bool v))
                    return v;
                return false;
            }
        }

        public string AnalogStyle
        {
            get
            {
                // Lower-cased so that the style comparisons elsewhere ("rolex", "railway",
                // "minimal", "applewatch") are case-insensitive. Any other value falls into the
                // default branches of those switches.
                if (ScrollableElement_attributes.ContainsKey("analogstyle"))
                    return ScrollableElement_attributes["analogstyle"].ToLower();
                return "rolex";
            }
        }

        /// <summary>Rotation fluide des aiguilles. true par défaut.</summary>
        public bool SmoothMovement
        {
            // An unparsable "smoothmovement" value is treated like a missing one and yields true.
            get
            {
                if (ScrollableElement_attributes.ContainsKey("smoothmovement") && bool.TryParse(ScrollableElement_attributes["smoothmovement"], out bool v))
                    return v;
                return true;
            }
        }

        public bool ShineEffect
        {
            get
            {
                if (ScrollableElement_attributes.ContainsKey("shineeffect") && bool.TryParse(ScrollableElement_attributes["shineeffect"], out bool v))
                    return v;
                return true;
            }
        }

        public IBrush ColorClock
        {
            get
            {
                // Precedence: the explicit "colorclock" attribute, then the element's font color
                // when the canvas background is not Brushes.Transparent, and white otherwise.
                if (WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "colorclock"))
                    return new SolidColorBrush(ScrollableElement_attributes["colorclock"].GetMediaColorFromString());
                if (ScrollableElementCanvas.Background != Brushes.Transparent)
                    return CssFontColor.ToSolidColorBrush();
                return Brushes.White;
            }
        }

        public IBrush BackClockColor
        {
            get
            {
                if (WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_attributes, "backclockcolor"))
                    return new SolidColorBrush(ScrollableElement_attributes["backclockcolor"].GetMediaColorFromString());
                return Brushes.Transparent;
            }
        }

        /// <summary>
        /// Only a lower-case ":ss" enables the seconds hand. BuildFormat appends exactly that text
        /// when the calendar string requests seconds.
        /// </summary>
        private bool ShowSeconds => Format.Contains(":ss");
        /// <summary>
        /// Any 'd' or 'D' in the format enables the date window. A format built from a long date
        /// pattern with day placeholders turns it on, while "HH:mm" alone does not.
        /// </summary>
        private bool ShowDateWindow => Format.IndexOf("d", StringComparison.OrdinalIgnoreCase) >= 0;

        // ---------- Pinceaux réutilisables ----------
        private IBrush GetColorClockBrush() => _colorClockBrush ?? (_colorClockBrush = ColorClock);
        private IBrush GetBackClockColorBrush() => _backClockColorBrush ?? (_backClockColorBrush = BackClockColor);
        /// <summary>
        /// The hour and minute hands share the dial color brush, including its cached instance.
        /// </summary>
        private IBrush GetHandBrush() => _handBrush ?? (_handBrush = GetColorClockBrush());

        private IBrush GetShineBrush()
        {
            if (_shineBrush != null)
                return _shineBrush;

            // A diagonal gradient from partly opaque white at the top-left to fully transparent at
            // the bottom-right, laid over the dial by DrawShine.
            _shineBrush = new LinearGradientBrush
            {
                StartPoint = new RelativePoint(0.0, 0.0, RelativeUnit.Relative),
                EndPoint = new RelativePoint(1.0, 1.0, RelativeUnit.Relative),
                GradientStops = new GradientStops
                {
                    new GradientStop(Color.FromArgb(0x5A, 0xFF, 0xFF, 0xFF), 0.0),
                    new GradientStop(Color.FromArgb(0x00, 0xFF, 0xFF, 0xFF), 1.0),
                }
            };
            return _shineBrush;
        }

        /// <summary>
        /// Couleur de la seconde : attribut « secondcolor » s'il est fourni, sinon la
        /// couleur complémentaire (rotation de teinte de 180°) de la couleur de police,
        /// avec une luminance bornée entre 0.45 et 0.70.
        /// </summary>
        private IBrush GetSecondHandBrush()
        {
            // The result is cached, so the hue is computed once per build. OnKill clears it so a
            // new color can take effect.
            if (_secondHandBrush != null)
                return _secondHandBrush;

            if (ScrollableElement_attributes.TryGetValue("secondcolor", out string sc) && !string.IsNullOrEmpty(sc))
            {
                _secondHandBrush = new SolidColorBrush(sc.GetMediaColorFromString());
                return _secondHandBrush;
            }

            try
            {
                // Any exception in this block, including one from reading CssFontColor, falls back
                // to the dial color.
                Color c = CssFontColor;
                // Worked example: pure red (255,0,0) gives h=0, s=1, l=0.5. The hue becomes 180, l
                // stays 0.5, and HslToColor returns cyan (0,255,255).
                RgbToHsl(c.R, c.G, c.B, out double h, out double s, out double l);
                h = (h + 180.0) % 360.0;
                // Gray (128,128,128) has s=0, so the complement would still be gray. Forcing s to
                // 0.75 with h=180 produces a visible cyan-like accent instead.
                if (s < 0.25) s = 0.75;           // noir/blanc/gris → un vrai accent coloré
                // The clamp keeps the color from being too dark or too pale. Black (l=0) is lifted
                // to l=0.45, and white (l=1) is lowered to 0.70.
                l = Math.Clamp(l, 0.45, 0.70);
                _secondHandBrush = new SolidColorBrush(HslToColor(h, s, l, c.A));
            }
            catch
            {
                _secondHandBrush = GetColorClockBrush();
            }
            return _secondHandBrush;
        }

        /// <summary>RGB → HSL ; h en degrés [0 .. 360[, s et l dans [0 .. 1].</summary>
        private static void RgbToHsl(byte r, byte g, byte b, out double h, out double s, out double l)
        {
            // Standard RGB-to-HSL conversion on channels scaled to 0..1. Lightness is the midpoint
            // of the largest and smallest channel.
            double rf = r / 255.0, gf = g / 255.0, bf = b / 255.0;
            double max = Math.Max(rf, Math.Max(gf, bf));
            double min = Math.Min(rf, Math.Min(gf, bf));
            l = (max + min) / 2.0;

            // Equal channels mean an achromatic gray. Hue and saturation are set to 0, and the
            // early return avoids dividing by d = 0.
            if (max == min)
            {
                h = s = 0.0;
                return;
            }

            double d = max - min;
            // Saturation formula switches at l = 0.5. For example (200,100,100): max≈0.784,
            // min≈0.392, l≈0.588 > 0.5, so s = 0.392/(2-1.176) ≈ 0.476.
            s = l > 0.5 ? d / (2.0 - max - min) : d / (max + min);

            // The hue sector depends on which channel is the maximum. Adding 6 when green is below
            // blue keeps the red-sector hue positive, so h stays in 0..360 after the ×60.
            if (max == rf) h = (gf - bf) / d + (gf < bf ? 6 : 0);
            else if (max == gf) h = (bf - rf) / d + 2;
            else h = (rf - gf) / d + 4;
            h *= 60.0;
        }

        /// <summary>HSL → Color ; h en degrés, alpha conservé.</summary>
        private static Color HslToColor(double h, double s, double l, byte a)
        {
            // Chroma c, the intermediate component x and the offset m follow the standard
            // HSL-to-RGB formulas. With h=180, s=1, l=0.5 they give c=1, x=1, m=0.
            double c = (1.0 - Math.Abs(2.0 * l - 1.0)) * s;
            double x = c * (1.0 - Math.Abs((h / 60.0) % 2.0 - 1.0));
            double m = l - c / 2.0;

            double r1, g1, b1;
            // Each 60° sector picks which channel gets c, which gets x and which gets 0. For h=180
            // the fourth branch sets g=x and b=c, giving cyan.
            if (h < 60) { r1 = c; g1 = x; b1 = 0; }
            else if (h < 120) { r1 = x; g1 = c; b1 = 0; }
            else if (h < 180) { r1 = 0; g1 = c; b1 = x; }
            else if (h < 240) { r1 = 0; g1 = x; b1 = c; }
            else if (h < 300) { r1 = x; g1 = 0; b1 = c; }
            else { r1 = c; g1 = 0; b1 = x; }

            // m is added back and the result is scaled to 0..255 with rounding. Alpha is passed
            // through unchanged from the source color.
            return Color.FromArgb(a,
                (byte)Math.Round((r1 + m) * 255.0),
                (byte)Math.Round((g1 + m) * 255.0),
                (byte)Math.Round((b1 + m) * 255.0));
        }

        /// <summary>
        /// L'heure dans le fuseau de l'horloge, corrigée de l'écart avec le serveur.
        /// </summary>
        private DateTime Displaydt()
        {
            // Converts from the application's machine time zone to Clocktimezone and then adds the
            // server offset. For example, a machine at 10:00:00 with a +3.5 s offset and the same
            // zone shows 10:00:03.5.
            DateTime now = DateTime.Now;
            DateTime converted;
            try
            {
                converted = LorveRia.Controller.TimeZoneController.ConvertDt(
                    now,
                    LorveRia.Controller.TimeZoneController.DefaultMachineAppTimeZone,
                    Clocktimezone);
                converted = converted.AddSeconds(Seconds_to_add);
            }
            catch // fuseau invalide : l'heure locale
            {
                // On a conversion failure the raw machine time is shown and the server offset is
                // not applied.
                converted = now;
            }
            return converted;
        }

        public DispatcherTimer Timer_Clock
        {
            get { return _timer_Clock; }
            set { _timer_Clock = value; }
        }

        /// <summary>
        /// Reading this property creates the text block on first use. Timer_Tick checks the
        /// _tb_clock field instead, so a tick cannot trigger creation.
        /// </summary>
        public AutoAdjustFontSizeTextBlock Tb_clock
        {
            get
            {
                if (_tb_clock == null)
                    DefineTBClock();
                return _tb_clock;
            }
            set { _tb_clock = value; }
        }

        /// <summary>
        /// Librairies Viewbox & TextBlock de l'Horloge
        /// </summary>
        public Viewbox Viewboxtb
        {
            get
            {
                // On first access the canvas is emptied, with its text layouts released, before
                // the Viewbox is created. Its size matches the canvas, and DownOnly with Fill lets
                // it shrink long text to fit but never enlarge it.
                if (_viewboxtb == null)
                {
                    TextLayoutReleaseHelper.ClearChildrenReleasingText(ScrollableElementCanvas);
                    _viewboxtb = new Viewbox
                    {
                        StretchDirection = StretchDirection.DownOnly,
                        Stretch = Stretch.Fill,
                        Name = TreeHelper.BuildElementName(Name, "_viewboxtb"),
                        Width = ScrollableElementCanvas.Width,
                        Height = ScrollableElementCanvas.Height,
                        VerticalAlignment = CssVerticalAlignment,
                        Child = Tb_clock
                    };
                }
                return _viewboxtb;
            }
            set { _viewboxtb = value; }
        }

        /// <summary>
        /// The default "hh:mm" makes BuildFormat produce a 24-hour "HH:mm" without seconds or date.
        /// </summary>
        public string Bcalendar
        {
            get
            {
                string DateTimeFormatDefault = "hh:mm";

                // An empty "bcalendar" attribute counts as missing. Every read resolves the value
                // again and stores it in _bcalendar.
                if (ScrollableElement_attributes.ContainsKey("bcalendar") && !string.IsNullOrEmpty(ScrollableElement_attributes["bcalendar"]))
                    return _bcalendar = ScrollableElement_attributes["bcalendar"];
                else
                    _bcalendar = DateTimeFormatDefault;

                return _bcalendar;
            }
            set { _bcalendar = value; }
        }

        public string Clocktimezone
        {
            get
            {
                // Falls back to the application-wide time zone from SettingsHelper when the
                // attribute is absent or empty. Displaydt calls this getter on every tick.
                if (ScrollableElement_attributes.ContainsKey("clocktimezone") && !string.IsNullOrEmpty(ScrollableElement_attributes["clocktimezone"]))
                    return _clocktimezone = ScrollableElement_attributes["clocktimezone"];
                else
                    _clocktimezone = SettingsHelper.AppSettings.TimeZone;

                return _clocktimezone;
            }
        }

        public double Seconds_to_add
        {
            get { return _seconds_to_add; }
            set { _seconds_to_add = value; }
        }

        public string Format
        {
            get { return _format; }
            set { _format = value; }
        }

        /// <summary>
        /// Translates the calendar keywords into a format string. Example: "Date hh:mm:ss" with a
        /// long date pattern "dddd d MMMM yyyy" becomes "dddd d MMMM" after removing "yyyy", then
        /// "dddd d MMMM HH:mm", then "dddd d MMMM HH:mm:ss".
        /// </summary>
        private string BuildFormat(string bcal)
        {
            string dateFormat = string.Empty;
            // "Date" and "hh:mm" are matched case-insensitively, but ":ss" must be lower case. The
            // year placeholder and trailing commas are stripped from the culture's long date
            // pattern.
            if (bcal.IndexOf("Date", StringComparison.InvariantCultureIgnoreCase) > -1)
                dateFormat = AppContextParams.Ci.DateTimeFormat.LongDatePattern
                             .Replace("yyyy", string.Empty).Trim().Trim(',').Trim();
            // The hour part is always emitted as 24-hour "HH:mm", whatever case the keyword used.
            // It is separated by a space only when a date part precedes it.
            if (bcal.IndexOf("hh:mm", StringComparison.InvariantCultureIgnoreCase) > -1)
                dateFormat += string.IsNullOrWhiteSpace(dateFormat) ? "HH:mm" : " HH:mm";
            if (bcal.IndexOf(":ss") > -1)
                dateFormat += ":ss";

            // One pass of replacing double spaces with single ones. It mainly tidies the gap left
            // where "yyyy" was removed in the middle of a pattern.
            if (dateFormat.Contains("  "))
                dateFormat = dateFormat.Replace("  ", " ");

            return dateFormat.Trim();
        }

        /// <summary>
        /// Format must be set before Loaded fires, because the start methods and
        /// ShowSeconds/ShowDateWindow read it. The server offset is awaited afterwards, so the
        /// clock may first run for a while with offset 0.
        /// </summary>
        protected override async void Initialize()
        {
            base.Initialize();
            Format = BuildFormat(Bcalendar);
            // The handler unsubscribes itself on the first call, so the clock is started only once
            // even if the element is loaded again. The server offset awaited next is added to any
            // value already in Seconds_to_add.
            Loaded += OnLoaded;

            // Synchronisation horaire avec le serveur central.
            Seconds_to_add += await Check_Server_delay();
        }

        private void OnLoaded(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            LorveRia.Controller.TracerLog.WriteLogInfo($"[CLOCK] OnLoaded event fired, IsAnalog={IsAnalog} UIThread={Dispatcher.UIThread.CheckAccess()}");
            Loaded -= OnLoaded;
            // A clock killed before its first load builds no visuals and starts no timers.
            if (IsKilled)
                return;

            if (IsAnalog)
                StartAnalogClock();
            else
                StartDigitalClock();
        }

        // ============================================================
        // HORLOGE NUMÉRIQUE
        // ============================================================

        private void StartDigitalClock()
        {
            LorveRia.Controller.TracerLog.WriteLogInfo($"[CLOCK] StartDigitalClock >>> UIThread={Dispatcher.UIThread.CheckAccess()} _tb_clock null={_tb_clock == null} ScrollableElementCanvas null={ScrollableElementCanvas == null}");
            try
            {
                // Ticking every 500 ms means a change of second shows up at most about half a
                // second late.
                Timer_Clock = new DispatcherTimer(DispatcherPriority.Normal)
                {
                    Interval = TimeSpan.FromMilliseconds(500),
                };
                Timer_Clock.Tick += Timer_Tick;

                // Reading Viewboxtb empties the canvas and builds the Viewbox and its text block,
                // so it must happen before the Viewbox is added to the canvas.
                Viewbox libTbClock = Viewboxtb;
                LorveRia.Controller.TracerLog.WriteLogInfo($"[CLOCK] StartDigitalClock Viewboxtb obtained, null={libTbClock == null} Parent null={libTbClock?.Parent == null}");
                ScrollableElementCanvas.Children.Add(libTbClock);
                LorveRia.Controller.TracerLog.WriteLogInfo($"[CLOCK] StartDigitalClock Viewboxtb added to canvas, Children.Count={ScrollableElementCanvas.Children.Count}");
                // The timer is started in a posted callback, after the current dispatcher work
                // finishes. The null check skips the start if OnKill cleared Timer_Clock in
                // between.
                Dispatcher.UIThread.Post(() =>
                {
                    if (Timer_Clock == null) return;
                    Timer_Clock.Start();
                    LorveRia.Controller.TracerLog.WriteLogInfo($"[CLOCK] StartDigitalClock (deferred) timer started, IsEnabled={Timer_Clock.IsEnabled}");
                });
                LorveRia.Controller.TracerLog.WriteLogInfo("[CLOCK] StartDigitalClock <<< (timer Start deferred via Post)");
            }
            catch (Exception ex)
            {
                LorveRia.Controller.TracerLog.WriteLogInfo("[CLOCK] StartDigitalClock THREW: " + ex.GetType().Name + " " + ex.Message);
            }
        }

        /// <summary>
        /// Formats Displaydt with the application culture and assigns the text only when it
        /// differs. At 500 ms ticks with an "HH:mm" format, the text therefore changes about once a
        /// minute.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            try
            {
                _tickCount++;
                // Logs ticks 1 to 3, then every 60th tick, which is about every 30 seconds at the
                // 500 ms interval.
                bool logIt = _tickCount <= 3 || (_tickCount % 60) == 0;
                if (logIt)
                    LorveRia.Controller.TracerLog.WriteLogInfo($"[CLOCK] Timer_Tick #{_tickCount} _tb_clock null={_tb_clock == null} Format='{Format}'");
                // Nothing happens until the text block exists. It is created by the
                // Viewboxtb/Tb_clock getters, not by this handler.
                if (_tb_clock == null)
                    return;
                string dt = Displaydt().ToString(Format, AppContextParams.Ci).Capitalize();
                if (logIt)
                    LorveRia.Controller.TracerLog.WriteLogInfo($"[CLOCK] Timer_Tick #{_tickCount} dt='{dt}' Tb_clock.Text='{Tb_clock.Text}'");
                // An empty format, an unchanged string or a cleared canvas leaves the text
                // untouched. This avoids re-layout of the auto-sizing text block on every tick.
                if (!string.IsNullOrEmpty(Format) &&
                    Tb_clock.Text != dt &&
                    ScrollableElementCanvas != null)
                {
                    Tb_clock.Text = dt;
                    if (logIt)
                        LorveRia.Controller.TracerLog.WriteLogInfo($"[CLOCK] Timer_Tick #{_tickCount} Tb_clock.Text updated to '{Tb_clock.Text}'");
                }
            }
            catch (Exception ex)
            {
                LorveRia.Controller.TracerLog.WriteLogInfo("[CLOCK] Timer_Tick THREW: " + ex.GetType().Name + " " + ex.Message);
            }
        }

        /// <summary>
        /// Builds the digital text block from the element's CSS-like style. "text-align" sets the
        /// text alignment inside the block: "right", "left" or "justify", with center for anything
        /// else or when absent.
        /// </summary>
        protected void DefineTBClock()
        {
            TextAlignment horizontalAlignment = TextAlignment.Center;
            if (WPFStaticTools.DicEntryExistsAndNotEmpty(ScrollableElement_canvas_style, "text-align"))
            {
                switch (ScrollableElement_canvas_style["text-align"].Trim().ToLower())
                {
                    case "right": horizontalAlignment = TextAlignment.Right; break;
                    case "left": horizontalAlignment = TextAlignment.Left; break;
                    case "justify": horizontalAlignment = TextAlignment.Justify; break;
                    default: horizontalAlignment = TextAlignment.Center; break;
                }
            }

            // OptimizeFontSize is false, so the block keeps the configured CSS font size.
            // Shrinking to fit is left to the surrounding DownOnly Viewbox.
            _tb_clock = new AutoAdjustFontSizeTextBlock
            {
                TextWrapping = TextWrapping.Wrap,
                TextTrimming = TextTrimming.None,
                Name = TreeHelper.BuildElementName(Name, "_tbclock"),
                FontSize = CssFontsize,
                FontFamily = CssFontFamily ?? FontFamilyResolver.Default,
                Foreground = CssFontColor.ToSolidColorBrush(),
                VerticalAlignment = CssVerticalAlignment,
                HorizontalAlignment = CssHorizontalAlignment,
                TextAlignment = horizontalAlignment,
                OptimizeFontSize = false
            };

            // The tooltip shows the time-zone identifier the clock is converting to.
            ToolTip.SetTip(_tb_clock, Clocktimezone);
        }

        // ============================================================
        // HORLOGE ANALOGIQUE
        // ============================================================

        private Canvas _staticDrawTarget;

        /// <summary>Cible de dessin des éléments statiques : la couche en cache si elle
        /// existe, sinon le canvas analogique.</summary>
        private Canvas StaticTarget => _staticDrawTarget ?? _analogCanvas;

        /// <summary>
        /// A cached bitmap of the face cannot be combined with composition-driven hands, so
        /// composition mode always draws the face as live shapes. Otherwise the RetainedCachePolicy
        /// decides from the RetainedWidgetCache setting.
        /// </summary>
        private bool ShouldUseRetainedFace()
        {
            if (_useCompositionClock)
                return false;
            return SyleTia.Classes.Helper.RetainedCachePolicy.Resolve(
                SyleTia.Classes.Helper.SettingsHelper.AppSettings?.RetainedWidgetCache);
        }

        private void StartAnalogClock()
        {
            // Replaces the element's content with a single transparent analog canvas of the same
            // size. All dial parts and hands are added to this canvas or to cache layers inside
            // it.
            TextLayoutReleaseHelper.ClearChildrenReleasingText(ScrollableElementCanvas);
            _analogCanvas = new Canvas
            {
                Width = ScrollableElementCanvas.Width,
                Height = ScrollableElementCanvas.Height,
                Background = Brushes.Transparent,
            };
            ScrollableElementCanvas.Children.Add(_analogCanvas);

            // Resets every reference to the previous dial, so that the next DrawAnalogClock
            // rebuilds the face and creates new hands instead of moving stale ones.
            _staticInitialized = false;
            _handHour = _handMinute = null;
            _handSecond = null;
            _secondDisc = null;
            _dateRect = null;
            _dateTb = null;
            _lastDay = -1;

            // Three drive modes. Composition rotation needs SmoothMovement plus the
            // ScrollerCompositionOffset setting "On". SmoothMovement alone redraws from the
            // render-frame loop. Otherwise a 500 ms timer redraws.
            _useCompositionClock = SmoothMovement &&
                string.Equals(SettingsHelper.AppSettings?.ScrollerCompositionOffset, "On", StringComparison.OrdinalIgnoreCase);
            if (_useCompositionClock)
            {
                _compClockStarted = false; // les aiguilles seront mesurées au premier rendu
                // In composition mode the hands turn by themselves, so a timer is needed only to
                // keep the date window's day number current.
                if (ShowDateWindow)
                {
                    Timer_Clock = new DispatcherTimer(DispatcherPriority.Normal)
                    {
                        Interval = TimeSpan.FromMilliseconds(500),
                    };
                    Timer_Clock.Tick += AnalogTimer_Tick;
                    Timer_Clock.Start();
                }
            }
            else if (SmoothMovement)
            {
                // If the render-frame loop cannot be found yet, usually because the control is not
                // attached, the subscription is retried once from AttachedToVisualTree.
                _smoothAccumMs = 0;
                if (!TrySubscribeSmooth() && !_attachHookPending)
                {
                    _attachHookPending = true;
                    AttachedToVisualTree += OnAttachedForSmooth;
                }
            }
            else
            {
                // Without smooth movement, a redraw every 500 ms moves the seconds hand in visible
                // steps.
                Timer_Clock = new DispatcherTimer(DispatcherPriority.Normal)
                {
                    Interval = TimeSpan.FromMilliseconds(500),
                };
                Timer_Clock.Tick += AnalogTimer_Tick;
                Timer_Clock.Start();
            }

            // First draw. It builds the static face if the size is known and either places the
            // hands or starts their compositor rotations.
            DrawAnalogClock();
        }

        // ---------- Abonnement au moteur de rendu ----------

        private bool TrySubscribeSmooth()
        {
            // Idempotent. An existing subscription counts as success, and a missing
            // RenderFrameLoop returns false so the caller can wait for attachment.
            if (_frameSub != null) return true;
            RenderFrameLoop root = RenderFrameLoop.For(this);
            if (root == null) return false;
            _frameSub = root.Subscribe(OnSmoothFrame);
            return true;
        }

        /// <summary>
        /// Throttles per-frame callbacks to about 33 redraws per second. At 60 Hz (16.7 ms frames)
        /// the total first reaches 30 ms on every second frame, then resets to 0.
        /// </summary>
        private void OnSmoothFrame(TimeSpan delta)
        {
            if (_analogCanvas == null) return;
            _smoothAccumMs += delta.TotalMilliseconds;
            if (_smoothAccumMs < 30.0) return;
            _smoothAccumMs = 0;
            DrawAnalogClock();
        }

        /// <summary>
        /// Runs once: it unhooks itself and clears the pending flag before subscribing. A
        /// subscription that fails here is not retried.
        /// </summary>
        private void OnAttachedForSmooth(object sender, VisualTreeAttachmentEventArgs e)
        {
            AttachedToVisualTree -= OnAttachedForSmooth;
            _attachHookPending = false;
            TrySubscribeSmooth();
        }

        /// <summary>
        /// Shared by the plain analog timer and the date-only timer used in composition mode.
        /// </summary>
        private void AnalogTimer_Tick(object sender, EventArgs e)
        {
            DrawAnalogClock();
        }

        /// <summary>
        /// Uses the laid-out bounds, falling back to the declared Width/Height before layout. It
        /// skips drawing when either dimension is below 10 pixels.
        /// </summary>
        private void DrawAnalogClock()
        {
            if (_analogCanvas == null)
                return;

            double w = _analogCanvas.Bounds.Width;
            double h = _analogCanvas.Bounds.Height;
            if (w < 10)
                w = _analogCanvas.Width;
            if (h < 10)
                h = _analogCanvas.Height;
            if (w < 10 || h < 10)
                return;

            // The dial radius is 45% of the smaller side, centered in the canvas. For example, a
            // 200×300 canvas gives r = 90 and center (100,150).
            double r = Math.Min(w, h) * 0.45;
            Point c = new Point(w / 2.0, h / 2.0);

            // The face is built on the first draw with a usable size and kept afterwards. Later
            // size changes do not rebuild it until StartAnalogClock or OnKill resets the flag.
            if (!_staticInitialized)
            {
                BuildStaticElements(c, r);
                _staticInitialized = true;
            }

            UpdateHands(c, r, Displaydt());
        }

        // ---------- Construction statique : cadran + repères + fenêtre de date ----------

        private void BuildStaticElements(Point c, double r)
        {
            // Clears everything on the analog canvas, including hands, and starts with no cache
            // layer. StaticTarget then points at the analog canvas unless a retained face layer is
            // created below.
            TextLayoutReleaseHelper.ClearChildrenReleasingText(_analogCanvas);
            _staticDrawTarget = null;
            if (ShouldUseRetainedFace())
            {
                // Cache resolution is the width coefficient times the window's render scaling,
                // clamped to 0.25..2.0. For example, 1.5 × 2.0 = 3.0 is cut to 2.0.
                double renderScaling = TopLevel.GetTopLevel(this)?.RenderScaling ?? 1.0;
                double widthCoeff = AppContextParams.WidthCoeff > 0 ? AppContextParams.WidthCoeff : 1.0;
                double scale = Math.Clamp(widthCoeff * renderScaling, 0.25, 2.0);
                Canvas faceLayer = new Canvas
                {
                    Width = _analogCanvas.Width,
                    Height = _analogCanvas.Height,
                    IsHitTestVisible = false,
                    UseLayoutRounding = false,
                    CacheMode = new BitmapCache { RenderAtScale = scale }
                };
                // The face layer is added before the hands, so it sits beneath them. The bezel,
                // markers and date window drawn next go into it through StaticTarget.
                _analogCanvas.Children.Add(faceLayer);
                _staticDrawTarget = faceLayer;
                SyleTia.Classes.Helper.PlayerErrorHelper.WriteLogInfo(
                    $"[AN-R1] cadran retenu : 2 couches BitmapCache (style={AnalogStyle}, renderAtScale={scale:F2})");
            }

            DrawBezel(c, r);
            DrawMarkers(c, r);

            // Fenêtre de date (si le format d'horloge contient « d »).
            if (ShowDateWindow)
            {
                // The date window is 0.35r wide and 0.30r high, centered 0.45r to the right of the
                // dial center, on the 3 o'clock side.
                double winW = r * 0.35, winH = r * 0.30;
                Point win = new Point(c.X + r * 0.45, c.Y);
                IBrush fontBrush = CssFontColor.ToSolidColorBrush();
                // The day digits use the font color only when it is readable on the window's white
                // fill. Otherwise they fall back to black.
                IBrush inkBrush = LorveRia.Controller.ColorController
                    .IsInkReadableOn(CssFontColor.R, CssFontColor.G, CssFontColor.B, Colors.White.R, Colors.White.G, Colors.White.B)
                        ? fontBrush
                        : Brushes.Black;
                Rectangle rect = new Rectangle
                {
                    Width = winW,
                    Height = winH,
                    Fill = Brushes.White,
                    Stroke = fontBrush,
                    StrokeThickness = 2,
                    RadiusX = 4,
                    RadiusY = 4
                };
                _dateRect = rect;
                Canvas.SetLeft(_dateRect, win.X - winW / 2.0);
                Canvas.SetTop(_dateRect, win.Y - winH / 2.0);
                StaticTarget.Children.Add(_dateRect);

                TextBlock tb = new TextBlock
                {
                    Foreground = inkBrush,
                    FontWeight = FontWeight.Bold,
                    FontSize = winH * 0.75,
                    Width = winW,
                    Height = winH,
                    TextAlignment = TextAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center,
                };
                _dateTb = tb;
                Canvas.SetLeft(_dateTb, win.X - winW / 2.0);
                Canvas.SetTop(_dateTb, win.Y - winH / 2.0);
                StaticTarget.Children.Add(_dateTb);
                // Forces the next UpdateHands, or the composition setup, to write the day number
                // into the new text block.
                _lastDay = -1;
            }

            // Hand thicknesses in pixels per style. "applewatch" and unknown styles use the
            // default triple (7, 5, 2).
            var widths = AnalogStyle switch
            {
                "railway" => (hour: 10.0, minute: 7.0, second: 2.5),
                "rolex" => (hour: 6.0, minute: 4.0, second: 1.5),
                "minimal" => (hour: 5.0, minute: 3.0, second: 1.5),
                _ => (hour: 7.0, minute: 5.0, second: 2.0),
            };
            double hourW = widths.hour, minW = widths.minute, secW = widths.second;
            bool railwayStyle = AnalogStyle == "railway";
            // Hands go directly on the analog canvas, never into a cache layer, because their
            // geometry or rotation changes continuously.
            _handHour = CreateHandLine(hourW, GetHandBrush());
            _handMinute = CreateHandLine(minW, GetHandBrush());
            _analogCanvas.Children.Add(_handHour);
            _analogCanvas.Children.Add(_handMinute);
            // The seconds hand, and the railway disc attached to it, exist only when the format
            // shows seconds. UpdateHands and the composition code check _handSecond for null.
            if (ShowSeconds)
            {
                _handSecond = CreateHandLine(secW, GetSecondHandBrush());
                _analogCanvas.Children.Add(_handSecond);
                if (railwayStyle)
                {
                    // The railway disc has radius 0.085r. UpdateHands centers it 0.6r along the
                    // seconds hand.
                    double dr = r * 0.085;
                    _secondDisc = new Ellipse
                    {
                        Width = dr * 2,
                        Height = dr * 2,
                        Fill = GetSecondHandBrush()
                    };
                    _analogCanvas.Children.Add(_secondDisc);
                }
            }

            // Seconde couche en cache, au-dessus des aiguilles : reflet et point central.
            if (_staticDrawTarget != null)
            {
                // The second cache layer reuses the face layer's RenderAtScale, which is read back
                // through the cast while _staticDrawTarget still points at the face layer.
                Canvas overlayLayer = new Canvas
                {
                    Width = _analogCanvas.Width,
                    Height = _analogCanvas.Height,
                    IsHitTestVisible = false,
                    UseLayoutRounding = false,
                    CacheMode = new BitmapCache
                    {
                        RenderAtScale = ((BitmapCache)_staticDrawTarget.CacheMode).RenderAtScale
                    }
                };
                _analogCanvas.Children.Add(overlayLayer);
                // Redirects StaticTarget so the shine and center dot are drawn above the hands.
                _staticDrawTarget = overlayLayer;
            }

            if (ShineEffect)
                DrawShine(c, r);
            DrawCenterDot(c, r);
            // Restores StaticTarget to the analog canvas. Without a cache layer, the shine and
            // center dot were added after the hands and already sit on top of them.
            _staticDrawTarget = null;
        }

        private static Line CreateHandLine(double thickness, IBrush col)
        {
            return new Line
            {
                Stroke = col,
                StrokeThickness = thickness,
                StrokeLineCap = PenLineCap.Round,
            };
        }

        // ---------- Mise à jour des aiguilles (angle courant, sans animation) ----------

        private void UpdateHands(Point c, double r, DateTime t)
        {
            // In composition mode the hands keep a fixed 12 o'clock geometry and the compositor
            // rotates them. Setting angles here would add to that rotation.
            if (_useCompositionClock)
            {
                SetupCompositionHandsOnce(c, r, t);
                return;
            }
            // Hand lengths are 0.50r for the hour hand, a style-dependent length for the minute
            // hand, and 0.85r for the seconds hand. The seconds hand also gets a tail of 20% of
            // its length behind the center.
            SetHandGeometry(_handHour, c, r * 0.50, HourAngle(t));
            SetHandGeometry(_handMinute, c, MinuteHandLen(r), MinuteAngle(t));
            if (_handSecond != null)
            {
                double angSec = SecondAngle(t);
                SetHandGeometry(_handSecond, c, r * 0.85, angSec, 0.2);
                if (_secondDisc != null)
                {
                    // Example: at 15 s the angle is 90°, so rad = 0, and with r = 90 the disc
                    // center sits 54 px right of the dial center. Its top-left corner is offset by
                    // the disc radius of 7.65 px.
                    double rad = (angSec - 90) * Math.PI / 180.0;
                    double dr = r * 0.085;
                    double discCenter = r * 0.6;
                    Canvas.SetLeft(_secondDisc, c.X + Math.Cos(rad) * discCenter - dr);
                    Canvas.SetTop(_secondDisc, c.Y + Math.Sin(rad) * discCenter - dr);
                }
            }
            if (_dateTb != null)
            {
                int day = t.Day;
                // The text is rewritten only when the day number changes, not on every frame or
                // tick.
                if (day != _lastDay)
                {
                    _dateTb.Text = day.ToString();
                    _lastDay = day;
                }
            }
        }

        /// <summary>
        /// Angles are clockwise from 12 o'clock. Subtracting 90° converts them to screen angles,
        /// where y grows downward, so 0° gives the unit vector (0,-1) pointing up.
        /// </summary>
        private static void SetHandGeometry(Line hand, Point c, double len, double angleDeg, double tailFraction = 0.0)
        {
            double rad = (angleDeg - 90) * Math.PI / 180.0;
            double ux = Math.Cos(rad), uy = Math.Sin(rad);
            // The start point is moved behind the center by len × tailFraction. With len = 76.5
            // and fraction 0.2, the tail is 15.3 px long. A fraction of 0 starts the line exactly
            // at the center.
            hand.StartPoint = new Point(c.X - ux * (len * tailFraction), c.Y - uy * (len * tailFraction));
            hand.EndPoint = new Point(c.X + ux * len, c.Y + uy * len);
        }

        /// <summary>
        /// Railway minute hands reach 0.85r and rolex 0.80r. Minimal, applewatch and unknown styles
        /// use 0.75r.
        /// </summary>
        private double MinuteHandLen(double r) => AnalogStyle switch
        {
            "railway" => r * 0.85,
            "rolex" => r * 0.80,
            _ => r * 0.75,
        };

        /// <summary>
        /// Place les aiguilles à 12 h puis lance, une seule fois, leur rotation par le
        /// moteur de composition. Tant que les aiguilles ne sont pas mesurées, une sonde
        /// de 100 ms retente.
        /// </summary>
        private void SetupCompositionHandsOnce(Point c, double r, DateTime t)
        {
            // Every call resets the static geometry to 12 o'clock, the angle the rotations are
            // measured from.
            SetHandGeometry(_handHour, c, r * 0.50, 0.0);
            SetHandGeometry(_handMinute, c, MinuteHandLen(r), 0.0);
            if (_handSecond != null)
                SetHandGeometry(_handSecond, c, r * 0.85, 0.0, 0.2);
            // The railway disc is positioned rather than rotated, so it cannot follow a
            // compositor-rotated hand and is hidden in this mode.
            if (_secondDisc != null)
                _secondDisc.IsVisible = false;
            if (_dateTb != null)
            {
                _dateTb.Text = t.Day.ToString();
                _lastDay = t.Day;
            }
            // After the first success or the last failed probe, later calls only refresh the
            // geometry and the date.
            if (_compClockStarted)
            {
                return;
            }
            _compClockCenter = c;
            // Starting may fail because the hands have no composition visual or no measured bounds
            // yet. In that case a single 100 ms probe timer is created; the null check prevents
            // stacking several probes.
            if (TryStartHandRotations())
            {
                _compClockStarted = true;
                return;
            }
            if (_compHandTimer == null)
            {
                _compHandTries = 0;
                _compHandTimer = new DispatcherTimer(DispatcherPriority.Normal)
                {
                    Interval = TimeSpan.FromMilliseconds(100),
                };
                _compHandTimer.Tick += OnCompHandAcquireTick;
                _compHandTimer.Start();
            }
        }

        private void OnCompHandAcquireTick(object sender, EventArgs e)
        {
            // Stops probing on success or after the 30th failed try. In both cases the clock is
            // marked as started so the probe is never recreated; after a timeout the hands stay at
            // 12 o'clock.
            if (TryStartHandRotations() || ++_compHandTries >= 30)
            {
                StopCompHandTimer();
                _compClockStarted = true;
            }
        }

        /// <summary>
        /// Stopping, unhooking and nulling the timer lets SetupCompositionHandsOnce create a fresh
        /// probe later if _compClockStarted is reset.
        /// </summary>
        private void StopCompHandTimer()
        {
            if (_compHandTimer != null)
            {
                _compHandTimer.Stop();
                _compHandTimer.Tick -= OnCompHandAcquireTick;
                _compHandTimer = null;
            }
        }

        /// <summary>Lance les rotations pilotées par le compositeur
        /// si les aiguilles sont mesurées — sinon `false` pour réessai.</summary>
        private bool TryStartHandRotations()
        {
            // Requires both main hands and a visual for every existing hand, including the seconds
            // hand when seconds are shown. Otherwise it reports false so the caller retries.
            if (_handHour == null || _handMinute == null)
                return false;
            CompositionVisual hv = ElementComposition.GetElementVisual(_handHour);
            CompositionVisual mv = ElementComposition.GetElementVisual(_handMinute);
            CompositionVisual sv = _handSecond != null ? ElementComposition.GetElementVisual(_handSecond) : null;
            if (hv == null || mv == null || (_handSecond != null && sv == null))
                return false;
            // Une aiguille encore invisible aurait une Bounds de taille 0 : on attend une mise en page réelle.
            if (_handHour.Bounds.Width <= 0 || _handMinute.Bounds.Width <= 0)
                return false;

            // Each hand starts from its current angle, so the dial is correct the moment the
            // animation begins. For example, 3:30:00 gives an hour angle of (3 + 0.5) × 30 = 105°.
            DateTime dt = Displaydt();
            // One full turn per period: 43200 s (12 h) for the hour hand, 3600 s for the minute
            // hand and 60 s for the seconds hand.
            StartHandRotation(hv, _handHour, _compClockCenter, HourAngle(dt), 43200); // 12 h
            StartHandRotation(mv, _handMinute, _compClockCenter, MinuteAngle(dt), 3600); // 1 h
            if (sv != null)
                StartHandRotation(sv, _handSecond, _compClockCenter, SecondAngle(dt), 60);

            _compHourVisual = hv;
            _compMinuteVisual = mv;
            _compSecondVisual = sv;
            LorveRia.Controller.TracerLog.WriteLogInfo("[CLOCK] aiguilles en rotation de COMPOSITION (render-thread, sans pompe)");
            return true;
        }

        /// <summary>
        /// The hand's visual rotates around its own CenterPoint. Subtracting the bounds origin
        /// converts the clock center from analog-canvas coordinates into the hand's local
        /// coordinates.
        /// </summary>
        private static void StartHandRotation(CompositionVisual visual, Line hand, Point center,
            double currentAngleDeg, double periodSec)
        {
            Rect bounds = hand.Bounds;
            visual.CenterPoint = new Vector3D(center.X - bounds.X, center.Y - bounds.Y, 0);

            // RotationAngle is in radians, so the current angle in degrees is converted. Because
            // the hand geometry points to 12 o'clock, that angle directly sets the displayed time.
            double a0 = currentAngleDeg * Math.PI / 180.0;
            Avalonia.Animation.Easings.LinearEasing linear = new Avalonia.Animation.Easings.LinearEasing();
            ScalarKeyFrameAnimation anim = visual.Compositor.CreateScalarKeyFrameAnimation();
            anim.InsertKeyFrame(0f, (float)a0, linear);
            // Linear keyframes from a0 to a0 + 2π make the hand turn once at a constant speed over
            // periodSec.
            anim.InsertKeyFrame(1f, (float)(a0 + 2 * Math.PI), linear);
            anim.Duration = TimeSpan.FromSeconds(periodSec);
            // Repeating forever means the compositor keeps the hands turning with no further
            // UI-thread updates. The dial does not re-read Displaydt, so a server offset that
            // arrives later is not applied to running hands.
            anim.IterationBehavior = AnimationIterationBehavior.Forever;
            // The animation targets the composition visual's "RotationAngle" property.
            // StopCompositionHands stops it by the same name.
            visual.StartAnimation("RotationAngle", anim);
        }

        /// <summary>
        /// Also called from OnKill. Exceptions while stopping an animation are swallowed so cleanup
        /// always finishes, and _compClockStarted is reset to false.
        /// </summary>
        private void StopCompositionHands()
        {
            StopCompHandTimer();
            foreach (CompositionVisual visual in new[] { _compHourVisual, _compMinuteVisual, _compSecondVisual })
            {
                if (visual != null)
                {
                    try
                    {
                        visual.StopAnimation("RotationAngle");
                    }
                    catch
                    {
                    }
                }
            }
            _compHourVisual = _compMinuteVisual = _compSecondVisual = null;
            _compClockStarted = false;
        }

        /// <summary>
        /// The bezel is a circle of radius r filled with the back color and outlined with the dial
        /// color. Its stroke is 8 px for railway, 4 px for applewatch and 3 px otherwise.
        /// </summary>
        private void DrawBezel(Point c, double r)
        {
            Ellipse bezel = new Ellipse
            {
                Width = r * 2,
                Height = r * 2,
                Fill = GetBackClockColorBrush(),
                Stroke = GetColorClockBrush(),
                StrokeThickness = AnalogStyle == "railway" ? 8 : (AnalogStyle == "applewatch" ? 4 : 3)
            };
            Canvas.SetLeft(bezel, c.X - r);
            Canvas.SetTop(bezel, c.Y - r);
            StaticTarget.Children.Add(bezel);

            // Only the rolex style gets a thin second ring at 0.92r, inside the bezel.
            if (AnalogStyle == "rolex")
            {
                double inner = r * 0.92;
                Ellipse innerRing = new Ellipse
                {
                    Width = inner * 2,
                    Height = inner * 2,
                    Stroke = GetColorClockBrush(),
                    StrokeThickness = 0.8
                };
                Canvas.SetLeft(innerRing, c.X - inner);
                Canvas.SetTop(innerRing, c.Y - inner);
                StaticTarget.Children.Add(innerRing);
            }
        }

        private void DrawMarkers(Point c, double r)
        {
            // Marker layout per style. Every angle passed on is in clockwise degrees from 12
            // o'clock: 30° steps for hours and 6° steps for minutes.
            switch (AnalogStyle)
            {
                case "minimal":
                    // 12 petits repères, pas de chiffres
                    for (int i = 0; i < 12; i++)
                        AddTick(c, r, i * 30, 10);
                    break;

                // Rolex: two dots at 12 o'clock, larger bars at 3, 6 and 9 (i % 3 == 0), and
                // smaller bars at the other eight hours.
                case "rolex":
                    for (int i = 0; i < 12; i++)
                    {
                        if (i == 0)
                            AddSubmarinerTwelveDots(c, r);
                        else if (i % 3 == 0)
                            AddRectMarker(c, r, i * 30, r * 0.075, r * 0.19);
                        else
                            AddRectMarker(c, r, i * 30, r * 0.05, r * 0.145);
                    }
                    // Minute dots are skipped wherever an hour marker sits (mIdx % 5 == 0),
                    // leaving 48 dots.
                    for (int mIdx = 0; mIdx < 60; mIdx++)
                    {
                        if (mIdx % 5 != 0)
                            AddSubmarinerMinuteDot(c, r, mIdx * 6);
                    }
                    break;

                // Railway: the quarter positions get bars 0.09r × 0.2r and the others 0.055r ×
                // 0.125r.
                case "railway":
                    // 12 repères rectangulaires, ceux des quarts plus épais
                    for (int i = 0; i < 12; i++)
                    {
                        bool byTwo = i % 3 == 0;
                        double markW = byTwo ? r * 0.09 : r * 0.055;
                        double markH = byTwo ? r * 0.2 : r * 0.125;
                        AddRectMarker(c, r, i * 30, markW, markH);
                    }
                    break;

                // Applewatch and any unknown style: 60 radial ticks, 14 px long every five minutes
                // and 6 px otherwise. These lengths do not scale with the dial size.
                default: // applewatch
                    for (int i = 0; i < 60; i++)
                    {
                        bool byFive = i % 5 == 0;
                        double tickLen = byFive ? 14 : 6;
                        AddTick(c, r, i * 6, tickLen);
                    }
                    break;
            }
        }

        /// <summary>Reflet translucide sur le cadran.</summary>
        private void DrawShine(Point c, double r)
        {
            // The shine covers a circle of radius 0.95r, just inside the bezel, so the highlight
            // does not spill over the rim.
            double shineR = r * 0.95;
            Avalonia.Controls.Shapes.Path shine = new Avalonia.Controls.Shapes.Path
            {
                Fill = GetShineBrush(),
                Data = new EllipseGeometry
                {
                    Rect = new Rect(c.X - shineR, c.Y - shineR, shineR * 2, shineR * 2)
                }
            };
            StaticTarget.Children.Add(shine);
        }

        /// <summary>
        /// Draws a radial tick from (r - len) out to r along the given angle. For example, angle 0
        /// with r = 90 and len = 10 runs from 80 to 90 px above the center.
        /// </summary>
        private void AddTick(Point c, double r, double angleDeg, double len)
        {
            double rad = (angleDeg - 90) * Math.PI / 180.0;
            Line line = new Line
            {
                Stroke = GetColorClockBrush(),
                StrokeThickness = 2,
                StartPoint = new Point(c.X + Math.Cos(rad) * (r - len), c.Y + Math.Sin(rad) * (r - len)),
                EndPoint = new Point(c.X + Math.Cos(rad) * r, c.Y + Math.Sin(rad) * r)
            };
            StaticTarget.Children.Add(line);
        }

        /// <summary>Repère de 12 h : deux points côte à côte.</summary>
        private void AddSubmarinerTwelveDots(Point c, double r)
        {
            // The dot radius is 0.042r. The dots sit below the top edge by one hour-bar length
            // (0.145r) plus their own radius.
            double dotR = r * 0.042;
            double dist = r - r * 0.145 - dotR;
            // The centers are 1.55 radii either side of the vertical axis, 3.1 radii apart, which
            // leaves a gap of 1.1 radii between the two dots.
            double offset = dotR * 1.55;
            foreach (double side in new[] { -1.0, 1.0 })
            {
                Ellipse dot = new Ellipse
                {
                    Width = dotR * 2,
                    Height = dotR * 2,
                    Fill = GetColorClockBrush()
                };
                Canvas.SetLeft(dot, c.X + side * offset - dotR);
                Canvas.SetTop(dot, c.Y - dist - dotR);
                StaticTarget.Children.Add(dot);
            }
        }

        /// <summary>Marqueur des minutes intermédiaires : un petit point.</summary>
        private void AddSubmarinerMinuteDot(Point c, double r, double angleDeg)
        {
            // Each minute dot has radius 0.016r and is centered 0.91r from the dial center, at the
            // given angle.
            double rad = (angleDeg - 90) * Math.PI / 180.0;
            double dotR = r * 0.016;
            double dist = r * 0.91;
            Ellipse dot = new Ellipse
            {
                Width = dotR * 2,
                Height = dotR * 2,
                Fill = GetColorClockBrush()
            };
            Canvas.SetLeft(dot, c.X + Math.Cos(rad) * dist - dotR);
            Canvas.SetTop(dot, c.Y + Math.Sin(rad) * dist - dotR);
            StaticTarget.Children.Add(dot);
        }

        /// <summary>
        /// Places a rounded bar whose center lies 0.55 of its height inside the rim, then rotates
        /// it by the marker angle so its long side points at the center. At 90° (3 o'clock) the bar
        /// lies horizontal.
        /// </summary>
        private void AddRectMarker(Point c, double r, double angleDeg, double w, double h)
        {
            double rad = (angleDeg - 90) * Math.PI / 180.0;
            double dist = r - h * 0.55;
            double x = c.X + Math.Cos(rad) * dist;
            double y = c.Y + Math.Sin(rad) * dist;
            Rectangle marker = new Rectangle
            {
                Width = w,
                Height = h,
                Fill = GetColorClockBrush(),
                RadiusX = w * 0.2,
                RadiusY = w * 0.2,
                RenderTransformOrigin = new RelativePoint(0.0, 0.0, RelativeUnit.Relative),
                RenderTransform = new RotateTransform
                {
                    Angle = angleDeg,
                    CenterX = w / 2.0,
                    CenterY = h / 2.0
                }
            };
            // Canvas.Left/Top place the unrotated box so its center is (x, y). The RotateTransform
            // around (w/2, h/2) then turns it in place about that center.
            Canvas.SetLeft(marker, x - w / 2.0);
            Canvas.SetTop(marker, y - h / 2.0);
            StaticTarget.Children.Add(marker);
        }

        /// <summary>
        /// The center cap is drawn last, on top of the hands. It is 0.055r for railway and 0.045r
        /// otherwise, takes the seconds-hand color when seconds are shown, and is outlined in the
        /// dial color.
        /// </summary>
        private void DrawCenterDot(Point c, double r)
        {
            double dotR = AnalogStyle == "railway" ? r * 0.055 : r * 0.045;
            IBrush brush = ShowSeconds ? GetSecondHandBrush() : GetHandBrush();
            Ellipse dot = new Ellipse
            {
                Width = dotR * 2,
                Height = dotR * 2,
                Fill = brush,
                Stroke = GetColorClockBrush(),
                StrokeThickness = 1
            };
            Canvas.SetLeft(dot, c.X - dotR);
            Canvas.SetTop(dot, c.Y - dotR);
            StaticTarget.Children.Add(dot);
        }

        /// <summary>
        /// Degrees from 12 o'clock, 30° per hour, with minutes and seconds included so the hand
        /// moves continuously. For example, 15:30:00 gives (3 + 0.5) × 30 = 105°.
        /// </summary>
        private double HourAngle(DateTime t) => (t.Hour % 12 + t.Minute / 60.0 + t.Second / 3600.0) * 30.0;
        /// <summary>
        /// 6° per minute, including seconds and milliseconds. For example, 30 min 15.000 s gives
        /// (30 + 0.25) × 6 = 181.5°.
        /// </summary>
        private double MinuteAngle(DateTime t) => (t.Minute + t.Second / 60.0 + t.Millisecond / 60000.0) * 6.0;
        /// <summary>
        /// 6° per second, including milliseconds. For example, 15.5 s gives 93°, so smooth redraws
        /// sweep the hand instead of stepping it.
        /// </summary>
        private double SecondAngle(DateTime t) => (t.Second + t.Millisecond / 1000.0) * 6.0;

        // ============================================================
        // FIN & NETTOYAGE
        // ============================================================

        protected override void OnKill()
        {
            // Unhooks the loaded handler first, so a clock killed before loading never starts.
            // Compositor animations and the probe timer are stopped next.
            Loaded -= OnLoaded;
            StopCompositionHands();
            // Libérer l'abonnement/le hook de rendu.
            _frameSub?.Dispose();
            _frameSub = null;
            // Removes the attach hook only when it is still pending, which is the only time it is
            // subscribed.
            if (_attachHookPending)
            {
                AttachedToVisualTree -= OnAttachedForSmooth;
                _attachHookPending = false;
            }
            // Both tick handlers are removed because the same timer field may carry either one,
            // depending on which mode started the clock.
            if (_timer_Clock != null)
            {
                _timer_Clock.Stop();
                _timer_Clock.Tick -= Timer_Tick;
                _timer_Clock.Tick -= AnalogTimer_Tick;
                _timer_Clock = null;
            }
            // Releases the text layouts held by the dial's children before dropping the canvas.
            if (_analogCanvas != null)
            {
                TextLayoutReleaseHelper.ClearChildrenReleasingText(_analogCanvas);
                _analogCanvas = null;
            }
            // Resetting these fields means a later StartAnalogClock rebuilds the face and hands
            // from nothing.
            _staticInitialized = false;
            _handHour = _handMinute = null;
            _handSecond = null;
            _secondDisc = null;
            _dateRect = null;
            _dateTb = null;
            _lastDay = -1;
            // The text block inside the Viewbox has its layout released and is detached before
            // both references are dropped.
            if (_viewboxtb != null)
            {
                if (_viewboxtb.Child is TextBlock tb)
                {
                    TextLayoutReleaseHelper.Release(tb);
                }
                _viewboxtb.Child = null;
                _viewboxtb = null;
            }
            _tb_clock = null;
            // Clearing the brush caches makes the next build read color attributes and font color
            // again.
            _colorClockBrush = null;
            _backClockColorBrush = null;
            _handBrush = null;
            _shineBrush = null;
            _secondHandBrush = null;
            // Finally empties the element's own canvas, releasing any text still held by its
            // children.
            TextLayoutReleaseHelper.ClearChildrenReleasingText(ScrollableElementCanvas);
        }

        /// <summary>
        /// Guards _syncFailCount and _syncLastLogUtc. These statics are updated from whatever
        /// thread the server request resumes on.
        /// </summary>
        private static readonly object _syncLogLock = new object();
        /// <summary>
        /// A gap of more than five minutes since the last logged failure starts a new logged
        /// episode, whatever the count.
        /// </summary>
        private static readonly TimeSpan SyncNewEpisodeAfter = TimeSpan.FromMinutes(5);

        /// <summary>
        /// Returns server UTC minus machine UTC in seconds. For example, a server reading 12:00:05
        /// when the machine says 12:00:00 gives +5. Any failure returns 0, so the machine time is
        /// shown uncorrected.
        /// </summary>
        private async Task<double> Check_Server_delay()
        {
            try
            {
                // The request asks the server for universal time. ConfigureAwait(false) means the
                // rest of this method may run off the UI thread.
                string dt = await LorveRia.Web.ConnectionWeb
                    .ReadWebServiceAsStringAsync(DownloadManager.ToServerPath("GetServerTime.ashx?ToUniversalTime=true"), false)
                    .ConfigureAwait(false);
                // The response is parsed with the invariant culture. Only a successful parse
                // resets the shared failure counter.
                if (DateTime.TryParse(dt, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime serversAppTime))
                {
                    LogServerSyncRecovered();
                    return (serversAppTime.ToUniversalTime() - DateTime.UtcNow).TotalSeconds;
                }

                // An empty response and an unparsable one are reported differently. Unparsable
                // text is cut to 80 characters plus an ellipsis to keep the log entry short.
                LogServerSyncFailure(string.IsNullOrEmpty(dt)
                    ? "réponse vide (serveur injoignable ou erreur HTTP)"
                    : "réponse illisible : '" + (dt.Length > 80 ? dt.Substring(0, 80) + "…" : dt) + "'", null);
            }
            catch (Exception ex)
            {
                LogServerSyncFailure("exception", ex);
            }
            return 0;
        }

        /// <summary>
        /// Trace des échecs de synchronisation : le premier échec, puis 1 sur 100, ou
        /// dès que la dernière trace date de plus de 5 min.
        /// </summary>
        private static void LogServerSyncFailure(string reason, Exception ex)
        {
            // Logs the first failure, every 100th failure, and any failure more than five minutes
            // after the last logged one. For example, failures 2 to 99 within five minutes are
            // counted but not written.
            int count;
            bool shouldLog;
            lock (_syncLogLock)
            {
                count = ++_syncFailCount;
                DateTime now = DateTime.UtcNow;
                // On the very first failure, the default last-log time also makes the five-minute
                // test true. Either condition alone is enough to log.
                shouldLog = count == 1 || count % 100 == 0 || now - _syncLastLogUtc > SyncNewEpisodeAfter;
                if (shouldLog)
                    _syncLastLogUtc = now;
            }
            // The log call runs outside the lock so that writing to the log never holds up other
            // clocks updating the counter.
            if (shouldLog)
                PlayerErrorHelper.WriteLogError($"[CLOCK] synchronisation de l'heure avec le serveur impossible (échec n°{count}) : {reason} — l'horloge affiche l'heure de la machine", ex);
        }

        /// <summary>Résumé à la reprise, uniquement après un épisode d'échecs.</summary>
        private static void LogServerSyncRecovered()
        {
            int previous;
            // Reads and resets the shared count atomically, so only one recovering clock reports
            // the number of failures.
            lock (_syncLogLock)
            {
                previous = _syncFailCount;
                _syncFailCount = 0;
            }
            // A recovery message is written only if failures had been counted. Normal successful
            // checks produce no log line.
            if (previous > 0)
                PlayerErrorHelper.WriteLogInfo($"[CLOCK] synchronisation de l'heure avec le serveur rétablie après {previous} échec(s)");
        }
    }
}
