/*
 * Describes one row keyed by a non-nullable indexrowSimul, with optional IDGuichet, IDInscription,
 * IDFSite, IDFTache and IDFAgent, reception start and end dates, ticket, ListTaches text, status
 * and durationSec.
 */
namespace LorsaRo.Models.QueryResults
{
    public class SelectTempPrevisionnelSoldezoResult
    {
        public int indexrowSimul { get; set; }
        public int? IDGuichet { get; set; }
        public int? IDInscription { get; set; }
        public int? IDFSite { get; set; }
        public int? IDFTache { get; set; }
        public int? IDFAgent { get; set; }
        public DateTime? Date_Reception_Agent { get; set; }
        public DateTime? DateFinRecption { get; set; }
        public string? NumTicket { get; set; }
        /// <summary>
        /// A single string rather than a collection, so any list inside it must be split by the
        /// caller.
        /// </summary>
        public string? ListTaches { get; set; }
        public int? StatusInscription { get; set; }
        public int? durationSec { get; set; }
    }
}
