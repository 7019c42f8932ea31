/*
 * Declares the asynchronous contract for statut records. Every member returns a Task. The five
 * writes yield an int, and the five reads yield sequences of strings, query-result rows or
 * table-model rows. Most members take Lng and Table_liee, while List2, ListRootStatus, Insert and
 * Update also take a nullable SpecificIDFCompte.
 */
#pragma warning disable CS8600, CS8601, CS8602, CS8604
using LorsaRo.Models.QueryResults;
using LorsaRo.Models.TableModels;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LorsaRo.Interfaces.Repository
{
    public interface IStatutRepository
    {
        Task<int> Delete(int IDStatut);
        Task<IEnumerable<string>> GetDistinctLibelleFromStatus();
        Task<IEnumerable<GetStatutDroitAgentResult>> GetDroitBackWebOfficeUser(string Lng, string Table_liee);
        Task<int> Insert(int? IDStatutParent, string Libelle, string Lng, string Table_liee, int? SpecificIDFCompte);
        Task<IEnumerable<usp_list_statutResult>> List(string Lng, string Table_liee);
        Task<IEnumerable<T_StatutDataModel>> List2(string Lng, string Table_liee, int? SpecificIDFCompte);
        Task<IEnumerable<T_StatutDataModel>> ListRootStatus(string Lng, string Table_liee, int? SpecificIDFCompte);
        /// <summary>
        /// Update repeats Insert's arguments in the same order and adds IDStatut as the last
        /// parameter, so a positional caller must append the key rather than put it first.
        /// </summary>
        Task<int> Update(int? IDStatutParent, string Libelle, string Lng, string Table_liee, int? SpecificIDFCompte, int IDStatut);
        Task<int> UpdateLibelleFromStatus(string libelle, string libelleTraduit, string lng);
        Task<int> UpdateTargetLngFromFrench(string TargetLng);
    }
}
