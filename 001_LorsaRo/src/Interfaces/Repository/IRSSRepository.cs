/*
 * Declares the asynchronous data-access contract for RSS feed entries, looked up by URL, title,
 * category, language and account identifier; every member returns a Task that callers must await.
 */
using LorsaRo.Models.QueryResults;
using LorsaRo.Models.TableModels;

namespace LorsaRo.Interfaces.Repository
{
    public interface IRSSRepository
    {
        Task<int> DeleteByURL(string URL);
        Task<int> DeleteByURLAndCompte(string URL, int IDFCompte);
        Task<IEnumerable<GetRSSListByIDFCompteResult>> GetTop100RSSListByIDFCompte(int? IDFCompte);
        Task<int> Insert(int? IDCompte, string MAJRSSURL, string MAJRSSTitle, string lng, string Categorie);
        /// <summary>
        /// Takes the same inputs as Insert except the category, and yields a string rather than an
        /// int.
        /// </summary>
        Task<string> InsertAndUpdateURL(int? IDCompte, string MAJRSSURL, string MAJRSSTitle, string lng);
        Task<IEnumerable<T_RSSDataModel>> SelectBy(int? iDrss, string Title, string Categorie, string Url, int? IDFCompte, bool? isCustomRSS, string LNG);
        Task<IEnumerable<string>> SelectByURLAndIDFCompte(int? IDFCompte, string MAJRSSURL);
        Task<int> Update(int? IDCompte, string MAJRSSURL, string OldUrl, string MAJRSSTitle, string lng);
        Task<int> UpdateTitleRSSByURLAndIDFCompte(string URL, string Title, int IDFCompte);

    }
}
