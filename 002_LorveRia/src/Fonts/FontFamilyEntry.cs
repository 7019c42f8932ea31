using System;
using System.Collections.Generic;
using System.Linq;

namespace LorveRia.Fonts
{
    /// <summary>
    /// Une famille de polices du catalogue.
    /// </summary>
    /// <remarks>
    /// <list type="bullet">
    /// <item><description><see cref="FamilyName"/> est le nom de famille annoncé par le fichier de
    /// police.</description></item>
    /// <item><description><see cref="Aliases"/> complète les noms acceptés en entrée.</description></item>
    /// <item><description><see cref="Stack"/> est le <c>font-family</c> livré au web : plusieurs
    /// candidats, jamais un nom nu.</description></item>
    /// </list>
    /// </remarks>
    public sealed class FontFamilyEntry
    {
        private string _stack;

        /// <summary>Nom de famille, tel que les consommateurs l'enregistrent.</summary>
        public string FamilyName { get; set; }
        /// <summary>Libellé soigné pour l'opérateur, au-dessus du nom écrit dans le fichier.</summary>
        public string Label { get; set; }
        /// <summary>Groupe d'affichage dans les listes du back.</summary>
        public string Group { get; set; }
        /// <summary>Pile CSS livrée au web, des noms distincts et un générique sans empattement final.</summary>
        public string Stack
        {
            get { return _stack; }
            set
            {
                // Les guillemets du champ saisi sont retirés.
                _stack = string.IsNullOrEmpty(value) ? value : value.Replace("'", string.Empty).Replace("\"", string.Empty);
            }
        }
        /// <summary>0 = partagée ; sinon identifiant de compte.</summary>
        public int OwnerAccountId { get; set; }
        /// <summary>Noms en entrée acceptés en plus de <see cref="FamilyName"/>, en minuscules.</summary>
        public List<string> Aliases { get; } = new List<string>();
        /// <summary>Graisses livrées, un fichier par couple graisse/style.</summary>
        public List<FontFaceEntry> Faces { get; } = new List<FontFaceEntry>();

        /// <summary>
        /// Indique si la graisse et le style demandés sont livrés.
        /// </summary>
        public bool HasWeight(int weight, bool italic)
        {
            // Weights must match exactly: 400 and 700 are compared as numbers, so a face at 650
            // satisfies neither.
            return Faces.Any(f => f.Weight == weight && f.IsItalic == italic);
        }
    }

    /// <summary>Avertissement de lecture d'un fichier de police, à montrer à l'opérateur.</summary>
    public sealed class FontCatalogIssue
    {
        /// <summary>Nom de fichier concerné, et non un chemin.</summary>
        public string File { get; set; }
        /// <summary>Raison lisible.</summary>
        public string Message { get; set; }

        public override string ToString()
        {
            // Without a file name only the message is shown.
            return string.IsNullOrEmpty(File) ? Message : File + " : " + Message;
        }
    }
}
