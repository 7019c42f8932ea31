/*
 * Declares asynchronous task operations keyed mostly by IDFCompte. The writes return an int, and
 * the reads return task table models or one of several query-result row types. Several reads also
 * take a language string or an IDFSite.
 */
#pragma warning disable CS8601, CS8603, CS8604, CS8629
using LorsaRo.Models.QueryResults;
using LorsaRo.Models.TableModels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LorsaRo.Interfaces.Repository
{
    public interface ITacheRepository
    {
        Task<IEnumerable<usp_ListOfActiveTasksResult>> ActiveList(int IDFCompte);
        Task<int> Delete(int IDTache);
        Task<IEnumerable<T_TacheDataModel>> GetTacheByIDFCompte(int IDFCompte);
        /// <summary>
        /// Update takes these same arguments in this order with IDTache placed first, unlike the
        /// statut contract, where the key comes last.
        /// </summary>
        Task<int> Insert(int IDFCompte, string Libelle, string CodeTache, string Infos, int? Statut_Tache, int? TypeTache, DateTime? DateCreation, DateTime? DateModification, string Auteur, int? AmplitudeRDV, string AdditionalInfos, string TaskProperties);
        /// <summary>
        /// IDTache is the only optional parameter in the interface and defaults to null, so
        /// existing callers may leave it out.
        /// </summary>
        Task<IEnumerable<SelectTache_Result>> List(int? IDFCompte, string LNG, string Libelle, string Code_Tache, int? Statut_Tache, int? Type_Tache, int? IDTache = null);
        Task<IEnumerable<ListOfTasksResult>> ListOfTasks(int IDFCompte, string LNG);


        /// <summary>
        /// Type_Tache comes before IDFSite here but after it in SelectTacheInVue_StatParTache; an
        /// int converts implicitly to int?, so swapped integer arguments still compile.
        /// </summary>
        Task<IEnumerable<T_TacheDataModel>> ListTache(int IDFCompte, int? Type_Tache, int IDFSite, string sqltaches);
        Task<IEnumerable<T_TacheDataModel>> SelectTacheInVue_StatParTache(int IDFCompte, int IDFSite, int? Type_Tache, string Taches);
        Task<IEnumerable<usp_asmx_TypeTacheDispoResult>> TypeTacheDispo(string LNG, int IDFCompte, int IDFSite, string Toutes, string Taches);
        Task<int> Update(int IDTache, int IDFCompte, string Libelle, string CodeTache, string Infos, int? Statut_Tache, int? TypeTache, DateTime? DateCreation, DateTime? DateModification, string Auteur, int? AmplitudeRDV, string AdditionalInfos, string TaskProperties);
    }
}
