/*
 * Declares the asynchronous contract for writing message log entries per inscription and for
 * reading them back or aggregating them into statistics.
 */
using LorsaRo.Models.QueryResults;

namespace LorsaRo.Interfaces.Repository
{
    public interface IMsgLogRepository
    {
        /// <summary>
        /// UTCDateMsg and MsgLogResultDateUTC are named as UTC. The result fields and IDFSite are
        /// nullable, so a message can be logged before any result is known.
        /// </summary>
        Task<int> InsertMsgLog(long IDFInscription, string MsgIdentifier, string MsgTitle, string MsgText, string Destinataire, DateTime UTCDateMsg, int MsgLogReason, int MsgLogType, int MsgLogStatus, int? MsgLogResult, string? MsgLogResultText, DateTime? MsgLogResultDateUTC,int? IDFSite);
        Task<IEnumerable<MsgLogLoadTop10ByAllParametersResult>> LoadTop10MsgByAllParameters(long IDInscription, int MsgLogReason, int MsgLogType, int MsgLogResult);
        /// <summary>
        /// The period mode is passed as a string, RadioBUttonListQuotOrMensuel, not as a typed
        /// flag.
        /// </summary>
        Task<IEnumerable<StatistiquesLogMsg_Result>> StatistiquesLogMsg(DateTime? DateDebut, DateTime? DateFin, int? Day, int? IDFSite, int? IDFAgent, string RadioBUttonListQuotOrMensuel, int? IDFCompte, string LNG);
    }
}
