namespace LorsaRo.Models.QueryResults
{
    /// <summary>
    /// Résultat de <c>rqt_get_ListCompteName</c> — alimente le sélecteur de compte.
    /// </summary>
    public class GetCompteList
    {
        /// <summary>
        /// Account selector item; lib is the display text.
        /// </summary>
        public int IDCompte { get; set; }
        public string lib { get; set; }
    }
}
