/*
 * Describes one IDFInscription linked to an IDFInscriptionParent, with its ParcoursLevel, Cle,
 * TypeLienTache and IsCurrent flag; both of these identifiers are longs.
 */
namespace LorsaRo.Models.QueryResults
{
    public class GetTicketHistoryResult
    {
        public long IDFInscription { get; set; }
        /// <summary>
        /// A non-nullable long, so it can never be null here and shows 0 unless it is assigned.
        /// </summary>
        public long IDFInscriptionParent { get; set; }
        public int ParcoursLevel { get; set; }
        public string? Cle { get; set; }
        public int TypeLienTache { get; set; }
        public bool IsCurrent { get; set; }
        public int IDSite { get; set; }
        public int IDFTache { get; set; }
        public int IDCompte { get; set; }
    }
}
