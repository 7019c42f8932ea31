namespace LorveRia.Fonts
{
    /// <summary>
    /// Une graisse livrée d'une famille. Une face désigne un fichier <b>statique</b> par couple
    /// graisse/style.
    /// </summary>
    public sealed class FontFaceEntry
    {
        /// <summary>Graisse CSS (100, 200, 300, 400, 500, 600, 700, 800, 900).</summary>
        public int Weight { get; set; }
        /// <summary>Italique ou oblique.</summary>
        public bool IsItalic { get; set; }
        /// <summary>Nom de fichier du seul format lisible par le player.</summary>
        public string TtfFile { get; set; }
        /// <summary>
        /// Nom de fichier du <c>.woff2</c> associé, quand il accompagne le <c>.ttf</c>.
        /// </summary>
        public string Woff2File { get; set; }
    }
}
