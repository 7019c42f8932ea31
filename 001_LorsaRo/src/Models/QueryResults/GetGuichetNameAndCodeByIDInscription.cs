namespace LorsaRo.Models.QueryResults
{
    /// <summary>
    /// Résultat de la requête GetGuichetNameAndCodeByIDInscription.
    /// </summary>
    public class GetGuichetNameAndCodeByIDInscription
    {
        /// <summary>
        /// Counter name and code resolved from a registration ID.
        /// </summary>
        public int IDGuichet { get; set; }
        public string Libelle_Guichet { get; set; }
        public string Code_Guichet { get; set; }
    }
}
