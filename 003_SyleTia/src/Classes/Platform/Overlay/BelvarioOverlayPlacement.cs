namespace SyleTia.Classes.Platform.Overlay
{
    /// <summary>
    /// Placement d'un overlay par rapport à la fenêtre principale ou à son ancre
    /// (<see cref="BelvarioOverlayOptions.AncrageSur"/>). Les noms français et anglais d'un même
    /// placement désignent la même valeur.
    /// </summary>
    public enum BelvarioOverlayPlacement
    {
        /// <summary>Centré dans la fenêtre principale (défaut ; seul placement de l'hôte interne).</summary>
        CentreEcran = 0,
        /// <summary>Synonyme de <see cref="CentreEcran"/>.</summary>
        Centre = CentreEcran,
        /// <summary>Couvre toute la fenêtre principale.</summary>
        FullScreen = 1,
        /// <summary>Aligné à gauche sur l'ancre, au-dessus d'elle (dessous si la place manque).</summary>
        FixedAbove = 2,
        /// <summary>Synonyme de <see cref="FixedAbove"/> : posé sur l'ancre.</summary>
        SurAncrage = FixedAbove,
        /// <summary>Aligné à gauche sur l'ancre, au-dessous d'elle (dessus si la place manque).</summary>
        FixedBelow = 3,
        /// <summary>Synonyme de <see cref="FixedBelow"/> : sous l'ancre.</summary>
        SousAncrage = FixedBelow,
    }
}
