/*
 * Declares the asynchronous contract behind tickets and appointments (Inscription): queue views,
 * calling the next visitor, status changes, appointment booking, confirmation and cancellation,
 * cloning and redirection, user credentials and statistics. Inscriptions use long ids, while
 * sites, accounts, agents and tasks use int ids. Many queries take their task and counter filters
 * as delimited strings (Taches, Guichets), and others take arrays. Every member returns a Task and
 * must be awaited.
 */
using LorsaRo.Models.QueryResults;

namespace LorsaRo.Interfaces.Repository
{
    public interface IInscriptionRepository
    {
        /// <summary>
        /// Both ranks are passed as strings, not numbers.
        /// </summary>
        Task<IEnumerable<GetPeopleWaitingByRankResult>> GetPeopleWaitingByRank(string rangEtab, string rangSvc, int idfsite);
        Task<IEnumerable<GetTicketHistoryResult>> GetTicketHistory(long idParent, bool filterList);
        /// <summary>
        /// Each filter is an array, so several external references, accounts, sites and tasks can
        /// be matched in one call, unlike the string-based Taches filters elsewhere.
        /// </summary>
        Task<IEnumerable<usp_T_Inscription_Select_Result>> GetByRefExterne(string[] refExternes, int[] idfcomptes, int[] idfsites, int[] taskList);
        Task<IEnumerable<usp_T_Inscription_Select_Result>> GetAgentCurrentTicket(int IDAgent);
        Task<CancelRDVResult> CancelRDV(long RdvID, string Author);
        /// <summary>
        /// The caller supplies the current status as well as the target, so the change is stated
        /// relative to the status the caller last saw.
        /// </summary>
        Task<int> ChangeTicketStatus(long idTicket, int targetStatus, int curStatus, string Auteur);
        Task<int> ConfirmRdv(int Statut_InscriptionAConfirmer, int Statut_InscriptionEnAttente, long IDInscription);
        Task<usp_asmx_ConfirmRDVResult> ConfirmRDVResult(string codeRDV, int IDFSite, DateTime? datemin, DateTime? datemax);
        Task<int> CountVueByIDFSiteAndTaches(string Taches, int IDFSite);
        Task<int> Delete(long IDInscription);
        /// <summary>
        /// Returns the same result type as Insert, so callers can treat a clone and a fresh insert
        /// alike.
        /// </summary>
        Task<usp_T_Inscription_DoCloneResult> DoClone(int? IDFTache, long IDInscription, int KeepTicketNumber, string textmsg, DateTime Date_RDV, int IDFSite, bool? yself);
        /// <summary>
        /// Returns SelectQueueResult, the same row type as SelectQueue.
        /// </summary>
        Task<IEnumerable<SelectQueueResult>> FutureRDVArrivedView(string lng, int? IDFSite, int? IDFCompte, string Crit);
        Task<IEnumerable<usp_GetAlertesRDVResult>> GetAlertesRDV();
        Task<int> GetNbPersonnesQueue(int IDFSite, string Taches);
        Task<AgentTreatedStatsResult> TreatedStatsByAgent(int IDAgent, int IDFSite, int StatutServed, DateTime From, DateTime To);
        Task<int> GetNumberPeopleInQueue(long TicketID, int TicketIDFSite, int IDTache);
        /// <summary>
        /// Besides the date range and duration, it takes nbslottobloc and a dayslist string, plus
        /// the task as both an id and a taskCode.
        /// </summary>
        Task<IEnumerable<usp_getRDVAvailabilities_Result>> GetRDVAvailabilities(DateTime? dtDeb, DateTime? dtFin, int? IDFSite, int? duration, int? IDFCompte, int? IDFTache, DateTime? startTime, DateTime? endtime, int? nbslottobloc, string taskCode, string dayslist);
        Task<IEnumerable<int>> HasInscriptionbyMail(string email, int idfcompte);
        Task<int> InitPwdUsagerByEmail(string email, string password, int idfcompte);
        Task<IEnumerable<usp_InscriptionRedirectionHistoryResult>> InscriptionRedirectionHistory(long idinscription, int idfsite, DateTime daterdv, string lng);
        /// <summary>
        /// IDInscription is nullable and Date_RDV, Date_Creation and Date_Modification may be null
        /// here, whereas Update requires those dates. NbOperation is a short here but an int in
        /// Update, and IsStatIgnorable is a plain bool here but a bool? in Update.
        /// </summary>
        Task<usp_T_Inscription_DoCloneResult> Insert(long? IDInscription, int IDFSite, string Nom, string Prenom, string Email, string Password, string Tel, string Mobile, string Fax, string Adresse, string Code_Postal, string Ville, string Pays, string Infos, string Autres_Infos, DateTime? Date_RDV, int? Recu_par, DateTime? Called_At, DateTime? Date_Reception_Agent, DateTime? Date_Fin_Reception, int Statut_Inscription, int Type_Inscription, DateTime? Date_Creation, DateTime? Date_Modification, string Auteur, string RefExterne, int IDFTache, string UserLNG, string AdditionalProp, string TicketTimeZone, int? IDFGuichet, int? IDFAffectation, DateTime? LastCallDate, DateTime? ExpectedStart, DateTime? ExpectedEnd, short? NbOperation, DateTime? CancelDate, string CancelAuthor, bool IsStatIgnorable, string Tags, string DynamicJsonProps);
        Task<IEnumerable<int>> GetInscriptionTerminee(long IDInscription, int IDAgent);
        /// <summary>
        /// The start of the range is an int offset, OffSetDateDebut, while the end is an absolute
        /// DateTime.
        /// </summary>
        Task<IEnumerable<usp_LiveWaitingTimeResult>> LiveWaitingTime(int? OffSetDateDebut, DateTime? DateFin, int? IDFAgent, int? IDFSite, int? IDFCompte, int? Day, int? Hour, int? Statut_Tache, string Taches, string Guichets, string Lng, long? IDInscription);
        Task<IEnumerable<usp_ManageQueueViewResult>> ManageQueueView(string lng, int? IDFSite, int? IDFCompte);
        Task<IEnumerable<usp_Alerte_RealWaitingTimeAlerteResult>> RealWaitingTimeAlerte(int IDFSite, int maxtimeminutes);
        Task<int> ReDirectInscription(int IDFTache, long IDFInscription);
        Task<int> SaveInfoUsager(long IDInscription, string Autres_Infos, string Nom, string PreNom, string RefExterne, string tags);
        Task<IEnumerable<usp_SelectInscriptionSearch_Result>> SelectInscriptionSearch(int? IDFCompte, int? IDFSite, string Nom, string Prenom, string Email, string Password, string Tel, string Mobile, DateTime? DateDeb, DateTime? DateFin, int? Statut, int? Type, string LNG);
        Task<SelectInscriptionTicketResult> SelectInscriptionTicketByIdInscription(long IDInscription, string lng);
        /// <summary>
        /// Returns a single result rather than a sequence. Optional agent, site, inscription,
        /// affectation and counter narrow the choice, and TimeZone is passed as a string.
        /// </summary>
        Task<usp_SelectNextVisitor_Result> SelectNextVisitor(string Taches, int? IDagent, int? IDFSite, long? IDInscription, string Lng, int? IDFAffectation, int? IDFGuichet, string TimeZone);
        Task<IEnumerable<SelectQueueResult>> SelectQueue(string Taches, int? IDFSite, string NumTicket, string Crit);
        /// <summary>
        /// Returns SelectQueueCalledResult, a different type from the usp_SelectQueueCalled variant
        /// further down.
        /// </summary>
        Task<IEnumerable<SelectQueueCalledResult>> SelectQueueCalled(string Taches, string Guichets, int? IDFSite);
        Task<IEnumerable<usp_SelectQueueListResult>> usp_SelectQueueList(int IDFSite, int IDFCompte, string QueryOptions);
        /// <summary>
        /// Has exactly the same signature and result type as usp_SelectQueueCalled, so the compiler
        /// will not catch a call to the wrong one of the two.
        /// </summary>
        Task<IEnumerable<usp_SelectQueueCalledResult>> usp_SelectQueueWaiting(string Taches, string Guichets, int? IDFSite, bool DisplayBusyCounter, string QueryOptions);
        Task<IEnumerable<usp_SelectQueueCalledResult>> usp_SelectQueueCalled(string Taches, string Guichets, int? IDFSite, bool DisplayBusyCounter, string QueryOptions);
        Task<IEnumerable<SelectQueue_OnDemand_Result>> SelectQueueOnDemand(int? IDFSite, string NumTicket, string LNG, string Crit, bool? Smscount);
        Task<IEnumerable<usp_SelectVTicketButtonsResult>> SelectVTicketButtons(string Taches, string Guichets, int IDFSite, int IDFCompte, string Lng, int? Type_Tache);
        Task<IEnumerable<usp_ShortHistoriqueAgentResult>> ShortHistorique(int? IDAgent, int? IDFSite, string NumTicket, string Lng, DateTime? DateDebut, DateTime? DateFin, bool MineOrMyServices, string Criterias);
        /// <summary>
        /// Returns an int? rather than an int, so callers must handle a null result. The sizes are
        /// passed as shorts here.
        /// </summary>
        Task<int?> UpdateDateRDVByCalendar(DateTime? DtDebut, DateTime? DtFin, int? IDFSite, int? IDFCompte, short? MinutesRDV, short? TailleJour, short? maxRDVAlafois, long? IDInscription);
        Task<int> Update(long IDInscription, int IDFSite, string Nom, string Prenom, string Email, string Password, string Tel, string Mobile, string Fax, string Adresse, string Code_Postal, string Ville, string Pays, string Infos, string Autres_Infos, DateTime Date_RDV, int? Recu_par, DateTime? Called_At, DateTime? Date_Reception_Agent, DateTime? Date_Fin_Reception, int Statut_Inscription, int Type_Inscription, DateTime Date_Creation, DateTime Date_Modification, string Auteur, string RefExterne, int IDFTache, string UserLNG, string AdditionalProp, string TicketTimeZone, int? IDFGuichet, int? IDFAffectation, DateTime? LastCallDate, DateTime? ExpectedStart, DateTime? ExpectedEnd, int? NbOperation, DateTime? CancelDate, string CancelAuthor, bool? isStatIgnorable, string Tags, string DynamicJsonProps);
        Task<int> UpdateAdditionalProp(long IDTicket, string AdditionalProp);
        Task<int> UpdateDateRDVAndDateModificationWithMinutes(long IDTicket, int MinutesAdded);
        /// <summary>
        /// Returns a DateTime instead of a row count.
        /// </summary>
        Task<DateTime> UpdateDatMAJ(long IDInscription);
        Task<int> UpdateForLastInscription(long IDInscription, int Statut_Inscription, int IDCurrentAgent, int IDFAffectation, int IDFGuichet, string RefExterne);
        Task<int> UpdateRef(long IDInscription, string RefExterne);
        Task<int> UpdateStatus(int StatutInscription, long IDInscription);
        /// <summary>
        /// Returns a long?, so a null result is possible and must be checked before it is used as
        /// an inscription id.
        /// </summary>
        Task<long?> usp_authenticate_usager(string Pass, string Email, int IDCompte);
        Task<long> usp_Q_T_Inscription_Select_getIdRDV_OlderthanToday(int IDFSite);
        Task<usp_T_Inscription_Select_Result> GetByID(long IDInscription, string Lng);
    }
}
