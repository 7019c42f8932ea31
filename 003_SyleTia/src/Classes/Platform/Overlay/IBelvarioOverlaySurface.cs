using System;
using Avalonia.Controls;

namespace SyleTia.Classes.Platform.Overlay
{
    /// <summary>
    /// Hôte interne d'overlay (dans l'arbre visuel de la vue principale) : voie de repli de
    /// <see cref="SyleTia.Controls.UI.BelvarioOverlay"/> quand aucune fenêtre native n'est disponible.
    /// Un seul contenu à la fois, centré sur un scrim.
    /// </summary>
    public interface IBelvarioOverlaySurface
    {
        /// <summary>Levé quand l'hôte ferme l'overlay de lui-même (clic sur le scrim, <see cref="RequestDismiss"/>).</summary>
        event EventHandler Dismissed;

        /// <summary>Vrai tant qu'un contenu est affiché.</summary>
        bool IsShown { get; }

        /// <summary>Affiche <paramref name="contenu"/> en remplaçant le précédent ; un clic sur le scrim
        /// le ferme si <paramref name="fermerAuClicExterieur"/>.</summary>
        void Show(Control contenu, bool fermerAuClicExterieur);

        /// <summary>Masque l'overlay sans lever <see cref="Dismissed"/>.</summary>
        void Hide();

        /// <summary>Masque l'overlay et lève <see cref="Dismissed"/>.</summary>
        void RequestDismiss();
    }
}
