using Avalonia;
using Avalonia.Controls;

namespace SyleTia.Classes.Platform.Overlay
{
    /// <summary>
    /// Réglages d'un affichage d'overlay (<see cref="SyleTia.Controls.UI.BelvarioOverlay.Show"/>),
    /// lus par la façade, l'hôte interne et la fenêtre native de la plateforme.
    /// </summary>
    public sealed class BelvarioOverlayOptions
    {
        private bool _fermerAuClicExterieur;

        /// <summary>Réglages par défaut : centré, prend le focus, ne se ferme pas au clic extérieur.</summary>
        public static BelvarioOverlayOptions Defaut => new BelvarioOverlayOptions();

        /// <summary>Placement du contenu (défaut : centré dans la fenêtre principale).</summary>
        public BelvarioOverlayPlacement Placement { get; set; } = BelvarioOverlayPlacement.CentreEcran;

        /// <summary>Contrôle d'ancrage des placements <see cref="BelvarioOverlayPlacement.SurAncrage"/> / <see cref="BelvarioOverlayPlacement.SousAncrage"/>.</summary>
        public Control AncrageSur { get; set; }

        /// <summary>Taille du contenu en DIP ; <c>null</c> = taille par défaut de la plateforme.</summary>
        public Size? Taille { get; set; }

        /// <summary>Couvre toute la fenêtre principale (barre du haut comprise).</summary>
        public bool PleinEcran { get; set; }

        /// <summary>L'overlay est activé à l'affichage (vrai par défaut). Faux pour un pavé ou une liste
        /// qui accompagne une saisie restant dans le champ d'origine.</summary>
        public bool PrendLeFocus { get; set; } = true;

        /// <summary>
        /// Un clic hors du contenu ferme l'overlay. Toujours faux quand
        /// <see cref="CloseByOwnerOnly"/> est posé.
        /// </summary>
        public bool FermerAuClicExterieur
        {
            get => _fermerAuClicExterieur && !CloseByOwnerOnly;
            set => _fermerAuClicExterieur = value;
        }

        /// <summary>Seul le propriétaire du contenu ferme l'overlay (par Hide) : ni clic extérieur, ni scrim.</summary>
        public bool CloseByOwnerOnly { get; set; }

        /// <summary>Le contenu s'affiche sans fond derrière lui : l'appelant gère lui-même son fond.</summary>
        public bool SuppressBackground { get; set; }

        /// <summary>L'overlay reste ouvert quand l'écran affiché change (sinon fermé par le filet de démontage).</summary>
        public bool SurvitAuChangementDEcran { get; set; }

        /// <summary>Voie d'affichage (défaut : fenêtre native si disponible).</summary>
        public BelvarioOverlayVoie Voie { get; set; } = BelvarioOverlayVoie.FenetreNativeSiDisponible;
    }
}
