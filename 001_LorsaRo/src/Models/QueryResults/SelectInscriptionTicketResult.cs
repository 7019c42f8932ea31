/*
 * Describes one IDInscription with its person and contact details, address, Date_RDV and the agent
 * timing dates, status and type codes, ticket number, external reference, language and time zone.
 * It also carries text Site, Tache and agent, plus the numeric IDFTache and IDFCompte.
 */
namespace LorsaRo.Models.QueryResults
{
    public class SelectInscriptionTicketResult
    {
        /// <summary>
        /// An int here, which caps it at 2,147,483,647, while SelectQueueResult and
        /// GetPeopleWaitingByRankResult hold IDInscription as a long.
        /// </summary>
        public int IDInscription { get; set; }
        public int IDFSite { get; set; }
        public string? Nom { get; set; }
        public string? Prenom { get; set; }
        public string? Email { get; set; }
        public string? Password { get; set; }
        public string? Tel { get; set; }
        public string? Mobile { get; set; }
        public string? Fax { get; set; }
        public string? Adresse { get; set; }
        public string? Code_Postal { get; set; }
        public string? Ville { get; set; }
        public string? Pays { get; set; }
        public string? Infos { get; set; }
        public string? Autres_Infos { get; set; }
        /// <summary>
        /// Date_RDV, Called_At, Date_Reception_Agent and Date_Fin_Reception are all nullable, so
        /// any of them may be null for a given row.
        /// </summary>
        public DateTime? Date_RDV { get; set; }
        public int? Recu_par { get; set; }
        public DateTime? Called_At { get; set; }
        public DateTime? Date_Reception_Agent { get; set; }
        public DateTime? Date_Fin_Reception { get; set; }
        public int? Statut_Inscription { get; set; }
        public int? Type_Inscription { get; set; }
        public DateTime? Date_Creation { get; set; }
        public DateTime? Date_Modification { get; set; }
        public string? Auteur { get; set; }
        public string? NumTicket { get; set; }
        public string? RefExterne { get; set; }
        public string? UserLNG { get; set; }
        public string? AdditionalProp { get; set; }
        /// <summary>
        /// Plain text; this class applies no time zone conversion to the dates above.
        /// </summary>
        public string? TicketTimeZone { get; set; }
        public string? Site { get; set; }
        public string? Tache { get; set; }
        public string? Code_Tache { get; set; }
        public string? InfoTask { get; set; }
        /// <summary>
        /// IDFTache and IDFCompte are non-nullable and default to 0, unlike most fields in this
        /// class.
        /// </summary>
        public int IDFTache { get; set; }
        public string? agent { get; set; }
        public int IDFCompte { get; set; }
    }
}
