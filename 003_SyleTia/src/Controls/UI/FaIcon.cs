using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Media;
using Avalonia.Styling;
using SyleTia.Classes.Diagnostics;

namespace SyleTia.Controls.UI
{
    /// <summary>
    /// Icône vectorielle nommée à la manière Font Awesome (<c>Value="fa-solid fa-download"</c>,
    /// <c>"fa-spinner"</c>, ou le nom nu <c>"ChevronUp"</c>). Les icônes sont dessinées à partir d'une
    /// petite table de tracés intégrée (grille 24×24) couvrant les noms utilisés par le player ;
    /// un nom inconnu ne dessine rien. L'icône prend la couleur <see cref="Foreground"/> (héritée
    /// du parent, ex. d'un bouton) et, sans taille explicite, un carré de <see cref="FontSize"/>.
    /// <see cref="IsSpinning"/> la fait tourner (un tour par seconde) : un minuteur du dispatcher
    /// avance l'angle, appliqué en <see cref="RotateTransform"/> autour du centre.
    /// </summary>
    public class FaIcon : Control
    {
        /// <summary>Nom de l'icône.</summary>
        public static readonly StyledProperty<string> ValueProperty =
            AvaloniaProperty.Register<FaIcon, string>(nameof(Value));

        /// <summary>Rotation continue de l'icône.</summary>
        public static readonly StyledProperty<bool> IsSpinningProperty =
            AvaloniaProperty.Register<FaIcon, bool>(nameof(IsSpinning));

        /// <summary>Couleur de l'icône (héritée comme celle d'un texte).</summary>
        public static readonly StyledProperty<IBrush> ForegroundProperty =
            TextElement.ForegroundProperty.AddOwner<FaIcon>();

        /// <summary>Côté de l'icône quand aucune largeur/hauteur n'est posée (hérité comme celui d'un texte).</summary>
        public static readonly StyledProperty<double> FontSizeProperty =
            TextElement.FontSizeProperty.AddOwner<FaIcon>();

        /// <summary>Angle courant de la rotation, avancé par le minuteur tant que l'icône tourne.</summary>
        private static readonly StyledProperty<double> SpinAngleProperty =
            AvaloniaProperty.Register<FaIcon, double>("SpinAngle");

        /// <summary>Taille de la grille des tracés.</summary>
        private const double GridSize = 24.0;
        /// <summary>Épaisseur des traits dans la grille 24×24.</summary>
        private const double StrokeWidth = 2.4;

        /// <summary>
        /// Shared by every icon and keyed by the normalized name. Unknown names are stored as empty
        /// arrays too, so the table is searched and the paths are parsed at most once per key. The
        /// one exception is GetOrAdd running its factory twice in a race.
        /// </summary>
        private static readonly ConcurrentDictionary<string, IconPart[]> _cache = new ConcurrentDictionary<string, IconPart[]>(StringComparer.Ordinal);
        /// <summary>
        /// Keys already reported as unknown. The byte value is unused; TryAdd makes sure each key
        /// is logged only once, even if the cache factory runs twice.
        /// </summary>
        private static readonly ConcurrentDictionary<string, byte> _unknownLogged = new ConcurrentDictionary<string, byte>(StringComparer.Ordinal);

        /// <summary>
        /// Never attached as RenderTransform. Only its Value matrix is used, and it is rebuilt on
        /// each Render.
        /// </summary>
        private readonly RotateTransform _rotation = new RotateTransform();
        private IconPart[] _parts = Array.Empty<IconPart>();
        private CancellationTokenSource _spinCts;

        static FaIcon()
        {
            // Redrawing on SpinAngle is what makes the icon turn. Each timer tick only sets the
            // angle.
            AffectsRender<FaIcon>(ValueProperty, ForegroundProperty, SpinAngleProperty);
            AffectsMeasure<FaIcon>(FontSizeProperty);
        }

        public string Value
        {
            get => GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public bool IsSpinning
        {
            get => GetValue(IsSpinningProperty);
            set => SetValue(IsSpinningProperty, value);
        }

        public IBrush Foreground
        {
            get => GetValue(ForegroundProperty);
            set => SetValue(ForegroundProperty, value);
        }

        public double FontSize
        {
            get => GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);
            if (change.Property == ValueProperty)
            {
                _parts = Lookup(Value);
            }
            else if (change.Property == IsSpinningProperty || change.Property == IsVisibleProperty)
            {
                // Hiding the icon also stops the timer, so hidden spinners don't keep ticking and
                // redrawing.
                UpdateSpin();
            }
        }

        protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
        {
            base.OnAttachedToVisualTree(e);
            // Before attachment VisualRoot is null, so an icon created with IsSpinning set starts
            // turning only here.
            UpdateSpin();
        }

        protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e)
        {
            base.OnDetachedFromVisualTree(e);
            // The timer's tick handler captures this control. Without stopping it here, a removed
            // icon would keep receiving angle updates.
            StopSpin();
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            // A FontSize of zero or less falls back to the 24 grid. The result is clamped per
            // axis: FontSize 16 offered 100×10 measures 16×10.
            double side = FontSize > 0 ? FontSize : GridSize;
            return new Size(Math.Min(side, availableSize.Width), Math.Min(side, availableSize.Height));
        }

        public override void Render(DrawingContext context)
        {
            base.Render(context);
            IBrush brush = Foreground;
            double w = Bounds.Width, h = Bounds.Height;
            if (brush == null || _parts.Length == 0 || w <= 0 || h <= 0)
                return;

            // The icon is the largest centred square. Bounds 40×20 give side 20, scale 20/24 ≈
            // 0.833 and offset (10, 0).
            double side = Math.Min(w, h);
            double scale = side / GridSize;
            Matrix place = Matrix.CreateScale(scale, scale) * Matrix.CreateTranslation((w - side) / 2, (h - side) / 2);
            _rotation.Angle = GetValue(SpinAngleProperty);
            // The centre is in grid units, (12, 12), because the rotation is applied before
            // scaling.
            _rotation.CenterX = GridSize / 2;
            _rotation.CenterY = GridSize / 2;
            // Row-vector order: rotate in the grid first, then scale, then translate.
            Matrix transform = _rotation.Value * place;

            // The width is in grid units, so it scales with the icon: 2.4 becomes 1.6 px at a side
            // of 16.
            var pen = new Pen(brush, StrokeWidth, lineCap: PenLineCap.Round, lineJoin: PenLineJoin.Round);
            using (context.PushTransform(transform))
            {
                foreach (IconPart part in _parts)
                {
                    // Filled parts get the brush and no pen. Strokes get the pen and no fill.
                    context.DrawGeometry(part.Filled ? brush : null, part.Filled ? null : pen, part.Geometry);
                }
            }
        }

        private void UpdateSpin()
        {
            if (IsSpinning && IsVisible && VisualRoot != null)
                StartSpin();
            else
                StopSpin();
        }

        private void StartSpin()
        {
            // Starting is idempotent, so there is at most one timer per icon.
            if (_spinCts != null) return;
            _spinCts = new CancellationTokenSource();
            // One turn a second, driven by a timer: Avalonia refuses to run an endlessly repeating
            // animation. Cancelling the token stops the timer.
            DateTime started = DateTime.UtcNow;
            // The angle comes from elapsed time, not a tick count, so late ticks don't slow the
            // turn. 33 ms is about 30 frames a second. At 2500 ms, 500 % 1000 × 0.36 = 180°.
            var timer = new Avalonia.Threading.DispatcherTimer(TimeSpan.FromMilliseconds(33), Avalonia.Threading.DispatcherPriority.Render,
                (_, _) => SetValue(SpinAngleProperty, (DateTime.UtcNow - started).TotalMilliseconds % 1000d * 0.36d));
            timer.Start();
            // Cancel runs this callback, which stops the timer.
            _spinCts.Token.Register(timer.Stop);
        }

        private void StopSpin()
        {
            if (_spinCts == null) return;
            _spinCts.Cancel();
            _spinCts.Dispose();
            _spinCts = null;
            // A stopped icon is drawn upright again.
            SetValue(SpinAngleProperty, 0d);
        }

        /// <summary>Tracés d'un nom d'icône (mis en cache) ; vide pour un nom inconnu.</summary>
        private static IconPart[] Lookup(string value)
        {
            string key = NormalizeName(value);
            // Null, blank or style-only names are not cached and are not logged.
            if (key.Length == 0) return Array.Empty<IconPart>();
            return _cache.GetOrAdd(key, k =>
            {
                IconPart[] parts = Build(k);
                if (parts.Length == 0 && _unknownLogged.TryAdd(k, 0))
                    UiDiag.Log($"[FaIcon] icône inconnue '{value}' (clé '{k}') : rien n'est dessiné");
                return parts;
            });
        }

        /// <summary>
        /// "fa-solid fa-download" → "download" ; "fa-LongArrowLeft" / "LongArrowLeft" → "long-arrow-left".
        /// Les préfixes de style (fa-solid, fa-regular…) sont ignorés.
        /// </summary>
        private static string NormalizeName(string value)
        {
            if (string.IsNullOrWhiteSpace(value)) return string.Empty;
            string name = null;
            // The last non-style token wins: "fa-solid fa-download" gives "download". "fa-spin" is
            // dropped, so rotation comes only from IsSpinning.
            foreach (string token in value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Only one leading "fa-" is removed, in any case.
                string t = token.StartsWith("fa-", StringComparison.OrdinalIgnoreCase) ? token.Substring(3) : token;
                if (IsStyleToken(t)) continue;
                name = t;
            }
            if (string.IsNullOrEmpty(name)) return string.Empty;

            var sb = new StringBuilder(name.Length + 4);
            for (int i = 0; i < name.Length; i++)
            {
                char c = name[i];
                // A hyphen goes before each capital unless it is first or already follows a
                // hyphen. "ChevronUp" gives "chevron-up", and "long-Arrow" gives "long-arrow".
                // Consecutive capitals are split one by one: "ABC" gives "a-b-c".
                if (char.IsUpper(c) && i > 0 && name[i - 1] != '-')
                    sb.Append('-');
                sb.Append(char.ToLowerInvariant(c));
            }
            string key = sb.ToString();
            // Aliases must map onto keys present in the table in Build.
            return key switch
            {
                "exclamation-triangle" or "warning" => "triangle-exclamation",
                "remove" or "times" or "close" => "xmark",
                "refresh" or "rotate" or "arrows-rotate" => "sync",
                "arrow-left-long" => "long-arrow-left",
                "circle-play" => "play-circle",
                "square-check" => "check-square",
                "rectangle-xmark" => "window-close",
                "house" => "home",
                _ => key,
            };
        }

        private static bool IsStyleToken(string t) =>
            t.Equals("solid", StringComparison.OrdinalIgnoreCase) || t.Equals("regular", StringComparison.OrdinalIgnoreCase)
            || t.Equals("light", StringComparison.OrdinalIgnoreCase) || t.Equals("thin", StringComparison.OrdinalIgnoreCase)
            || t.Equals("brands", StringComparison.OrdinalIgnoreCase) || t.Equals("duotone", StringComparison.OrdinalIgnoreCase)
            || t.Equals("fw", StringComparison.OrdinalIgnoreCase) || t.Equals("spin", StringComparison.OrdinalIgnoreCase);

        /// <summary>Table des icônes, en grille 24×24 : traits arrondis (S) et surfaces pleines (F).</summary>
        private static IconPart[] Build(string key)
        {
            // Keys are the lower-case, hyphenated forms produced by NormalizeName. A new icon
            // needs its case here.
            switch (key)
            {
                case "ban":
                    return Parts(S(Circle(12, 12, 9)), S("M5.6,5.6 L18.4,18.4"));
                case "triangle-exclamation":
                    return Parts(S("M12,3 L22,20.5 L2,20.5 Z"), S("M12,9 L12,14"), F(Circle(12, 17.3, 1.4)));
                case "download":
                    return Parts(S("M12,3 L12,15"), S("M7,10 L12,15 L17,10"), S("M4,17 L4,20.5 L20,20.5 L20,17"));
                case "xmark":
                    return Parts(S("M6,6 L18,18 M18,6 L6,18"));
                case "window-close":
                    return Parts(S("M3,3 L21,3 L21,21 L3,21 Z"), S("M8.5,8.5 L15.5,15.5 M15.5,8.5 L8.5,15.5"));
                case "comments":
                    return Parts(S("M2.5,4 L15,4 L15,13 L8,13 L4.5,16.5 L4.5,13 L2.5,13 Z"), S("M17.5,8 L21.5,8 L21.5,17 L19.5,17 L19.5,20.5 L16,17 L10,17 L10,15.5"));
                case "check":
                    return Parts(S("M4,12.5 L9.5,18 L20,6.5"));
                case "check-square":
                    return Parts(S("M4,4 L20,4 L20,20 L4,20 Z"), S("M8,12 L11,15 L16.5,9"));
                case "sync":
                    return Parts(S("M4,12 A8,8 0 0 1 18.9,8"), S("M19.5,3 L19.5,8.5 L14,8.5"),
                                 S("M20,12 A8,8 0 0 1 5.1,16"), S("M4.5,21 L4.5,15.5 L10,15.5"));
                case "spinner":
                    return SpinnerParts();
                case "star":
                    return Parts(F(Star(12, 12.6, 10.5, 4.4)));
                case "rss":
                    return Parts(F(Circle(5.5, 18.5, 2.2)), S("M4,11 A9,9 0 0 1 13,20"), S("M4,4 A16,16 0 0 1 20,20"));
                case "face-smile":
                    return Face(S("M8,14.5 Q12,18.5 16,14.5"));
                case "face-meh":
                    return Face(S("M8.5,15.5 L15.5,15.5"));
                case "face-frown":
                    return Face(S("M8,17.5 Q12,13.5 16,17.5"));
                case "face-angry":
                    return Face(S("M8,17.5 Q12,13.5 16,17.5"), S("M7.5,7.2 L10.5,8.7 M16.5,7.2 L13.5,8.7"));
                case "face-grin-beam":
                    return Parts(S(Circle(12, 12, 9.5)), S("M7.5,10.5 Q9,8.3 10.5,10.5"), S("M13.5,10.5 Q15,8.3 16.5,10.5"),
                                 F("M7.3,13.5 L16.7,13.5 Q16.2,19 12,19 Q7.8,19 7.3,13.5 Z"));
                case "play-circle":
                    return Parts(S(Circle(12, 12, 9.5)), F("M10,8 L16.5,12 L10,16 Z"));
                case "home":
                    return Parts(S("M3,11.5 L12,4 L21,11.5"), S("M5.5,9.5 L5.5,20 L18.5,20 L18.5,9.5"), S("M10,20 L10,14.5 L14,14.5 L14,20"));
                case "long-arrow-left":
                    return Parts(S("M21,12 L3.5,12"), S("M8,7 L3,12 L8,17"));
                case "keyboard":
                    return Parts(S("M2,6 L22,6 L22,18 L2,18 Z"),
                                 F(Rect(5, 8.5, 1.8)), F(Rect(8.5, 8.5, 1.8)), F(Rect(12, 8.5, 1.8)), F(Rect(15.5, 8.5, 1.8)), F(Rect(19, 8.5, 1.8)),
                                 F(Rect(6.7, 11.5, 1.8)), F(Rect(10.2, 11.5, 1.8)), F(Rect(13.7, 11.5, 1.8)), F(Rect(17.2, 11.5, 1.8)),
                                 S("M7.5,15.3 L16.5,15.3"));
                case "chevron-up":
                    return Parts(S("M5.5,15.5 L12,9 L18.5,15.5"));
                case "chevron-down":
                    return Parts(S("M5.5,8.5 L12,15 L18.5,8.5"));
                case "chevron-left":
                    return Parts(S("M15.5,5.5 L9,12 L15.5,18.5"));
                case "chevron-right":
                    return Parts(S("M8.5,5.5 L15,12 L8.5,18.5"));
                case "filter":
                    return Parts(F("M2.5,3.5 L21.5,3.5 L14,12.5 L14,19 L10,21.5 L10,12.5 Z"));
                default:
                    return Array.Empty<IconPart>();
            }
        }

        private static IconPart[] Face(params IconPart[] mouth)
        {
            // The outline and both eyes are shared by every face. Only the mouth varies.
            var parts = new List<IconPart> { S(Circle(12, 12, 9.5)), F(Circle(9, 10, 1.3)), F(Circle(15, 10, 1.3)) };
            parts.AddRange(mouth);
            return parts.ToArray();
        }

        /// <summary>Huit points sur un cercle, de plus en plus petits (l'œil suit la rotation).</summary>
        private static IconPart[] SpinnerParts()
        {
            var parts = new IconPart[8];
            for (int i = 0; i < 8; i++)
            {
                // The first dot is at the top (−π/2), and each following one is 45° further
                // clockwise, since y points down.
                double a = i * Math.PI / 4 - Math.PI / 2;
                // Radii shrink from 2.4 to 2.4 − 7 × 0.17 = 1.21.
                double r = 2.4 - i * 0.17;
                parts[i] = F(Circle(12 + 8.5 * Math.Cos(a), 12 + 8.5 * Math.Sin(a), r));
            }
            return parts;
        }

        /// <summary>
        /// Two half arcs, because an arc whose end equals its start draws nothing. The invariant
        /// culture keeps '.' as the decimal point under a French locale. Circle(12, 12, 9) gives
        /// "M3,12 A9,9 0 1 1 21,12 A9,9 0 1 1 3,12 Z".
        /// </summary>
        private static string Circle(double cx, double cy, double r) =>
            string.Format(CultureInfo.InvariantCulture, "M{0},{1} A{2},{2} 0 1 1 {3},{1} A{2},{2} 0 1 1 {0},{1} Z", cx - r, cy, r, cx + r);

        /// <summary>
        /// Square only: (x, y) is the top-left corner and side is both width and height.
        /// </summary>
        private static string Rect(double x, double y, double side) =>
            string.Format(CultureInfo.InvariantCulture, "M{0},{1} L{2},{1} L{2},{3} L{0},{3} Z", x, y, x + side, y + side);

        private static string Star(double cx, double cy, double outer, double inner)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < 10; i++)
            {
                // Ten points 36° apart, starting at the top and alternating between the outer and
                // inner radius.
                double a = i * Math.PI / 5 - Math.PI / 2;
                double r = i % 2 == 0 ? outer : inner;
                sb.Append(i == 0 ? 'M' : 'L')
                  .Append((cx + r * Math.Cos(a)).ToString("0.###", CultureInfo.InvariantCulture)).Append(',')
                  .Append((cy + r * Math.Sin(a)).ToString("0.###", CultureInfo.InvariantCulture)).Append(' ');
            }
            return sb.Append('Z').ToString();
        }

        private static IconPart[] Parts(params IconPart[] parts) => parts;
        /// <summary>
        /// Parsing happens in Build, so it runs once per cached key and not on each render.
        /// </summary>
        private static IconPart S(string data) => new IconPart(Geometry.Parse(data), false);
        private static IconPart F(string data) => new IconPart(Geometry.Parse(data), true);

        private readonly struct IconPart
        {
            public IconPart(Geometry geometry, bool filled)
            {
                Geometry = geometry;
                Filled = filled;
            }

            public Geometry Geometry { get; }
            public bool Filled { get; }
        }
    }
}
