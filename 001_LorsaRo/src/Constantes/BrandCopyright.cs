using System;
using System.Globalization;

namespace LorsaRo.Constantes
{
    // Mention de marque (copyright) affichee sur les supports publics (banniere RDV,
    // page de partage) et reprise par les manuels d'exploitation.
    //
    // La mention est un label commercial, pas du texte juridique (le droit d'auteur
    // dure toute la vie de l'auteur plus 70 ans) : aucune date n'a de valeur didactique.
    // Un millesime code (BirthYear/FirstYear des modeles d'agenda) n'etait conforme que
    // si le developpeur pensait a l'y remettre chaque annee ; la cloture est donc calculee
    // a partir de l'horloge.
    public static class BrandCopyright
    {
        /// <summary>
        /// Start year of the notice range.
        /// </summary>
        public const int FirstYear = 2011;
        public const string Owner = "Soldezo";

        /// <summary>Mention courante, recalculee a chaque appel : "© Soldezo 2011–YYYY".</summary>
        public static string Notice { get { return NoticeFor(DateTime.Now.Year); } }

        /// <summary>
        /// Builds the notice for a given year, which makes it testable without the clock.
        /// </summary>
        public static string NoticeFor(int currentYear)
        {
            // A non-breaking space keeps the symbol and the name on the same line.
            string mention = "©\u00A0Soldezo " + FirstYear.ToString(CultureInfo.InvariantCulture);
            // A year at or before FirstYear gives the single year with no range; a later year
            // gives the first year, an en dash, then that year.
            return currentYear <= FirstYear
                ? mention
                : mention + "–" + currentYear.ToString(CultureInfo.InvariantCulture);
        }
    }
}
