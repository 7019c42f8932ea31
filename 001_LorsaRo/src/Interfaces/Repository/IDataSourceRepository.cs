using LorsaRo.Models.QueryResults;

namespace LorsaRo.Interfaces.Repository;

/// <summary>
/// Acc&#232;s aux donn&#233;es &#171; sources de donn&#233;es externes &#187; et leurs mappings (proc&#233;dures stock&#233;es T_DataSource_* / T_DataMapping_*).
/// Les secrets (mot de passe, cl&#233; API) sont chiffr&#233;s par l&#8217;appelant (IDataSourceService) avant d&#8217;&#234;tre pass&#233;s ici.
/// </summary>
public interface IDataSourceRepository
{
    /// <summary>
    /// Every call is scoped by idCompte so that rows of one account are never read or changed
    /// through another.
    /// </summary>
    Task<IEnumerable<DataSourceListRow>> GetSourcesByCompte(int idCompte);
    Task<DataSourceRow?> GetSource(int idCompte, int idDataSource);
    /// <summary>
    /// secretChiffre may be null when the source has no secret.
    /// </summary>
    Task<DataSourceWriteResult> InsertSource(int idCompte, DataSourceRow row, byte[]? secretChiffre, string auteur);
    /// <summary>
    /// remplacerSecret decides whether the stored secret is overwritten; when it is false, the
    /// secret passed in is not meant to replace the stored one.
    /// </summary>
    Task<DataSourceWriteResult> UpdateSource(int idCompte, DataSourceRow row, byte[]? secretChiffre, bool remplacerSecret, string auteur);
    Task<DataSourceWriteResult> DeleteSource(int idCompte, int idDataSource);

    /// <summary>
    /// Mappings are listed for one data source but fetched one at a time by mapping id alone, still
    /// inside the account.
    /// </summary>
    Task<IEnumerable<DataMappingRow>> GetMappings(int idCompte, int idDataSource);
    Task<DataMappingRow?> GetMapping(int idCompte, int idDataMapping);
    Task<DataSourceWriteResult> InsertMapping(int idCompte, DataMappingRow row, string auteur);
    Task<DataSourceWriteResult> UpdateMapping(int idCompte, DataMappingRow row, string auteur);
    Task<DataSourceWriteResult> DeleteMapping(int idCompte, int idDataMapping);
}
