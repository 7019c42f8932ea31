using System;
using System.Collections.Generic;
using System.Linq;

namespace LorveRia.Fonts
{
    /// <summary>
    /// Catalogue des polices disponibles pour un compte : le partagé et le propre, sans écrasement.
    /// </summary>
    public sealed class FontCatalog
    {
        /// <summary>Familles disponibles, dans l'ordre du menu.</summary>
        public List<FontFamilyEntry> Families { get; } = new List<FontFamilyEntry>();
        /// <summary>Avertissements de lecture, partagés et propres confondus.</summary>
        public List<FontCatalogIssue> Issues { get; } = new List<FontCatalogIssue>();
        /// <summary>
        /// Horodatage le plus récent des dossiers de polices lus.
        /// </summary>
        /// <remarks>
        /// Il change avec le contenu du dossier.
        /// </remarks>
        public DateTime Stamp { get; internal set; }
        /// <summary>Famille choisie par <c>fonts.json</c>, sous réserve de sa présence dans <see cref="Families"/>.</summary>
        internal string DeclaredDefault { get; set; }

        /// <summary>
        /// Famille de repli : celle qu'annonce <c>fonts.json</c> ; à défaut, la famille qui porte l'alias
        /// <c>arial</c> ; à défaut encore, la première.
        /// </summary>
        public FontFamilyEntry DefaultFamily
        {
            get
            {
                FontFamilyEntry f = null;
                if (!string.IsNullOrWhiteSpace(DeclaredDefault))
                {
                    // A declared default missing from Families is ignored and the fallback chain
                    // applies.
                    f = Families.FirstOrDefault(x => string.Equals(x.FamilyName, DeclaredDefault, StringComparison.OrdinalIgnoreCase));
                }
                // The alias test is case-sensitive, which works because aliases are stored in
                // lower case.
                return f ?? Families.FirstOrDefault(x => x.Aliases.Contains("arial")) ?? Families.FirstOrDefault();
            }
        }

        /// <summary>
        /// Résout un <c>font-family</c> lu dans un designer. Le premier élément de la liste porte le
        /// choix ; sans correspondance, null, et l'appelant applique sa règle de repli.
        /// </summary>
        public FontFamilyEntry Resolve(string designerValue)
        {
            if (string.IsNullOrWhiteSpace(designerValue))
            {
                return null;
            }
            // Only the first candidate counts: "'Roboto', Arial, sans-serif" resolves on "roboto"
            // and never falls back to Arial.
            var first = designerValue.Split(',')[0].Trim().Trim('"', '\'').Trim().ToLowerInvariant();
            if (first.Length == 0)
            {
                return null;
            }
            // The first family in menu order wins when a name or alias appears in more than one
            // family.
            foreach (var fam in Families)
            {
                if (string.Equals(fam.FamilyName, first, StringComparison.OrdinalIgnoreCase))
                {
                    return fam;
                }
                if (fam.Aliases.Contains(first))
                {
                    return fam;
                }
            }
            return null;
        }
    }
}
