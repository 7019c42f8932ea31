using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Animation.Easings;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Styling;
using SyleTia.Classes.Helper;

namespace SyleTia.Controls.UI;

/// <summary>Un ticket appelé, déjà mis en forme pour l'affichage.
/// Quand <paramref name="NumTicket"/> est vide, seul le guichet est affiché.</summary>
public readonly record struct CalledTicketDisplay(string NumTicket, string Guichet);

/// <summary>
/// Pastille d'appel : une bande de titre portant l'intitulé des colonnes, puis
/// les dernières annonces — jusqu'à <see cref="MaxCalls"/> — et la phrase
/// d'annonce quand la pastille n'en porte qu'une. L'apparition (bloc) et la
/// redite (lignes d'appel) y sont deux animations indépendantes.
/// </summary>
public sealed class CallPopupCard : Border
{
    /// <summary>Couleurs de la bande de titre, des numéros et du fond du bloc.</summary>
    public CallPopupCard(double width, double height, Color background, Color accent, string fontName,
        AutoAdjustFontSizeTextBlock sentence)
    {
        // Card sized from the given width and height. For 400×300: padding round(300×0.05) = 15,
        // inner area 370×270, band round(270×0.16) = 43, sentence round(270×0.24) = 65, call zone
        // 270−43−65 = 162, corner radius min(32, round(270×0.06)) = 16.
        ArgumentNullException.ThrowIfNull(sentence);

        Width = width;
        Height = height;
        Background = Brushes.Transparent;
        HorizontalAlignment = HorizontalAlignment.Center;
        VerticalAlignment = VerticalAlignment.Center;

        double ceiling = Math.Round(Math.Min(width, height) * Margin);
        Padding = new Thickness(ceiling);

        // Floored at 1 so that a card smaller than twice its margin still has a positive inner
        // size.
        double innerWidth = Math.Max(1, width - 2 * ceiling);
        double innerHeight = Math.Max(1, height - 2 * ceiling);
        _innerWidth = innerWidth;
        _bandHeight = Math.Round(innerHeight * BandRatio);
        double sentenceHeight = Math.Round(innerHeight * SentenceRatio);
        _sentenceHeight = sentenceHeight;
        // Floored at 1, since band and sentence can take the whole inner height after rounding.
        _callsHeight = Math.Max(1, innerHeight - _bandHeight - sentenceHeight);

        _background = new SolidColorBrush(background);
        _accent = new SolidColorBrush(accent);
        _font = FontFamilyResolver.Resolve(fontName);

        double cornerRadius = Math.Min(RadiusCeiling, Math.Round(Math.Min(innerWidth, innerHeight) * RadiusRatio));

        var bandContent = new Grid { Margin = new Thickness(innerWidth * BandSideMarginRatio, 0) };
        _bandContent = bandContent;
        _band = new Border
        {
            Background = _accent, Height = _bandHeight,
            CornerRadius = new CornerRadius(cornerRadius, cornerRadius, 0, 0),
            Child = bandContent
        };

        // Scaled around its centre by the pulse animation, independently of the card's entrance
        // scale.
        _calls = new Grid
        {
            Margin = new Thickness(innerWidth * CallsSideMarginRatio,
                innerHeight * CallsVerticalMarginRatio),
            RenderTransform = _callsScale, RenderTransformOrigin = RelativePoint.Center
        };

        _sentence = sentence;
        // The sentence is sized from this card's inner area, so the text block passed in is
        // adjusted here.
        sentence.MaxWidth = innerWidth * SentenceSideRatio;
        sentence.MaxHeight = sentenceHeight;
        sentence.Opacity = SentenceOpacity;

        var layout = new Grid();
        layout.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
        layout.RowDefinitions.Add(new RowDefinition(GridLength.Star));
        // Fixed pixel height. SetCalls sets it to 0 when the sentence is hidden.
        layout.RowDefinitions.Add(new RowDefinition(sentenceHeight, GridUnitType.Pixel));
        _layout = layout;
        Grid.SetRow(_band, 0);
        Grid.SetRow(_calls, 1);
        Grid.SetRow(sentence, 2);
        layout.Children.Add(_band);
        layout.Children.Add(_calls);
        layout.Children.Add(sentence);

        // ClipToBounds keeps the band's square lower corners and the pulsing lines inside the
        // rounded card.
        var card = new Border
        {
            Background = _background, CornerRadius = new CornerRadius(cornerRadius),
            ClipToBounds = true, RenderTransform = _cardScale, RenderTransformOrigin = RelativePoint.Center,
            BoxShadow = new BoxShadows(new BoxShadow
            {
                OffsetY = Math.Round(ceiling * ShadowRatio), Blur = ceiling,
                Color = Color.FromArgb(ShadowAlpha, 0, 0, 0)
            }),
            Child = layout
        };
        _card = card;
        Child = card;
    }

    public static readonly TimeSpan EntranceDuration = TimeSpan.FromMilliseconds(280);
    public static readonly TimeSpan PulseHalfPeriod = TimeSpan.FromMilliseconds(450);

    /// <summary>Nombre d'itérations du rebond des lignes d'appel.</summary>
    public const int PulseIterations = 4;
    /// <summary>Nombre maximal d'annonces affichées ; au-delà, les plus anciennes disparaissent.</summary>
    public const int MaxCalls = 3;
    /// <summary>Marge de la Border par rapport à son support, fraction du plus petit côté.</summary>
    private const double Margin = 0.05;
    private const double BandRatio = 0.16;
    private const double SentenceRatio = 0.24;
    /// <summary>Marge latérale de la bande et des numéros, fraction de la largeur intérieure.</summary>
    private const double BandSideMarginRatio = 0.05;
    private const double CallsSideMarginRatio = 0.05;
    /// <summary>Marge verticale des lignes d'appel, fraction de la hauteur intérieure.</summary>
    private const double CallsVerticalMarginRatio = 0.02;
    /// <summary>Largeur max de la phrase, fraction de la largeur de la ligne intérieure.</summary>
    private const double SentenceSideRatio = 0.9;
    private const double RadiusRatio = 0.06;
    private const double RadiusCeiling = 32;
    /// <summary>Ombre portée, fraction de la marge.</summary>
    private const double ShadowRatio = 0.35;
    private const byte ShadowAlpha = 89;
    private const double SentenceOpacity = 0.85;

    private const double EntranceScale = 0.94;
    private const double PulseScale = 1.05;

    private readonly Border _card;
    private readonly Border _band;
    private readonly Grid _bandContent;
    private readonly Grid _calls;
    private readonly AutoAdjustFontSizeTextBlock _sentence;
    private readonly ScaleTransform _cardScale = new(1, 1);
    private readonly ScaleTransform _callsScale = new(1, 1);
    private readonly IBrush _background;
    private readonly IBrush _accent;
    private readonly FontFamily _font;
    private readonly double _bandHeight;
    private readonly double _callsHeight;
    private readonly double _sentenceHeight;
    private readonly Grid _layout;
    private readonly double _innerWidth;
    private CancellationTokenSource? _animationCts;

    /// <summary>
    /// Ce qu'affichent les pastilles successives : les <paramref name="displayed"/>
    /// déjà à l'écran puis les <paramref name="newCalls"/> reçus. Un appel
    /// identique déjà présent passe en dernière position ; au-delà de
    /// <see cref="MaxCalls"/> les plus anciens disparaissent.
    /// </summary>
    public static IReadOnlyList<CalledTicketDisplay> MergeCalls(
        IReadOnlyList<CalledTicketDisplay> displayed,
        IReadOnlyList<CalledTicketDisplay> newCalls)
    {
        // Record struct equality compares both NumTicket and Guichet, so only identical pairs
        // count as the same call.
        ArgumentNullException.ThrowIfNull(displayed);
        ArgumentNullException.ThrowIfNull(newCalls);

        var merged = new List<CalledTicketDisplay>(displayed.Count + newCalls.Count);
        foreach (var call in displayed.Concat(newCalls))
        {
            // Remove drops the earlier copy, so a repeated call moves to the end and duplicates
            // inside newCalls collapse. Example with MaxCalls 3: displayed A,B,C and new B,D
            // become A,C,B,D, then C,B,D once the oldest is trimmed.
            merged.Remove(call);
            merged.Add(call);
        }

        if (merged.Count > MaxCalls)
            merged.RemoveRange(0, merged.Count - MaxCalls);
        return merged;
    }

    /// <summary>Remplace le contenu de la bande et des lignes d'appel. La
    /// phrase n'est affichée que pour un appel au plus ; sinon sa hauteur
    /// revient aux lignes d'appel.</summary>
    public void SetCalls(IReadOnlyList<CalledTicketDisplay> calls, string ticketCaption,
        string counterCaption)
    {
        ArgumentNullException.ThrowIfNull(calls);

        BuildBand(ticketCaption, counterCaption);

        // Zero calls also count as one phrase: the sentence stays visible and no call line is
        // built.
        bool onePhrasePerCall = calls.Count <= 1;
        _sentence.IsVisible = onePhrasePerCall;
        _layout.RowDefinitions[2].Height = new GridLength(onePhrasePerCall ? _sentenceHeight : 0, GridUnitType.Pixel);

        // With several calls, the sentence height goes to the lines. Example from 162 and 65:
        // three lines of 227/3 ≈ 75.7 px, font size ≈ 59.
        double zoneHeight = _callsHeight + (onePhrasePerCall ? 0 : _sentenceHeight);

        _calls.Children.Clear();
        _calls.RowDefinitions.Clear();
        // Floored at 1 so that an empty list does not divide by zero.
        int visibleLines = Math.Max(1, calls.Count);
        double lineHeight = zoneHeight / visibleLines;

        for (int i = 0; i < calls.Count; i++)
        {
            _calls.RowDefinitions.Add(new RowDefinition(GridLength.Star));
            var line = BuildCallLine(calls[i], lineHeight);
            Grid.SetRow(line, i);
            _calls.Children.Add(line);
        }
    }

    /// <summary>Première apparition : le bloc monte en fondu, puis les lignes rebondissent.</summary>
    public void PlayEntrance() => StartAnimation(true);

    /// <summary>Redite : le rebond seul, sans jamais remonter l'opacité.</summary>
    public void PlayRecall() => StartAnimation(false);

    private void StartAnimation(bool withAppearance)
    {
        // Cancels any running animation first, so entrance and recall never drive the same
        // transforms at once.
        StopAnimations();
        var cts = new CancellationTokenSource();
        _animationCts = cts;
        // Fire-and-forget. RunAnimationAsync catches its own exceptions, so none is left
        // unobserved.
        _ = RunAnimationAsync(withAppearance, cts.Token);
    }

    /// <summary>Interrompt l'animation en cours s'il y en a une.</summary>
    public void StopAnimations()
    {
        // The field is cleared before Cancel so that a restart triggered during cancellation does
        // not dispose the new source.
        var cts = _animationCts;
        _animationCts = null;
        if (cts is null) return;
        cts.Cancel();
        cts.Dispose();
    }

    private async Task RunAnimationAsync(bool withAppearance, CancellationToken ct)
    {
        try
        {
            if (withAppearance)
            {
                await KeyFrames(EntranceDuration, new CubicEaseOut(), 1,
                    (OpacityProperty, 0d, 1d),
                    (ScaleTransform.ScaleXProperty, EntranceScale, 1d),
                    (ScaleTransform.ScaleYProperty, EntranceScale, 1d)).RunAsync(_card, ct);
                // A cancelled entrance skips the pulse.
                if (ct.IsCancellationRequested) return;
            }

            // Alternate playback over 4 iterations of 450 ms goes up, down, up, down, about 1.8 s
            // in total, and ends back at scale 1.
            await KeyFrames(PulseHalfPeriod, new SineEaseInOut(), PulseIterations,
                (ScaleTransform.ScaleXProperty, 1d, PulseScale),
                (ScaleTransform.ScaleYProperty, 1d, PulseScale)).RunAsync(_calls, ct);
        }
        catch (OperationCanceledException) { }
        catch (Exception ex)
        {
            PlayerErrorHelper.WriteLogError("CallPopupCard.RunAnimationAsync", ex);
        }
    }

    /// <summary>
    /// Builds a two-keyframe animation from and to the given values. With more than one iteration
    /// it alternates direction so that each cycle ends where the next begins.
    /// </summary>
    private static Animation KeyFrames(TimeSpan duration, Easing easing, ulong iterations,
        params (AvaloniaProperty Property, double From, double To)[] values)
    {
        var fromFrame = new KeyFrame { Cue = new Cue(0) };
        var toFrame = new KeyFrame { Cue = new Cue(1) };
        foreach (var (property, from, to) in values)
        {
            fromFrame.Setters.Add(new Setter(property, from));
            toFrame.Setters.Add(new Setter(property, to));
        }

        var animation = new Animation
        {
            Duration = duration, Easing = easing,
            IterationCount = new IterationCount(iterations),
            PlaybackDirection = iterations > 1 ? PlaybackDirection.Alternate : PlaybackDirection.Normal
        };
        animation.Children.Add(fromFrame);
        animation.Children.Add(toFrame);
        return animation;
    }

    private void BuildBand(string ticketCaption, string counterCaption)
    {
        _bandContent.Children.Clear();

        // The counter caption is always added, even when empty.
        bool hasTicketPart = !string.IsNullOrWhiteSpace(ticketCaption);
        if (hasTicketPart)
            _bandContent.Children.Add(BandCaption(ticketCaption, HorizontalAlignment.Left));

        // Seul côté du bandeau : au lieu d'une case dont la moitié resterait
        // vide, l'intitulé se centre entre les deux bords.
        _bandContent.Children.Add(BandCaption(counterCaption,
            hasTicketPart ? HorizontalAlignment.Right : HorizontalAlignment.Center));
    }

    private TextBlock BandCaption(string text, HorizontalAlignment alignment) => new()
    {
        Text = text ?? string.Empty,
        VerticalAlignment = VerticalAlignment.Center,
        HorizontalAlignment = alignment,
        // Couleur du fond du bloc sur la bande couleur accent.
        Foreground = _background,
        FontFamily = _font,
        FontWeight = FontWeight.SemiBold,
        FontSize = Math.Max(8, _bandHeight * CaptionHeightRatio),
        TextTrimming = TextTrimming.CharacterEllipsis,
        MaxWidth = _innerWidth * BandPartWidthRatio
    };

    private Control BuildCallLine(CalledTicketDisplay call, double lineHeight)
    {
        // Floored at 8 px so that very small lines keep readable text. BigText can still shrink it
        // further.
        double fontSize = Math.Max(8, lineHeight * CallFontHeightRatio);

        // Numéro, flèche puis guichet ; guichet seul : toute la ligne lui revient.
        var line = new Grid();
        line.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
        line.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
        line.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));

        // A ticket with no number shows only the counter, spread over all three columns.
        if (string.IsNullOrWhiteSpace(call.NumTicket))
        {
            var lone = BigText(call.Guichet, fontSize, HorizontalAlignment.Center, 1);
            Grid.SetColumnSpan(lone, 3);
            line.Children.Add(lone);
            return line;
        }

        var ticket = BigText(call.NumTicket, fontSize, HorizontalAlignment.Left, 1);
        var separator = BigText(Separator, fontSize, HorizontalAlignment.Center, SeparatorOpacity);
        var counter = BigText(call.Guichet, fontSize, HorizontalAlignment.Right, 1);
        separator.Margin = new Thickness(fontSize * SeparatorMarginRatio, 0);

        Grid.SetColumn(ticket, 0);
        Grid.SetColumn(separator, 1);
        Grid.SetColumn(counter, 2);
        line.Children.Add(ticket);
        line.Children.Add(separator);
        line.Children.Add(counter);
        return line;
    }

    /// <summary>
    /// A DownOnly Viewbox shrinks text too wide for its cell and never enlarges it beyond fontSize.
    /// </summary>
    private Control BigText(string text, double fontSize, HorizontalAlignment alignment, double opacity) =>
        new Viewbox
        {
            HorizontalAlignment = alignment, VerticalAlignment = VerticalAlignment.Center,
            Stretch = Stretch.Uniform, StretchDirection = StretchDirection.DownOnly,
            Child = new TextBlock
            {
                Text = text ?? string.Empty, Foreground = _accent, FontFamily = _font,
                FontWeight = FontWeight.Bold, FontSize = fontSize, Opacity = opacity
            }
        };

    /// <summary>Largeur max d'un intitulé de la bande, fraction de la largeur intérieure.</summary>
    private const double BandPartWidthRatio = 0.42;
    private const double CaptionHeightRatio = 0.45;
    /// <summary>Séparateur ticket/guichet : une flèche unique.</summary>
    private const string Separator = "›";
    private const double SeparatorOpacity = 0.45;
    private const double SeparatorMarginRatio = 0.25;

    private const double CallFontHeightRatio = 0.78;
}
