namespace SyleTia.Classes.Helper
{
    /// <summary>
    /// Mode d'affichage d'une cellule météo, choisi par <see cref="MeteoLayout.ModeFor"/> selon le
    /// ratio hauteur/largeur de la cellule.
    /// </summary>
    public enum MeteoCellMode
    {
        /// <summary>Cellule haute (ratio ≥ <see cref="MeteoLayout.CardMinRatio"/>) : carte, pictogramme au-dessus des textes.</summary>
        Card,
        /// <summary>Cellule intermédiaire : pictogramme à côté des textes.</summary>
        Side,
        /// <summary>Cellule très plate (ratio &lt; <see cref="MeteoLayout.SideMinRatio"/>) : une seule ligne.</summary>
        Row
    }
}
