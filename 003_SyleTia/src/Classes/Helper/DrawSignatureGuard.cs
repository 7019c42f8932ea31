using SyleTia.Classes.Diagnostics;

namespace SyleTia.Classes.Helper
{
    /// <summary>
    /// Garde anti-redessin inutile d'un widget : retient la signature du contenu du dernier dessin
    /// réussi, et signale qu'un nouveau dessin peut être sauté quand la signature n'a pas changé.
    /// La signature n'est retenue qu'après un dessin complet (<see cref="OnDrawSucceeded"/>) : un
    /// dessin en échec est donc retenté au rafraîchissement suivant.
    /// </summary>
    public sealed class DrawSignatureGuard
    {
        private readonly string _tag;
        private readonly object _lock = new object();
        private string _lastSignature;
        private int _skipped;

        /// <param name="tag">Préfixe des lignes de diagnostic, ex. "[METEO]".</param>
        public DrawSignatureGuard(string tag)
        {
            _tag = tag ?? string.Empty;
        }

        /// <summary>
        /// Vrai si <paramref name="signature"/> est celle du dernier dessin réussi : le dessin peut
        /// être sauté. <paramref name="name"/> ne sert qu'au diagnostic.
        /// </summary>
        public bool ShouldSkipDraw(string signature, string name)
        {
            bool skip;
            int skipped;
            lock (_lock)
            {
                skip = signature != null && _lastSignature != null && string.Equals(signature, _lastSignature, System.StringComparison.Ordinal);
                skipped = skip ? ++_skipped : _skipped;
            }
            if (UiDiag.Enabled)
            {
                UiDiag.Log(skip
                    ? $"{_tag} {name} : contenu inchangé, redessin sauté (#{skipped})"
                    : $"{_tag} {name} : contenu changé, redessin (len={signature?.Length ?? 0})");
            }
            return skip;
        }

        /// <summary>Retient la signature du dessin qui vient d'aboutir.</summary>
        public void OnDrawSucceeded(string signature)
        {
            lock (_lock)
            {
                _lastSignature = signature;
            }
        }

        /// <summary>Oublie la signature (widget détruit ou vidé) : le prochain dessin aura lieu.</summary>
        public void Reset()
        {
            lock (_lock)
            {
                _lastSignature = null;
                _skipped = 0;
            }
        }
    }
}
