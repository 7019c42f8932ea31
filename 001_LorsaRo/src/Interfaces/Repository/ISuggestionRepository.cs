/*
 * Declares asynchronous delete, insert, search and update operations for suggestion rows. The
 * writes return an int, and SelectBy returns table-model rows. Every date and foreign-key argument
 * is nullable.
 */
#pragma warning disable CS8604
using LorsaRo.Models.QueryResults;
using LorsaRo.Models.TableModels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LorsaRo.Interfaces.Repository
{
    public interface ISuggestionRepository
    {
        Task<int> DeleteByID(int IDSuggestion);
        Task<int> Insert(string Libelle_Suggestion, string Commentaire, string Type_Suggestion, string Statut_Suggestion, string Auteur_Suggestion, DateTime? Date_Suggestion, string Classification_Webmaster, string Commentaires_WebMaster, string Etat, string Auteur_WebMaster, DateTime? Date_MAJ_WebMaster, int? IDFCompte, int? IDFAgent);
        /// <summary>
        /// SelectBy takes the columns that Insert takes, plus IDSuggestion, keyword,
        /// DebutSuggestion and Finsuggestion, which appear in no write method.
        /// </summary>
        Task<IEnumerable<T_SuggestionDataModel>> SelectBy(int? IDSuggestion, string Libelle_Suggestion, string Commentaire, string Type_Suggestion, string Statut_Suggestion, string Auteur_Suggestion, DateTime? Date_Suggestion, string Classification_Webmaster, string Commentaires_WebMaster, string keyword, string Etat, string Auteur_WebMaster, DateTime? Date_MAJ_WebMaster, DateTime? DebutSuggestion, DateTime? Finsuggestion, int? IDFCompte, int? IDFAgent);
        /// <summary>
        /// Etat, Auteur_WebMaster and Date_MAJ_WebMaster come in the reverse order from Insert;
        /// Etat and Auteur_WebMaster are both strings, so copying Insert's argument order would
        /// swap them without a compile error.
        /// </summary>
        Task<int> Update(int IDSuggestion, string Libelle_Suggestion, string Commentaire, string Type_Suggestion, string Statut_Suggestion, string Auteur_Suggestion, DateTime? Date_Suggestion, string Classification_Webmaster, string Commentaires_WebMaster, DateTime? Date_MAJ_WebMaster, string Auteur_WebMaster, string Etat, int? IDFCompte, int? IDFAgent);
    }
}
