/*
 * Declares asynchronous operations for type records, keyed by Lng, Table_liee and a nullable
 * SpecificIDFCompte. The writes return an int. GetIsCat and GetTypeCat return a single result, and
 * the other reads return sequences.
 */
#pragma warning disable CS8604
using LorsaRo.Models.QueryResults;
using LorsaRo.Models.TableModels;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LorsaRo.Interfaces.Repository
{
    public interface ITypeRepository
    {
        /// <summary>
        /// CreateMissingType and Insert2 are the only members that take the trailing DEFAULTLNG,
        /// OTHERLNGPRIVATE and OTHERLNGPUBLIC strings.
        /// </summary>
        Task<int> CreateMissingType(string Lng, string Table_liee, int? SpecificIDFCompte, string DEFAULTLNG, string OTHERLNGPRIVATE, string OTHERLNGPUBLIC);
        Task<int> Delete(int IDType);
        Task<IEnumerable<string>> GetDistinctLibelleFromType();
        Task<usp_Q_TType_TSegmentContent_Select_isCatResult> GetIsCat(string LNG, int IDCat);
        Task<usp_Q_TSegmentContent_TType_Select_getTypeCatResult> GetTypeCat(int IDSegmentContent, string Lng);
        Task<int> Insert2(int? IDTypeParent, string Libelle, string Lng, string Table_liee, int? SpecificIDFCompte, string DEFAULTLNG, string OTHERLNGPRIVATE, string OTHERLNGPUBLIC);
        Task<IEnumerable<usp_list_typeResult>> List(string Lng, string Table_liee, int? SpecificIDFCompte);
        Task<IEnumerable<T_TypeDataModel>> ListRootType(string Lng, string Table_liee, int? SpecificIDFCompte);
        Task<IEnumerable<T_TypeDataModel>> List2(string Lng, string Table_liee, int? SpecificIDFCompte);
        /// <summary>
        /// IDTypeParent is a non-nullable int here but int? in Insert2, so Update cannot pass null
        /// for it. Libelle also moves from second place to fourth.
        /// </summary>
        Task<int> Update(int IDType, string Lng, string Table_liee, string Libelle, int IDTypeParent, int? SpecificIDFCompte);

        /// <summary>
        /// Has the same three-string signature as UpdateLibelleFromStatus in the statut contract.
        /// </summary>
        Task<int> TranslateStatusType(string libelle, string libelleTraduit, string lng);
        Task<int> UpdateTargetLngFromFrench(string TargetLng);
    }
}
