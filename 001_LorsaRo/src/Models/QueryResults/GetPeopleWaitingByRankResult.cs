/*
 * Describes one waiting entry with its site, rank, ticket, task and account fields. IDInscription
 * is a long, so values beyond int range fit.
 */
namespace LorsaRo.Models.QueryResults
{
    public class GetPeopleWaitingByRankResult
    {
        public long IDInscription { get; set; }
        public int IDFSite { get; set; }
        public int RangService { get; set; }
        public int RangEtab { get; set; }
        public string? NumTicket { get; set; }
        public string? UserLNG { get; set; }
        public int IDFTache { get; set; }
        public int IDFCompte { get; set; }
        public string? Code_Tache { get; set; }
        public int Type_Inscription { get; set; }
        public string? TicketTimeZone { get; set; }
        /// <summary>
        /// Held as a float, which keeps about seven significant digits, while SelectQueueResult
        /// holds QPriority as a double.
        /// </summary>
        public float QPriority { get; set; }
        public string? smsapikey { get; set; }
    }
}
