using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Layout;
using Avalonia.Threading;
using SyleTia.Classes.Helper;

namespace SyleTia.Controls.UI;

/// <summary>
/// TextBlock that shrinks its font to fit the available size once layout is known, and can render
/// one &lt;b&gt;…&lt;/b&gt; section of its text in bold.
/// </summary>
public class AutoAdjustFontSizeTextBlock : TextBlock
{
    public static readonly StyledProperty<bool> ToBoldProperty =
        AvaloniaProperty.Register<AutoAdjustFontSizeTextBlock, bool>(nameof(ToBold), false);

    public bool ToBold
    {
        get => GetValue(ToBoldProperty);
        set => SetValue(ToBoldProperty, value);
    }

    public static readonly StyledProperty<bool> OptimizeFontSizeProperty =
        AvaloniaProperty.Register<AutoAdjustFontSizeTextBlock, bool>(nameof(OptimizeFontSize), true);

    public bool OptimizeFontSize
    {
        get => GetValue(OptimizeFontSizeProperty);
        set => SetValue(OptimizeFontSizeProperty, value);
    }

    /// <summary>
    /// Last available size received in MeasureOverride, passed to the font optimizer. It starts at
    /// infinity so that the first finite measure counts as a change.
    /// </summary>
    private Size _placeRecue = new Size(double.PositiveInfinity, double.PositiveInfinity);
    private bool _scheduled;
    /// <summary>
    /// Set while Apply runs, so that its own Text, Inlines and font changes do not schedule another
    /// pass.
    /// </summary>
    private bool _applying;
    /// <summary>
    /// Text as last assigned from outside, markup included. ApplyBold empties Text, so the markup
    /// survives only here.
    /// </summary>
    private string? _rawText;

    public AutoAdjustFontSizeTextBlock()
    {
        // Un changement "à chaud" (texte) arrive souvent avant la première mesure,
        // trop tôt pour donner une taille correcte (la mesure revient à 0) : la
        // mise à l'échelle se fait alors aussi au chargement, quand la taille
        // disponible est connue.
        Loaded += OnLoadedHandler;
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        // Changes made by Apply itself come back through here and are ignored.
        if (_applying) return;

        if (change.Property == TextProperty)
        {
            // Kept before Apply can replace Text, so a later pass still sees the <b> markers.
            _rawText = change.GetNewValue<string>();
            Schedule();
            return;
        }

        if (change.Property == MaxWidthProperty
            || change.Property == MaxHeightProperty
            || change.Property == WidthProperty
            || change.Property == HeightProperty
            || change.Property == FontFamilyProperty
            || change.Property == FontWeightProperty
            || change.Property == FontStyleProperty
            || change.Property == FontStretchProperty
            || change.Property == PaddingProperty
            || change.Property == TextWrappingProperty
            || change.Property == OptimizeFontSizeProperty
            || change.Property == ToBoldProperty)
        {
            Schedule();
        }
    }

    private void OnLoadedHandler(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        Schedule();
    }

    /// <summary>
    /// A new pass is scheduled only when the available size really changes. Otherwise every measure
    /// triggered by a font change would schedule another one.
    /// </summary>
    protected override Size MeasureOverride(Size availableSize)
    {
        if (!_applying
            && OptimizeFontSize
            && PlaceAChange(_placeRecue, availableSize))
        {
            _placeRecue = availableSize;
            Schedule();
        }

        return base.MeasureOverride(availableSize);
    }

    internal static bool PlaceAChange(Size avant, Size apres)
    {
        // Une mesure à Infinity n'est pas écartée : le passage d'une valeur
        // finie à une valeur infinie (ou l'inverse) compte comme un changement
        // de place et relance la réduction de police.
        static bool Differe(double a, double b)
        {
            // Two finite sizes count as different only from half a pixel on, which absorbs
            // rounding jitter between layout passes.
            if (!double.IsInfinity(a) && !double.IsInfinity(b))
                return Math.Abs(a - b) >= 0.5; // différence réelle

            return double.IsInfinity(a) != double.IsInfinity(b); // direction changée
        }

        return Differe(avant.Width, apres.Width)
               || Differe(avant.Height, apres.Height);
    }

    /// <summary>
    /// Coalesces bursts of property changes into a single Apply on the UI thread. _scheduled stays
    /// true until the posted callback runs.
    /// </summary>
    private void Schedule()
    {
        if (_scheduled) return;
        _scheduled = true;
        Dispatcher.UIThread.Post(() =>
        {
            _scheduled = false;
            Apply();
        }, OperatingSystem.IsAndroid() ? DispatcherPriority.Normal : DispatcherPriority.Loaded);
    }

    private void Apply()
    {
        if (_applying) return;
        _applying = true;
        try
        {
            string text = _rawText ?? Text ?? string.Empty;
            // Empty text: leftover inlines are removed, nothing else is rebuilt and the font size is left as it is.
            if (string.IsNullOrEmpty(text))
            {
                if (Inlines.Count > 0)
                    Inlines.Clear();
                return;
            }

            if (ToBold && text.Contains("<b>"))
            {
                ApplyBold(text);
            }
            else
            {
                // Inlines left over from an earlier bold rendering are removed, or they would
                // still show when plain text replaces them.
                if (Inlines.Count > 0)
                    Inlines.Clear();
                if (Text != text)
                    Text = text;
            }

            if (OptimizeFontSize)
                FontSizeOptimizerHelper.OptimizeFontSizeInPlace(this, _placeRecue);
        }
        finally
        {
            _applying = false;
        }
    }

    /// <summary>
    /// Only the first &lt;b&gt; and the first &lt;/b&gt; are used. If either is missing, or
    /// &lt;/b&gt; comes before &lt;b&gt;, the content is left unchanged. Example: "A
    /// &lt;b&gt;12&lt;/b&gt; B" gives runs "A ", bold "12", " B".
    /// </summary>
    private void ApplyBold(string text)
    {
        int start = text.IndexOf("<b>", StringComparison.Ordinal);
        int end = text.IndexOf("</b>", StringComparison.Ordinal);
        if (start < 0 || end <= start) return;

        string before = text.Substring(0, start);
        string bold = text.Substring(start + "<b>".Length, end - (start + "<b>".Length));
        string after = text.Substring(end + "</b>".Length);

        var boldSpan = new Bold();
        boldSpan.Inlines.Add(new Run(bold));

        // Text is cleared before the inlines are filled so that only the three runs are shown. It
        // is cleared to null, so that an empty Text set from outside is still a change.
        Text = null;
        Inlines.Clear();
        Inlines.Add(new Run(before));
        Inlines.Add(boldSpan);
        Inlines.Add(new Run(after));
    }
}
