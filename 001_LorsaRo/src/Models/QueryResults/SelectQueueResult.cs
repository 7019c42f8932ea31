/*
 * Describes one entry with the person's name, a non-nullable Date_RDV, ticket number, type, Motif,
 * task code and id, an optional QPriority, contact and language fields, RefExterne, Infos and a
 * non-nullable TaskOrder.
 */
namespace LorsaRo.Models.QueryResults
{
    public class SelectQueueResult
    {
        public long IDInscription { get; set; }
        public string? Nom { get; set; }
        public string? Prenom { get; set; }
        public DateTime Date_RDV { get; set; }
        public string? NumTicket { get; set; }
        public int Type_Inscription { get; set; }
        public string? Motif { get; set; }
        public string? Code_Tache { get; set; }
        public int IDTache { get; set; }
        /// <summary>
        /// A nullable double here, whereas GetPeopleWaitingByRankResult holds QPriority as a
        /// non-nullable float.
        /// </summary>
        public double? QPriority { get; set; }
        public string? Mobile { get; set; }
        public string? UserLNG { get; set; }
        public string? RefExterne { get; set; }
        public string? Infos { get; set; }
        public int TaskOrder { get; set; }
    }
}
