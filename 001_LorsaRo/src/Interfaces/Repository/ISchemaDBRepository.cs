/*
 * Declares asynchronous database-administration calls for comparing programmability objects,
 * creating and restoring backups from template file paths, reading backup history and table
 * counts, and reading the SQL Server's local date and time zone.
 */
using LorsaRo.Models.QueryResults;

namespace LorsaRo.Interfaces.Repository
{
    public interface ISchemaDBRepository
    {

        Task<IEnumerable<CompareUpdateSQLProgramabilityResult>> CompareUpdateSQLProgramability();
        Task<int> CreateBackupDB(string PathToTemplateBAK_DB, string PathToTemplateMDF_DB);
        Task<GetLatestDBBackupHistoResult?> GetLatestDBBackupHisto(string param);
        Task<GetNumberOfTableByDBNameResult?> GetNameAndNumberOfTableByDBName(string name);
        Task<int> RestoreModeleDBToAPPCs(string PathToTemplateBAK_DB, string InititalCatalog);
        Task<SQLSrvDateTimeAndTimeZoneResult> GetSQLServerLocalDateTime();
    }
}
