/*
 * Declares the asynchronous contract for device and site log records, keyed by a long IDLog.
 */
using LorsaRo.Models.QueryResults;

namespace LorsaRo.Interfaces.Repository
{
    public interface ILogRepository
    {
        Task<int> Delete(long IDLog);
        /// <summary>
        /// Returns a long rather than a row count, and takes the same columns that Update takes
        /// after its key.
        /// </summary>
        Task<long> Insert(int? IDFDevice, int? IDFSite, DateTime? LogStartTime, DateTime? LogEndTime, string Error, string ExchangeFrom, int? ExchangeIDCompte, string Properties, string FilePlayed, int? Type_Log, int? Statut_Log, DateTime? Date_MAJ);
        Task<int> PrinterNotification(int? IDSite, int? IDCompte, string ImmatDevice, int? Reason, string Other, string ErrorTxt);
        /// <summary>
        /// Every column is accepted as a filter, with Lng and IDFCompte added for the output and
        /// the account scope.
        /// </summary>
        Task<IEnumerable<usp_T_Log_SelectResult>> Select(long? IDLog, int? IDFDevice, int? IDFSite, DateTime? LogStartTime, DateTime? LogEndTime, string Error, string ExchangeFrom, int? ExchangeIDCompte, string Properties, string FilePlayed, int? Type_Log, int? Statut_Log, DateTime? Date_MAJ, string Lng, int? IDFCompte);
        /// <summary>
        /// Returns a long like Insert, not the int returned by Delete.
        /// </summary>
        Task<long> Update(long IDLog, int? IDFDevice, int? IDFSite, DateTime? LogStartTime, DateTime? LogEndTime, string Error, string ExchangeFrom, int? ExchangeIDCompte, string Properties, string FilePlayed, int? Type_Log, int? Statut_Log, DateTime? Date_MAJ);
    }
}
