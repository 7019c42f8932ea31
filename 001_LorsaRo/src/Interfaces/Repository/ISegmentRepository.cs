/*
 * Declares asynchronous access to segment content rows, which link to a parent through
 * IDFParentSegmentContent and can be flagged as playlists by IsPL; it offers insert, select,
 * update and delete plus reads of child media, playlists, item counts and treeview content per
 * account and language.
 */
using LorsaRo.Models.QueryResults;
using LorsaRo.Models.TableModels;

namespace LorsaRo.Interfaces.Repository
{
    public interface ISegmentRepository
    {
        Task<int> Delete(int IDSegmentContent);
        Task<IEnumerable<GetChildsMediaResult>> GetChildsMedia(int IDParent, int IDCompte, string lng);
        Task<GetNbItemInPlResult> GetNBItemsinPL(int IDFCompte);
        Task<IEnumerable<GetPlaylistsByIDFCompteResult>> GetPlaylistsByIDFCompte(int IDCompte);
        Task<IEnumerable<T_SegmentContentDataModel>> GetPlByIDFCompte(int IDFCompte);
        /// <summary>
        /// TypesAllowed is a single string, not a collection, so a caller wanting several types
        /// must encode them into that one value.
        /// </summary>
        Task<IEnumerable<GetTreeviewContentResult>> GetTreeviewContent(int IDCompte, string TypesAllowed, string Lng);
        Task<int> Insert(int? IDFCompte, int? IDFParentSegmentContent, string TitleSegmentContent, bool? IsPL, string Comments, string Properties, int? TypeSegmentContent, int? StatutSegmentContent, DateTime? Date_MAJ, string Auteur_MAJ, string LNG);
        /// <summary>
        /// Select and Update share one parameter list that starts with IDSegmentContent, while
        /// Insert takes the same list without it.
        /// </summary>
        Task<IEnumerable<T_SegmentContentDataModel>> Select(int? IDSegmentContent, int? IDFCompte, int? IDFParentSegmentContent, string TitleSegmentContent, bool? IsPL, string Comments, string Properties, int? TypeSegmentContent, int? StatutSegmentContent, DateTime? Date_MAJ, string Auteur_MAJ, string LNG);
        Task<int> Update(int? IDSegmentContent, int? IDFCompte, int? IDFParentSegmentContent, string TitleSegmentContent, bool? IsPL, string Comments, string Properties, int? TypeSegmentContent, int? StatutSegmentContent, DateTime? Date_MAJ, string Auteur_MAJ, string LNG);
    }
}
