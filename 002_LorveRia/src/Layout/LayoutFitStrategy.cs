namespace LorveRia.Layout
{
    /// <summary>
    ///     Stratégie de redimensionnement d'une image (logo ou icône) dans un cadre carré
    ///     défini par une TextBox/Image de l'UI multi-plateforme.
    ///     <para>
    ///         <see cref="Stretch" /> : image écrasée pour remplir le carré (comportement historique).
    ///     </para>
    ///     <para>
    ///         <see cref="Fit" /> : image préservée en ratio, centrée dans le carré avec un
    ///         fond transparent/sobre.
    ///     </para>
    ///     <remarks>
    ///         Backlog L-14 : enum partagée entre PharmaSR3 (Avalonia/.NET) et les autres UI
    ///         qui consomment le même LorveRia.dll. Pas de dépendance UI ici — c'est
    ///         un simple marqueur de mode d'image.
    ///     </remarks>
    /// </summary>
    public enum LayoutFitStrategy
    {
        /// <summary>
        ///     Image écrasée pour remplir le cadre carré (comportement historique).
        /// </summary>
        Stretch = 0,

        /// <summary>
        ///     Même valeur que <see cref="Stretch" />, nom employé par <see cref="LayoutAdapter" /> :
        ///     largeur et hauteur étirées séparément.
        /// </summary>
        StretchToFill = Stretch,

        /// <summary>
        ///     Image préservée en ratio et centrée dans le cadre carré.
        /// </summary>
        Fit = 1
    }
}
