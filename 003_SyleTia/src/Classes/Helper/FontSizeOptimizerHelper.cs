using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.TextFormatting;
using System;
using System.Collections.Concurrent;
using System.Globalization;

namespace SyleTia.Classes.Helper
{
    public static class FontSizeOptimizerHelper
    {
        public const int SizeChangedMaxIteration = 20;
        public const double SizeChangedMinFontSize = 8;

        // Taille d'origine du controle, memorisee avant la premiere reduction pour
        // pouvoir repartir de cette taille a chaque nouvelle recherche.
        public static readonly AttachedProperty<double> OriginalFontSizeProperty =
            AvaloniaProperty.RegisterAttached<AvaloniaObject, double>(
                "OriginalFontSize",
                typeof(FontSizeOptimizerHelper),
                double.NaN);

        // Memo global : ((texte, typeface, tailleDeDepart, boite) -> taille). Le resultat
        // ne depend QUE de ces entrees (aucune source d'asynchronisme), donc on le met
        // en cache.
        internal const int MemoMaxEntries = 2048;
        /// <summary>
        /// A concurrent dictionary lets calls from several threads read and write the cache without
        /// a lock.
        /// </summary>
        private static readonly ConcurrentDictionary<string, double> _memo = new();

        internal static int MemoCount => _memo.Count;
        internal static void MemoClear() => _memo.Clear();

        /// <summary>
        /// With no settings loaded yet, the cache defaults to on.
        /// </summary>
        private static bool MemoEnabled => SettingsHelper.AppSettings?.FontSizeMemoCache ?? true;

        /// <summary>
        /// Sizes and box dimensions are rounded to 0.1 so sub-pixel jitter between layout passes
        /// still hits the same entry. The current culture is part of the key because shaping and
        /// line breaking can depend on it, and the 0x1f separator keeps text that contains '|' from
        /// colliding with another key.
        /// </summary>
        internal static string BuildMemoKey(string text, Typeface typeface, double startSize,
            double availW, double availH, bool wrap, string metrique = "")
        {
            const char sep = '\x1f';
            return string.Join(sep,
                text,
                typeface.FontFamily?.Name ?? "?",
                (int)typeface.Weight,
                (int)typeface.Style,
                (int)typeface.Stretch,
                wrap ? 1 : 0,
                Math.Round(availW, 1).ToString(CultureInfo.InvariantCulture),
                Math.Round(availH, 1).ToString(CultureInfo.InvariantCulture),
                Math.Round(startSize, 1).ToString(CultureInfo.InvariantCulture),
                CultureInfo.CurrentCulture.Name,
                // A123 : la metrique de rendu fait partie de la cle — deux styles
                // differents ne doivent pas partager la meme taille.
                metrique);
        }

        internal static bool TryMemoGet(string key, out double size)
        {
            size = 0;
            // When caching is switched off in the settings, every call recomputes and nothing is
            // stored, so toggling the setting never serves stale sizes.
            return MemoEnabled && _memo.TryGetValue(key, out size);
        }

        internal static void MemoStore(string key, double size)
        {
            if (!MemoEnabled) return;
            // When the cache is full it is emptied entirely rather than trimmed. Lookups then miss
            // until the cache refills, which costs measurements only and never changes a result.
            if (_memo.Count >= MemoMaxEntries)
                _memo.Clear(); // borne memoire : pas de contrat d'ordre, on repart de zero
            _memo[key] = size;
        }

        public static void ElementOptimizeFontSize(this Control sender)
        {
            if (sender == null) return;

            // Une seule extension pour les deux types de controles.
            if (sender is TextBlock tb)
            {
                // An infinite received size adds no limit, so only the control's own Width/Height
                // or MaxWidth/MaxHeight bound the search.
                OptimizeTextBlockFontSize(tb, new Size(double.PositiveInfinity, double.PositiveInfinity));
                return;
            }

            if (sender is TemplatedControl tc)
            {
                OptimizeTemplatedControlFontSize(tc);
            }
        }

        /// <summary>
        /// Optimise la taille de police d'une TextBlock en tenant compte, en plus de ses
        /// propres Width/Height ou MaxWidth/MaxHeight, de la place recue (largeur x hauteur) :
        /// la plus petite limite valide de chaque dimension est retenue.
        /// </summary>
        public static void OptimizeFontSizeInPlace(TextBlock tb, Size placeRecue)
        {
            if (tb == null) return;
            OptimizeTextBlockFontSize(tb, placeRecue);
        }

        private static void OptimizeTextBlockFontSize(TextBlock tb, Size placeRecue)
        {
            // A117 : la place recue est combinee aux limites propres du controle ; on garde
            // toujours la plus petite des deux, sans hauteur valide il n'y a rien a faire.
            double maxHeight = PlusPetiteLimite(ResolveLimit(tb.Height, tb.MaxHeight), placeRecue.Height);
            // A height is required: without one the text can always grow downward and there is
            // nothing to fit.
            if (!IsValidLimit(maxHeight)) return;

            double maxWidth = PlusPetiteLimite(ResolveLimit(tb.Width, tb.MaxWidth), placeRecue.Width);
            bool widthBounded = IsValidLimit(maxWidth);

            string text = tb.Text;
            // A116 : un libelle ruby arrive avec Text="" et ses glyphes dans Inlines —
            // le traiter comme vide le laissait a sa taille d'origine, et le label
            // debordait apres le layout.
            bool hasInlines = string.IsNullOrEmpty(text) && tb.Inlines is not null && tb.Inlines.Count > 0;
            if (string.IsNullOrEmpty(text) && !hasInlines) return;

            if (hasInlines)
            {
                // Les inlines heritent de TextBlock.FontSize : on ramene donc le bloc
                // a sa taille d'origine puis on rappelle la mesure — re-entrant car le
                // resize re-applique la meme taille, la garde tb.FontSize empeche la
                // boucle SizeChanged.
                OptimizeInlinesFontSize(tb, maxWidth, maxHeight, widthBounded);
                return;
            }

            // The search always starts again from the size remembered before the first reduction.
            // Otherwise each pass would shrink an already shrunk font, and the text could never
            // grow back when the box gets larger.
            ResetFontSize(tb);

            Typeface typeface = new(tb.FontFamily ?? FontFamily.Default, tb.FontStyle, tb.FontWeight, tb.FontStretch);
            // The start size is read after the reset, so it is the original size, and this is the
            // value that goes into the memo key.
            double size = tb.FontSize;

            // RoundLayoutThickness : avec UseLayoutRounding, le TextBlock arrondit sa zone
            // de depart a 1 px pres. On mesure donc la meme boite arrondie, sinon les lignes
            // de glyphes sont decoupees et perdent jusqu'a 1 px de texte sur la derniere ligne.
            Thickness padding = tb.Padding;
            if (tb.UseLayoutRounding)
            {
                try
                {
                    // The padding is rounded the same way the TextBlock rounds its own box, so the
                    // measured text box matches the drawn one.
                    padding = LayoutHelper.RoundLayoutThickness(padding, LayoutHelper.GetLayoutScale(tb));
                }
                catch (Exception ex)
                {
                    // pas de layout en cours — juste le padding brut (une fois par session)
                    if (_troncaturesSignalees.TryAdd("!echelle", 0))
                        Helper.PlayerErrorHelper.WriteLogError("[A117-OPTIM] echelle de layout illisible, padding brut", ex);
                }
            }

            double horizontalPadding = padding.Left + padding.Right;
            double verticalPadding = padding.Top + padding.Bottom;

            // Math.Max(1, ...) keeps the available size positive when the padding is as large as
            // the box, so the ratios stay finite. An unbounded width stays infinite, so it never
            // limits the fit.
            double availW = widthBounded ? Math.Max(1, maxWidth - horizontalPadding) : double.PositiveInfinity;
            double availH = Math.Max(1, maxHeight - verticalPadding);

            // Wrapping only applies with a bounded width; against an infinite width every line is
            // as long as its text.
            bool wraps = widthBounded && tb.TextWrapping != TextWrapping.NoWrap;
            TextWrapping wrapping = wraps ? tb.TextWrapping : TextWrapping.NoWrap;

            // A123 : toutes les proprietes capables de changer le rendu entrent dans le
            // memo et dans le TextLayout — sinon deux styles differents partageraient
            // la meme taille.
            double lineHeight = tb.LineHeight;               // NaN = auto
            double letterSpacing = tb.LetterSpacing;
            FlowDirection flow = tb.FlowDirection;
            FontFeatureCollection features = tb.FontFeatures;
            // Every value here changes the measured size, so each becomes part of the key. This
            // keeps two controls with the same text but a different line height, spacing,
            // direction or font features from sharing one result.
            string metrique = string.Join('\x1f',
                              lineHeight.ToString(CultureInfo.InvariantCulture),
                              letterSpacing.ToString(CultureInfo.InvariantCulture),
                              (int)flow,
                              (int)wrapping,
                              (features == null || features.Count == 0
                                  ? string.Empty
                                  : string.Join(',', features)));

            // memo exact : meme (texte, fonte, taille de depart, boite) -> meme taille.
            // La taille n'est reappliquee que si elle differe.
            string memoKey = BuildMemoKey(text, typeface, size, availW, availH, wraps, metrique);
            if (TryMemoGet(memoKey, out double memoSize))
            {
                // The size is written only when it moves by half a point or more. Setting FontSize
                // relayouts the control, which can raise SizeChanged and call this method again,
                // so an equal write would loop.
                if (Math.Abs(memoSize - tb.FontSize) >= 0.5)
                    tb.FontSize = memoSize;
                return;
            }

            double startOrigine = size;
            int measures = 0;
            (double w, double h) = Mesurer(size);

            if (!Tient(w, h))
            {
                // Estimation proportionnelle : sqrt(ratio de hauteur) si le texte peut se
                // replier sur plusieurs lignes (la hauteur s'ajuste alors par lignes), ratio
                // lineaire en mode no-wrap, puis quelques pas bornes pour converger.
                double suivante = Math.Floor(size * Estimation(w, h));
                // Floor can land on the same size when the estimate is close to 1, for example
                // floor(12 * 0.99) = 11 but floor(12.5 * 0.999) = 12; forcing at least one point
                // down keeps every pass strictly decreasing, so the loop always ends.
                if (suivante >= size) suivante = size - 1;
                size = Math.Max(SizeChangedMinFontSize, suivante);

                // The loop stops at the minimum size even if the text still overflows. In that
                // case VerifierRenduComplet logs the truncation instead of shrinking further.
                for (int i = 0; i < SizeChangedMaxIteration && size > SizeChangedMinFontSize; i++)
                {
                    (double w2, double h2) = Mesurer(size);
                    if (Tient(w2, h2)) break;

                    double suivante2 = Math.Floor(size * Estimation(w2, h2));
                    if (suivante2 >= size) suivante2 = size - 1;   // garantit la progression
                    size = Math.Max(SizeChangedMinFontSize, suivante2);
                }
            }

            // A126 — verification du rendu REEL, separee du calcul : on remesure le resultat
            // avec les bornes qui serviront au dessin et on journalise chaque texte qui
            // serait tronque.
            VerifierRenduComplet(tb, text, typeface, size, availW, availH, wrapping,
                                 lineHeight, letterSpacing, flow, features);

            MemoStore(memoKey, size);
            PlayerErrorHelper.WriteLogInfo(string.Format(CultureInfo.InvariantCulture,
                "[A117-OPTIM] memo=MISS mesures={0} taille={1:0}->{2:0} texte={3}c boite={4:0}x{5:0} wrap={6} mode={7}",
                measures, startOrigine, size, text.Length, availW, availH, wraps, wrapping));

            // Apply final only if changed (avoids re-triggering SizeChanged)
            if (Math.Abs(size - tb.FontSize) >= 0.5)
                tb.FontSize = size;

            (double w, double h) Mesurer(double sz)
            {
                // This counts only the layouts built on a cache miss and is reported in the log
                // line below.
                measures++;
                using TextLayout layout = new TextLayout(text, typeface, sz, Brushes.Black,
                    TextAlignment.Left, wrapping, null, null, flow,
                    wraps ? availW : double.PositiveInfinity, double.PositiveInfinity,
                    lineHeight, letterSpacing, 0, features);
                return (layout.Width, layout.Height);
            }

            bool Tient(double largeur, double hauteur) =>
                hauteur <= availH && (!widthBounded || largeur <= availW);

            double Estimation(double largeur, double hauteur)
            {
                // Math.Max(..., 1) keeps the division finite when the measured height is zero.
                double ratioH = hauteur <= availH ? 1 : availH / Math.Max(hauteur, 1);
                double ratioW = !widthBounded || largeur <= availW ? 1 : availW / Math.Max(largeur, 1);
                // The stricter dimension wins. A width overflow is taken linearly even when
                // wrapping, because a single word that cannot wrap shrinks only in proportion to
                // the size.
                return Math.Min(wraps ? Math.Sqrt(ratioH) : ratioH, ratioW);
            }
        }

        /// <summary>
        /// TextBlock a contenu Inlines. On mesure via Measure en-place sur l'element
        /// reel (qui herite de son parent donc reflete exactement le rendu). On
        /// decremente FontSize par racine(ratio) tant que la mesure depasse la boite.
        /// </summary>
        private static void OptimizeInlinesFontSize(TextBlock tb, double maxWidth, double maxHeight, bool widthBounded)
        {
            // A116 : hors de l'arbre visuel, aucune mesure fiable n'est possible.
            if (TopLevel.GetTopLevel(tb) == null) return;
            ResetFontSize(tb);

            // Sans borne infinie on ne mesurerait JAMAIS que maxWidth par maxHeight
            // et on n'aurait pas de quoi detecter le debordement.
            double parentMaxWidth = tb.MaxWidth;
            double parentMaxHeight = tb.MaxHeight;
            // The control's own MaxWidth and MaxHeight would clamp DesiredSize to the box, so an
            // overflow could never be seen. They are lifted for the search and restored in the
            // finally block, even if a measure throws.
            tb.MaxWidth = double.PositiveInfinity;
            tb.MaxHeight = double.PositiveInfinity;
            double parentHeight = tb.Height;
            tb.Height = double.NaN;
            try
            {
                double availW = widthBounded ? maxWidth : double.PositiveInfinity;

                void Mesurer()
                {
                    tb.InvalidateMeasure();
                    tb.Measure(new Size(availW, double.PositiveInfinity));
                }

                Mesurer();

                int tentatives = 0;
                while (Deborde() && tb.FontSize > SizeChangedMinFontSize && tentatives < SizeChangedMaxIteration)
                {
                    // The square root is used for both dimensions, because the inline content
                    // wraps the same way the plain text does; for example, ratio 0.49 gives 0.7.
                    double suivante = Math.Floor(tb.FontSize * Math.Sqrt(Ratio()));
                    if (suivante >= tb.FontSize) suivante = tb.FontSize - 1;
                    tb.FontSize = Math.Max(SizeChangedMinFontSize, suivante);
                    Mesurer();
                    tentatives++;
                }

                // A126 : le label deborde encore apres la recherche — on le journalise
                // une fois par situation au lieu de perdre du texte en silence.
                if (Deborde())
                {
                    // The key uses the control name, size and box, not the text, because inline
                    // content has no single string to identify it.
                    string cle = "inlines|" + ((tb as Avalonia.StyledElement)?.Name ?? tb.GetType().Name) +
                                 "|" + tb.FontSize.ToString("0.#", CultureInfo.InvariantCulture) +
                                 "|" + maxWidth.ToString("0.#", CultureInfo.InvariantCulture) +
                                 "|" + maxHeight.ToString("0.#", CultureInfo.InvariantCulture);
                    if (_troncaturesSignalees.TryAdd(cle, 0))
                    {
                        // _troncaturesSignalees est un pur tampon de dedup inter-thread :
                        // le borner a la longueur du cache principal suffit.
                        if (_troncaturesSignalees.Count > MemoMaxEntries)
                            _troncaturesSignalees.Clear();

                        PlayerErrorHelper.WriteLogInfo(string.Format(CultureInfo.InvariantCulture,
                            "[TEXTE-TRONQUE] inlines : {0:0}x{1:0} demandes pour {2:0}x{3:0} disponibles a taille={4:0} — du texte sera PERDU. controle={5}",
                            tb.DesiredSize.Width, tb.DesiredSize.Height,
                            maxWidth, maxHeight, tb.FontSize,
                            (tb as Avalonia.StyledElement)?.Name ?? tb.GetType().Name));
                    }
                }
                bool Deborde() =>
                    tb.DesiredSize.Height > maxHeight ||
                    (widthBounded && tb.DesiredSize.Width > maxWidth);

                double Ratio() =>
                    Math.Min(tb.DesiredSize.Height > maxHeight ? maxHeight / Math.Max(tb.DesiredSize.Height, 1) : 1,
                             widthBounded && tb.DesiredSize.Width > maxWidth ? maxWidth / Math.Max(tb.DesiredSize.Width, 1) : 1);
            }
            finally
            {
                tb.MaxWidth = parentMaxWidth;
                tb.MaxHeight = parentMaxHeight;
                tb.Height = parentHeight;
                // Le Measure a ete fait avec MaxWidth infini : on force une nouvelle mesure
                // a la boite reelle pour ne pas garder la mesure de l'etape intermediaire.
                tb.InvalidateMeasure();
            }
        }

        // A126 : cles deja journalisees en tronque — la meme situation peut se repeter a
        // chaque passe de layout, le rapport doit rester EXPLOITABLE (une ligne par
        // situation, pas un fichier illisible). Statique, donc borne avec une purge.
        private static readonly ConcurrentDictionary<string, byte> _troncaturesSignalees = new();

        private static void VerifierRenduComplet(TextBlock tb, string text, Typeface typeface, double size,
            double availW, double availH, TextWrapping wrapping,
            double lineHeight, double letterSpacing, FlowDirection flow, FontFeatureCollection features)
        {
            try
            {
                bool wraps = wrapping != TextWrapping.NoWrap;
                double iw = wraps ? availW : double.PositiveInfinity;

                // Mesure complete : sans limite de hauteur ni de nombre de lignes.
                using TextLayout measured = new TextLayout(text, typeface, size, Brushes.Black,
                    TextAlignment.Left, wrapping, null, null, flow, iw, double.PositiveInfinity,
                    lineHeight, letterSpacing, 0, features);

                // Mesure du rendu : avec le rognage, la hauteur et le nombre de lignes
                // que le TextBlock applique au dessin.
                using TextLayout drawn = new TextLayout(text, typeface, size, Brushes.Black,
                    TextAlignment.Left, wrapping, tb.TextTrimming, null, flow, iw, availH,
                    lineHeight, letterSpacing, tb.MaxLines, features);

                int measuredLines = measured.TextLines.Count;
                int drawnLines = drawn.TextLines.Count;
                // ROGNAGE HORIZONTAL : en mode retour a la ligne, un mot plus large que la
                // boite depasse et sera coupe en bord de boite.
                bool trop_large = wraps && measured.Width > availW + 0.5;
                // This returns when every measured line is drawn and no word is wider than the
                // box.
                if (drawnLines >= measuredLines && !trop_large) return;

                // Une seule trace par situation.
                string cle = text + "|" + size.ToString("0.#", CultureInfo.InvariantCulture) +
                             "|" + availW.ToString("0.#", CultureInfo.InvariantCulture) +
                             "|" + availH.ToString("0.#", CultureInfo.InvariantCulture);
                // TryAdd both checks and records the key atomically, so concurrent layout passes
                // log one situation only once.
                if (!_troncaturesSignalees.TryAdd(cle, 0)) return;
                if (_troncaturesSignalees.Count > MemoMaxEntries)
                    _troncaturesSignalees.Clear(); // borne memoire identique : rien d'ordonne a vider

                PlayerErrorHelper.WriteLogInfo(string.Format(CultureInfo.InvariantCulture,
                    (trop_large
                        ? "[TEXTE-TRONQUE] largeur {12:0} pour {3:0} disponibles : un mot deborde et sera ROGNE. "
                        : "[TEXTE-TRONQUE] {0} ligne(s) sur {1} seront affichees — du texte sera PERDU sans ellipse. ") +
                    "taille={2:0} boite={3:0}x{4:0} wrap={5} lineHeight={6} letterSpacing={7} maxLines={8} controle={9} texte={10}c debut=\"{11}\"",
                    drawnLines, measuredLines,
                    size,
                    availW, availH,
                    wraps,
                    // NaN = auto
                    double.IsNaN(lineHeight) ? "auto" : lineHeight.ToString("0.##", CultureInfo.InvariantCulture),
                    letterSpacing, tb.MaxLines,
                    (tb as Avalonia.StyledElement)?.Name ?? tb.GetType().Name,
                    text.Length,
                    text.Length > 40 ? text.Substring(0, 40) : text,
                    measured.Width));
            }
            catch (Exception ex)
            {
                // la verification ne doit JAMAIS faire tomber le layout : on signale
                // l'echec une fois par session.
                if (_troncaturesSignalees.TryAdd("!erreur", 0))
                    Helper.PlayerErrorHelper.WriteLogError("[TEXTE-TRONQUE] verification impossible", ex);
            }
        }

        private static void OptimizeTemplatedControlFontSize(TemplatedControl tc)
        {
            double maxHeight = ResolveLimit(tc.Height, tc.MaxHeight);
            if (!IsValidLimit(maxHeight)) return;

            double maxWidth = ResolveLimit(tc.Width, tc.MaxWidth);
            // A missing width becomes infinite, so the control is measured in one line at its
            // natural width and only height is fitted.
            maxWidth = IsValidLimit(maxWidth) ? maxWidth : double.PositiveInfinity;

            ResetFontSize(tc);

            double parentMaxWidth = tc.MaxWidth;
            double parentMaxHeight = tc.MaxHeight;
            tc.MaxWidth = double.PositiveInfinity;
            tc.MaxHeight = double.PositiveInfinity;
            double parentHeight = tc.Height;
            tc.Height = double.NaN;

            try
            {
                Size available = new(maxWidth, double.PositiveInfinity);
                tc.Measure(available);

                int guard = 0;
                while (tc.DesiredSize.Height > maxHeight &&
                       tc.FontSize > SizeChangedMinFontSize &&
                       guard < SizeChangedMaxIteration)
                {
                    // Only the height is checked here; a width overflow of a templated control
                    // does not shrink it. DesiredSize.Height is greater than maxHeight inside the
                    // loop, so the division is safe.
                    double suivante = Math.Floor(tc.FontSize * Math.Sqrt(maxHeight / tc.DesiredSize.Height));
                    if (suivante >= tc.FontSize) suivante = tc.FontSize - 1;
                    tc.FontSize = Math.Max(SizeChangedMinFontSize, suivante);

                    tc.InvalidateMeasure();
                    tc.Measure(available);
                    guard++;
                }
            }
            finally
            {
                // The limits are restored even if Measure throws, so the control never keeps
                // infinite limits.
                tc.MaxWidth = parentMaxWidth;
                tc.MaxHeight = parentMaxHeight;
                tc.Height = parentHeight;
            }
        }

        /// <summary>
        /// Test de fumee programmatique sans dependre de SizeChanged : retourne la
        /// taille de police que l'algorithme calculerait pour un texte
        /// <paramref name="text"/> sur une seule ligne avec la fonte donnee, dans une
        /// largeur maxWidth.
        /// </summary>
        public static double CalcFontSizeForWidth(string text, FontFamily fontFamily, FontWeight fontWeight,
                                                  double startSize, double maxWidth)
        {
            if (string.IsNullOrEmpty(text) || fontFamily == null) return startSize;
            // A start size that is not usable returns the minimum size instead of measuring with
            // it.
            if (startSize <= 0 || double.IsInfinity(startSize) || double.IsNaN(startSize)) return SizeChangedMinFontSize;
            // Without a valid width there is nothing to fit and the start size is returned
            // unchanged.
            if (!IsValidLimit(maxWidth)) return startSize;

            Typeface typeface = new(fontFamily, FontStyle.Normal, fontWeight, FontStretch.Normal);

            double MeasureWidth(double sz)
            {
                using TextLayout layout = new(
                    text, typeface, sz, Brushes.Black,
                    Avalonia.Media.TextAlignment.Left, Avalonia.Media.TextWrapping.NoWrap, null, null,
                    Avalonia.Media.FlowDirection.LeftToRight, double.PositiveInfinity);
                return layout.Width;
            }

            double size = startSize;
            // memo : cle a largeur bornee et hauteur non bornee
            string memoKey = BuildMemoKey(text, typeface, startSize, maxWidth, double.PositiveInfinity, false);
            if (TryMemoGet(memoKey, out double memoSize)) return memoSize;

            double width = MeasureWidth(size);

            // une mesure + reduction proportionnelle bornee, puis quelques pas d'affinement
            if (width > maxWidth && width > 0)
            {
                double suivante = Math.Floor(size * (maxWidth / width));
                if (suivante >= size) suivante = size - 1;
                size = Math.Max(SizeChangedMinFontSize, suivante);
                // Refinement here is limited to 15 extra measures, fewer than the box search
                // allows.
                for (int i = 0; i < 15 && size > SizeChangedMinFontSize; i++)
                {
                    double w = MeasureWidth(size);
                    // A width of zero means nothing visible to measure; stopping avoids dividing
                    // by it.
                    if (w <= maxWidth || w <= 0) break;
                    double suivante2 = Math.Floor(size * (maxWidth / w));
                    if (suivante2 >= size) suivante2 = size - 1;
                    size = Math.Max(SizeChangedMinFontSize, suivante2);
                }
            }
            MemoStore(memoKey, size);
            return size;
        }

        public static double CalcFontSizeForBox(string text, FontFamily fontFamily, FontWeight fontWeight,
                                                double startSize, double maxWidth, double maxHeight, bool wrap)
        {
            if (string.IsNullOrEmpty(text) || fontFamily == null) return startSize;
            if (startSize <= 0 || double.IsInfinity(startSize) || double.IsNaN(startSize)) return SizeChangedMinFontSize;

            bool widthBounded = IsValidLimit(maxWidth);
            bool heightBounded = IsValidLimit(maxHeight);
            // With neither dimension bounded, any size fits, so the start size is returned as is.
            if (!widthBounded && !heightBounded) return startSize;

            Typeface typeface = new(fontFamily, FontStyle.Normal, fontWeight, FontStretch.Normal);

            double size = startSize;
            string memoKey = BuildMemoKey(text, typeface, startSize, maxWidth, maxHeight, wrap);
            if (TryMemoGet(memoKey, out double memoSize)) return memoSize;

            // The memo key keeps the requested wrap flag while the layout drops wrapping for an
            // unbounded width. The key still differs, because the width in the key is then
            // infinite or invalid.
            bool wrapping = wrap && widthBounded;   // sans largeur, pas de retour a la ligne possible

            (double w, double h) Mesurer(double sz)
            {
                using TextLayout layout = new(
                    text, typeface, sz, Brushes.Black,
                    Avalonia.Media.TextAlignment.Left, wrapping ? Avalonia.Media.TextWrapping.Wrap : Avalonia.Media.TextWrapping.NoWrap, null, null,
                    Avalonia.Media.FlowDirection.LeftToRight, wrapping ? maxWidth : double.PositiveInfinity);
                return (layout.Width, layout.Height);
            }

            bool Tient(double w, double h) =>
                (!heightBounded || h <= maxHeight) && (!widthBounded || w <= maxWidth);

            double Ratio(double w, double h) =>
                Math.Min(
                    heightBounded && h > maxHeight ? maxHeight / Math.Max(h, 1) : 1,
                    widthBounded && w > maxWidth ? maxWidth / Math.Max(w, 1) : 1);

            (double w, double h) = Mesurer(size);

            // une mesure + reduction proportionnelle bornee puis quelques
            // pas d'affinement
            if (!Tient(w, h))
            {
                double ratio = Ratio(w, h);
                if (ratio < 1)
                {
                    double suivante = Math.Floor(size * (wrapping ? Math.Sqrt(ratio) : ratio));
                    if (suivante >= size) suivante = size - 1;
                    size = Math.Max(SizeChangedMinFontSize, suivante);
                    for (int i = 0; i < SizeChangedMaxIteration && size > SizeChangedMinFontSize; i++)
                    {
                        (double w2, double h2) = Mesurer(size);
                        if (Tient(w2, h2)) break;
                        double ratio2 = Ratio(w2, h2);
                        // A ratio of 1 or more means the text already fits in both bounded
                        // dimensions, so shrinking stops instead of forcing the one-point step
                        // down.
                        if (ratio2 >= 1) break;
                        double suivante2 = Math.Floor(size * (wrapping ? Math.Sqrt(ratio2) : ratio2));
                        if (suivante2 >= size) suivante2 = size - 1;
                        size = Math.Max(SizeChangedMinFontSize, suivante2);
                    }
                }
            }

            MemoStore(memoKey, size);
            return size;
        }

        /// <summary>
        /// Limite effective d'une dimension pour la recherche de taille : Width/Height
        /// s'ils sont valides, sinon MaxWidth/MaxHeight en fallback.
        /// </summary>
        private static double ResolveLimit(double primary, double fallback)
        {
            // Zero or negative sizes count as unset, like NaN or infinity, so MaxWidth or
            // MaxHeight is used instead.
            if (primary > 0 && !double.IsInfinity(primary) && !double.IsNaN(primary))
                return primary;
            return fallback;
        }

        /// <summary>
        /// La plus petite des deux limites valides. Utiliser toujours MIN force la recherche
        /// a cadrer avec la contrainte la plus stricte, dans les deux ordres d'arrivee.
        /// </summary>
        internal static double PlusPetiteLimite(double limite, double place)
        {
            // An invalid value on either side is ignored, so a missing received size never
            // overrides the control's own limit. If both are invalid the result stays invalid and
            // the caller stops.
            if (!IsValidLimit(place)) return limite;
            if (!IsValidLimit(limite)) return place;
            return Math.Min(limite, place);
        }

        private static bool IsValidLimit(double v)
        {
            return !double.IsInfinity(v) && !double.IsNaN(v) && v > 0;
        }

        private static void ResetFontSize(AvaloniaObject element)
        {
            double current = GetCurrentFontSize(element);
            // Elements that are neither a TextBlock nor a TemplatedControl report -1 and are left
            // untouched.
            if (current <= 0) return;

            double original = element.GetValue(OriginalFontSizeProperty);
            // On the first call the current size is recorded as the original and nothing changes,
            // because the control is still at that size.
            if (double.IsNaN(original))
            {
                element.SetValue(OriginalFontSizeProperty, current);
                return;
            }

            // The half-point threshold matches the other writes, so a restore that changes nothing
            // does not trigger a relayout.
            if (Math.Abs(original - current) >= 0.5)
                SetFontSize(element, original);
        }

        private static double GetCurrentFontSize(AvaloniaObject element)
            => element switch
            {
                TextBlock textBlock => textBlock.FontSize,
                TemplatedControl templated => templated.FontSize,
                _ => -1
            };

        private static void SetFontSize(AvaloniaObject element, double size)
        {
            switch (element)
            {
                case TextBlock textBlock:
                    textBlock.FontSize = size;
                    break;
                case TemplatedControl templated:
                    templated.FontSize = size;
                    break;
            }
        }
    }
}
