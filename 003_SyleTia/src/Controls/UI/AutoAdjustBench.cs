using System.Collections.Generic;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Shapes;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.TextFormatting;

namespace SyleTia.Controls.UI;

/// <summary>
/// Banc de vérité pour <see cref="AutoAdjustFontSizeTextBlock"/>.
///
/// Le problème c'est que « si le composant fonctionne bien » ne se mesure pas à l'œil dans le
/// rendu global : la fenêtre d'appel, par exemple, ne laisse jamais voir le défaut (elle borne
/// ses zones) alors que la donnée est bien calculée plus grande que le cadre.
///
/// Le banc isole donc un cas à la fois (texte réel notifié par l'appel, dimensions, wrap,
/// marges, bordure, présence ou non de limites posées sur le contrôle) puis juge le résultat
/// sur trois faits mesurés, pas sur une impression :
///   – le rendu entier tient dans les bornes déclarées ;
///   – des caractères ont quand même été perdus ;
///   – un mot a été coupé au milieu.
///
/// Volontairement sans dépendance de test framework : c'est une galerie, avec le texte
/// notifié par l'appel affiché à côté de chaque valeur calculée.
/// </summary>
public static class AutoAdjustBench
{
    /// <remarks>Un record suffit : la galerie le lit, ne le mute jamais, et l'égalité par
    /// valeur permet de comparer deux cas (régression entre deux passes).</remarks>
    public sealed record Cas(
        string Id,
        string Titre,
        string Texte,
        double Largeur,
        double Hauteur,
        double Police,
        TextWrapping Wrap,
        double Marge = 0,
        double Padding = 0,
        double Bordure = 0,
        bool LimitesSurLeControle = true,
        bool Gras = false,
        bool AttenduComplet = true);

    public sealed record Verdict(
        bool Complet,
        bool DansLaPlace,
        bool MotCoupe,
        double PoliceFinale,
        int Lignes)
    {
        /// <summary>
        /// A split word is reported but does not fail the case.
        /// </summary>
        public bool Ok => Complet && DansLaPlace;
    }

    public static IReadOnlyList<Cas> Catalogue { get; } = new List<Cas>
    {
        new("appel-carte",
            "Fenêtre d'appel : ligne de grille = MaxHeight, marge 5 (A-AVA-327)",
            "Le ticket 001 est attendu au guichet Guichet SF 1.",
            1000, 117, 50, TextWrapping.Wrap, Marge: 5),
        new("parent-etroit",
            "Sans MaxWidth, parent étroit : le texte revient à la ligne au rendu (A-AVA-327)",
            "Le ticket 001 est attendu au guichet Guichet SF 1.",
            400, 70, 50, TextWrapping.Wrap, LimitesSurLeControle: false),
        new("bordure",
            "Bordure de 6 autour du texte, limites = cadre extérieur",
            "Merci de patienter, un conseiller va vous recevoir.",
            500, 90, 40, TextWrapping.Wrap, Padding: 4, Bordure: 6),
        new("padding-rdv",
            "Padding 5, deux lignes à ras bord (A-AVA-183)",
            "Confirmation de rendez-vous : Saisissez votre numéro de confirmation RDV.",
            720, 66.5, 40, TextWrapping.WrapWithOverflow, Padding: 5),
        new("mot-insecable",
            "Bouton de tâche, mot plus large que le bouton (A-AVA-205)",
            "Renouvellement abonnement",
            130, 138, 20, TextWrapping.WrapWithOverflow, Gras: true),
        new("gras",
            "Texte avec partie en gras, via les inlines (A-AVA-184)",
            "Votre numéro : <b>A042</b> — présentez-vous au guichet 3",
            360, 60, 36, TextWrapping.Wrap, Marge: 2, Gras: true),
        new("mot-long-wrap",
            "Mode Wrap, mot plus large que la boîte : coupé au milieu (comportement actuel, signalé)",
            "Personalausweisangelegenheiten",
            200, 120, 40, TextWrapping.Wrap),
        new("court",
            "Contre-épreuve : texte court, place large — police inchangée",
            "Bienvenue",
            600, 200, 30, TextWrapping.Wrap, Marge: 5),
        new("plancher",
            "Texte trop long pour la boîte même au plancher de police (perte attendue, signalée au journal)",
            "Ce message est volontairement beaucoup trop long pour tenir dans une boîte aussi petite, même avec la plus petite police autorisée par l'outil, il sera donc tronqué.",
            120, 30, 30, TextWrapping.Wrap, Padding: 0,
            AttenduComplet: false),
    };

    /// <summary>Construit la boîte de test du cas, posée dans un cadre aux dimensions
    /// déclarées du cas.</summary>
    public static (Control Vue, AutoAdjustFontSizeTextBlock TextBlock) Construire(Cas cas)
    {
        // With trimming off, lost characters stay missing from the line lengths and are not
        // replaced by an ellipsis. That keeps the completeness count honest.
        AutoAdjustFontSizeTextBlock tb = new()
        {
            Text = cas.Texte,
            FontSize = cas.Police,
            TextWrapping = cas.Wrap,
            TextTrimming = TextTrimming.None,
            Margin = new Thickness(cas.Marge),
            Padding = new Thickness(cas.Padding),
            VerticalAlignment = VerticalAlignment.Center,
            HorizontalAlignment = HorizontalAlignment.Stretch,
            TextAlignment = TextAlignment.Center,
            ToBold = cas.Gras,
            OptimizeFontSize = true // le plancher d'autodimensionnement, comme en conditions d'usage
        };
        // When this is false, nothing bounds the control except the frame. That reproduces a
        // narrow parent, where the text wraps only at render time.
        if (cas.LimitesSurLeControle)
        {
            tb.MaxWidth = cas.Largeur;
            tb.MaxHeight = cas.Hauteur;
        }

        // Whatever goes into the frame is either the label or its border, and the verdict reads
        // the label in both cases.
        Control cible = tb;
        if (cas.Bordure > 0)
        {
            // The border sits between frame and label, so the limits apply to the outer frame. The
            // label's own Bounds shrink by twice the border thickness on each axis (12 here).
            Border bord = new()
            {
                BorderThickness = new Thickness(cas.Bordure),
                BorderBrush = Brushes.SteelBlue,
                Child = tb
            };
            cible = bord;
        }

        // Grille + cadre déclaré : la géométrie réelle d'un contrôle dans une page AlriTor
        // (MaxWidth/MaxHeight bornés par la ligne de grille, marge 5 réservée, A-AVA-327),
        // pour que « dans l'enveloppe » veuille dire « dans ce que l'on réserve à l'écran ».
        Grid frame = new()
        {
            Width = cas.Largeur,
            Height = cas.Hauteur,
            HorizontalAlignment = HorizontalAlignment.Left,
            VerticalAlignment = VerticalAlignment.Top,
            ClipToBounds = true,
            Children =
            {
                cible,
                new Rectangle
                {
                    Stroke = Brushes.IndianRed,
                    StrokeThickness = 1,
                    StrokeDashArray = new Avalonia.Collections.AvaloniaList<double> { 4, 3 },
                    IsHitTestVisible = false
                }
            }
        };
        // The label is returned separately so Evaluer can read it once the view has been laid out.
        return (frame, tb);
    }

    /// <summary>Lecture mesurée du résultat — la justification du banc.</summary>
    public static Verdict Evaluer(Cas cas, AutoAdjustFontSizeTextBlock tb)
    {
        // The displayed text carries no tags. "Votre numéro : <b>A042</b>" is compared as "Votre
        // numéro : A042", which is seven characters shorter.
        string attendu = TexteSansBalises(cas.Texte);
        TextLayout? layout = tb.TextLayout;
        int recupere = 0;
        int lignes = 0;
        bool motCoupe = false;
        if (layout is not null)
        {
            foreach (TextLine ligne in layout.TextLines)
            {
                // Completeness compares the summed line lengths with the tag-free text length.
                // Trailing spaces kept by each line also count, so it uses >= rather than ==.
                recupere += ligne.Length;
                lignes++;
                // fin is the source index just past this line. For example,
                // "Personalausweisangelegenheiten" broken after "Personalausweis" gives fin = 15,
                // with a letter on each side of the break, so a split word is reported. Only Wrap
                // is checked, and the last line is skipped because it ends at the text length.
                int fin = ligne.FirstTextSourceIndex + ligne.Length;
                // Un mot est coupé au milieu si le wrap a tronqué une ligne alors que les
                // deux lettres encadrant la coupure sont des lettres (`Personalausweis-`).
                if (cas.Wrap == TextWrapping.Wrap && fin > 0 && fin < attendu.Length &&
                    char.IsLetterOrDigit(attendu[fin - 1]) && char.IsLetterOrDigit(attendu[fin]))
                    motCoupe = true;
            }
        }

        // Vérité de rendu, pas de calcul : le texte mis en page, padding compris, doit tenir
        // dans les bornes réellement allouées au contrôle.
        double surPadding = tb.Padding.Left + tb.Padding.Right;
        double surPaddingH = tb.Padding.Top + tb.Padding.Bottom;
        // Both checks need a finished layout pass, since Bounds stays at zero until the control is
        // arranged. A null layout always counts as out of place. TextLayout excludes padding, so
        // it is added back before comparing with Bounds. The 0.5 allows for sub-pixel rounding of
        // the measured lines.
        bool dansLaPlace = layout is not null &&
                           layout.Height + surPaddingH <= tb.Bounds.Height + 0.5 &&
                           layout.Width + surPadding <= tb.Bounds.Width + 0.5;

        return new Verdict(recupere >= attendu.Length, dansLaPlace, motCoupe,
            tb.FontSize, lignes);
    }

    /// <summary>Le gras est saisi via inlines + balises de style : le texte effectivement
    /// montré en est privé, donc la comparaison de complétude se fait sur le contenu sans
    /// les balises.</summary>
    internal static string TexteSansBalises(string texte) =>
        texte.Replace("<b>", string.Empty).Replace("</b>", string.Empty);

    /// <summary>Une ligne lisible pour la galerie : le texte notifié reste affiché tel quel
    /// à l'écran, le commentaire dit si le résultat est conforme (et, si non, pourquoi).</summary>
    public static string Decrire(Cas cas, Verdict v)
    {
        // Lost text takes precedence over overflow when both are true.
        string eta = v.Ok ? "✓ conforme" : !v.Complet ? "✗ TEXTE PERDU" : "✗ DÉBORDE";
        // A failure counts as expected only when the case declares that loss is tolerated.
        if (!v.Ok && !cas.AttenduComplet) eta += " (attendu)";
        if (v.MotCoupe) eta += " — mot coupé au milieu";
        // The invariant culture keeps the decimal point fixed whatever the machine's locale. With
        // "0.#", 50 prints as "50" and 37.5 as "37.5".
        return string.Format(System.Globalization.CultureInfo.InvariantCulture,
            "{0} · police {1:0.#} → {2:0.#} · {3} ligne(s)",
            eta, cas.Police, v.PoliceFinale, v.Lignes);
    }
}
