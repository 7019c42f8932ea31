/*
 * Carries every SelectQueueResult property plus Statut_Inscription, Recu_par, Called_At and
 * Date_Reception_Agent, SmsSentCount, the last message time and id, StatutInscLibelle,
 * IdentifiantCaller and Idx.
 */
namespace LorsaRo.Models.QueryResults
{
    public class SelectQueue_OnDemand_Result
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
        public double? QPriority { get; set; }
        public string? Mobile { get; set; }
        public string? UserLNG { get; set; }
        public string? RefExterne { get; set; }
        public string? Infos { get; set; }
        public int TaskOrder { get; set; }
        /// <summary>
        /// Non-nullable, so it reads 0 when unset, while its StatutInscLibelle text can be null.
        /// </summary>
        public int Statut_Inscription { get; set; }
        public int? Recu_par { get; set; }
        public DateTime? Called_At { get; set; }
        public DateTime? Date_Reception_Agent { get; set; }
        /// <summary>
        /// Nullable, so null and 0 stay distinct. LastUTCDateMsg and LastIDMsgLog may also be null.
        /// </summary>
        public int? SmsSentCount { get; set; }
        public DateTime? LastUTCDateMsg { get; set; }
        /// <summary>
        /// A long, like IDMsgLog in MsgLogLoadTop10ByAllParametersResult, so values beyond int
        /// range fit.
        /// </summary>
        public long? LastIDMsgLog { get; set; }
        public string? StatutInscLibelle { get; set; }
        public string? IdentifiantCaller { get; set; }
        public long? Idx { get; set; }
    }
}
