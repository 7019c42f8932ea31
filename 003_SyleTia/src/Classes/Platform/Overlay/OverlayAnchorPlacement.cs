using System;

namespace SyleTia.Classes.Platform.Overlay
{
    /// <summary>
    /// Calculs purs du placement d'un overlay ancré sur un contrôle (au-dessus / au-dessous),
    /// en DIP, sans référence à une fenêtre.
    /// </summary>
    public static class OverlayAnchorPlacement
    {
        /// <summary>
        /// Haut de l'overlay ancré : sous l'ancre si <paramref name="dessous"/>, sinon au-dessus.
        /// Si le côté demandé manque de place et que l'autre en a davantage, l'overlay bascule de
        /// l'autre côté. Le résultat reste dans la fenêtre quand l'overlay y tient.
        /// </summary>
        /// <param name="dessous">Placement préféré sous l'ancre.</param>
        /// <param name="hautAncre">Haut de l'ancre dans la fenêtre.</param>
        /// <param name="basAncre">Bas de l'ancre dans la fenêtre.</param>
        /// <param name="hauteurOverlay">Hauteur de l'overlay.</param>
        /// <param name="hauteurFenetre">Hauteur de la fenêtre.</param>
        public static double ResolveTop(bool dessous, double hautAncre, double basAncre, double hauteurOverlay, double hauteurFenetre)
        {
            double placeDessus = Math.Max(0, hautAncre);
            double placeDessous = Math.Max(0, hauteurFenetre - basAncre);

            bool tientDessous = hauteurOverlay <= placeDessous;
            bool tientDessus = hauteurOverlay <= placeDessus;

            bool placerDessous = dessous
                ? tientDessous || (!tientDessus && placeDessous >= placeDessus)
                : !(tientDessus || (!tientDessous && placeDessus >= placeDessous));

            double top = placerDessous ? basAncre : hautAncre - hauteurOverlay;
            // Neither side fits: keep the overlay inside the window on the roomier side.
            double maxTop = Math.Max(0, hauteurFenetre - hauteurOverlay);
            return Math.Max(0, Math.Min(top, maxTop));
        }

        /// <summary>
        /// Côté d'une touche d'un pavé de <paramref name="lignes"/> lignes, pour que le pavé tienne
        /// au-dessus ou au-dessous de l'ancre : le côté préféré, plafonné à <paramref name="coteMax"/>,
        /// est réduit si la plus grande des deux places n'y suffit pas, sans descendre sous
        /// <paramref name="coteMin"/>.
        /// </summary>
        public static double FitCellSide(double cotePrefere, int lignes, double coteMin, double coteMax,
            double hautAncre, double basAncre, double hauteurFenetre)
        {
            double cote = Math.Min(cotePrefere, coteMax);
            if (lignes > 0 && hauteurFenetre > 0)
            {
                double place = Math.Max(Math.Max(0, hautAncre), Math.Max(0, hauteurFenetre - basAncre));
                if (cote * lignes > place)
                    cote = place / lignes;
            }
            return Math.Min(coteMax, Math.Max(coteMin, cote));
        }
    }
}
