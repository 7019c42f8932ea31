namespace SyleTia.Classes.Platform.Overlay
{
    /// <summary>Voie d'affichage d'un overlay <see cref="SyleTia.Controls.UI.BelvarioOverlay"/>.</summary>
    public enum BelvarioOverlayVoie
    {
        /// <summary>Fenêtre native sœur si la plateforme en fabrique une, sinon hôte interne (défaut).</summary>
        FenetreNativeSiDisponible = 0,
        /// <summary>Toujours l'hôte interne (dans l'arbre visuel de la vue principale).</summary>
        HoteInterneUniquement = 1,
    }
}
