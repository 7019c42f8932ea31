namespace LorveRia.Fonts
{
    /// <summary>
    /// Indications binaires d'un fichier de police.
    /// </summary>
    /// <remarks>
    /// Le nom du fichier n'est jamais la source de l'identité : la famille vient de la table <c>name</c>,
    /// la graisse de <c>OS/2</c>.
    /// </remarks>
    public sealed class FontFileInfo
    {
        /// <summary>Nom de famille, champ 16 des tables name en priorité sur le champ 1.</summary>
        public string FamilyName { get; set; } = string.Empty;
        /// <summary>Graisse <c>OS/2.usWeightClass</c> (100 à 900).</summary>
        public int Weight { get; set; }
        /// <summary>Bit italique de <c>OS/2.fsSelection</c>, ou angle oblique déclaré.</summary>
        public bool IsItalic { get; set; }
        /// <summary>
        /// Police variable : une seule instance livrée, ciblée par un intervalle de graisse CSS.
        /// Refusée par le dépôt (cf. <see cref="LorveRia.Fonts.FontCatalogService"/>).
        /// </summary>
        public bool IsVariable { get; set; }
    }
}
