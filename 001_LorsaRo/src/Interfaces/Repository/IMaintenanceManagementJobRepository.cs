/*
 * Declares asynchronous maintenance operations: reading the last backup and running a raw SQL
 * string.
 */
using LorsaRo.Models.QueryResults;

namespace LorsaRo.Interfaces.Repository;

public interface IMaintenanceManagementJobRepository
{
    Task<GetLastBackUpResult> GetLastBackup();
    /// <summary>
    /// CommandTimeOut defaults to 30 when the caller omits it.
    /// </summary>
    Task<int> ExecuteSqlRaw(string SqlRaw, int CommandTimeOut = 30);
}
