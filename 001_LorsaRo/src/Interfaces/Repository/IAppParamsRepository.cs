/*
 * Declares the asynchronous data-access contract for application parameters. Reads return
 * sequences of T_AppParamsDataModel, either per account or for the current host. Every write,
 * delete and maintenance call returns only an int.
 */
namespace LorsaRo.Interfaces.Repository;

public interface IAppParamsRepository
{
    Task<int> DeleteByIDFCompte(int IDFCompte);
    Task<int> DeleteByIDParam(int IDAppParam);
    Task<int> DeleteObseleteParam();
    Task<int> DeleteParamDoublons();
    /// <summary>
    /// The command timeout is optional and defaults to 30 when the caller omits it.
    /// </summary>
    Task<int> ExecuteSqlRaw(string SqlRaw, int CommandTimeOut = 30);
    Task<IEnumerable<LorsaRo.Models.TableModels.T_AppParamsDataModel>> GetDefaultDbParams();
    Task<int> MiseAJourParam();
    Task<int> ReseedT_AppParams();
    Task<IEnumerable<LorsaRo.Models.TableModels.T_AppParamsDataModel>> SelectALLByIDCompte(int IDFCompte);
    Task<IEnumerable<LorsaRo.Models.TableModels.T_AppParamsDataModel>> SelectByAppPublicURLAndCurrentHost(string CurrentHost);
    Task<int> TableImportsFromDefault(int pidCompteDest);
    /// <summary>
    /// UpdateByIDParam below takes the same positional parameters in the same order, plus
    /// IDAppParam as its last argument, so a change to one list should be mirrored in the other.
    /// </summary>
    Task<int> TableInsert(string nom, int ParamGroup, string valeur, string valeurs_possibles, string TypeParam, string Commentaires, bool IsPublic, int IDFCompte, string Properties, string PrivateComments, int StatutParam, string Auteur);
    Task<int> UpdateByIDParam(string nom, int ParamGroup, string valeur, string valeurs_possibles, string TypeParam, string Commentaires, bool IsPublic, int IDFCompte, string Properties, string PrivateComments, int StatutParam, string Auteur, int IDAppParam);
    Task<int> UpdateCommentFromDefault();
    /// <summary>
    /// ParamGroup is a string here, while TableInsert and UpdateByIDParam take it as an int.
    /// </summary>
    Task<int> UpdateDefaultByNomParam(string ParamGroup, string TypeParam, string Commentaires, string Valeur_Possibles, string NomParam);
    /// <summary>
    /// This method and the next two each take only a target language code.
    /// </summary>
    Task<int> UpdateHomeMessageLanguage(string TargetLng);
    Task<int> UpdateParamLanguage(string TargetLng);
    Task<int> UpdateValeursPossiblesLanguage(string TargetLng);
    Task<int> UpgradeParamsWithLNG();
}
