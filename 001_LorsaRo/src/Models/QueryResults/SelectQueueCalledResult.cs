/*
 * Describes one IDInscription with Libelle_Guichet, Code_Guichet, ticket number, IDTache and
 * FullName. Date_RDV and Date_Modification are non-nullable, so when unset they read as
 * DateTime.MinValue.
 */
namespace LorsaRo.Models.QueryResults
{
    public class SelectQueueCalledResult
    {
        public long IDInscription { get; set; }
        public DateTime Date_RDV { get; set; }
        /// <summary>
        /// Date_Reception_Agent and Date_Fin are nullable and may be absent.
        /// </summary>
        public DateTime? Date_Reception_Agent { get; set; }
        public int IDFSite { get; set; }
        public DateTime? Date_Fin { get; set; }
        public string? Libelle_Guichet { get; set; }
        public string? NumTicket { get; set; }
        public string? Code_Guichet { get; set; }
        public int IDGuichet { get; set; }
        public int IDTache { get; set; }
        public DateTime Date_Modification { get; set; }
        public string? FullName { get; set; }
    }
}
