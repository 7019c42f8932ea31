/*
 * Declares the asynchronous contract for media items, their categories and playlist entries. It
 * covers removal in several forms, ordering, play tracking and exchange, and lookups by id,
 * category, path or a packed list of ids. Media use int ids, and IDFCategorieContent links media
 * and playlist items to a category.
 */
using LorsaRo.Models.QueryResults;
using LorsaRo.Models.TableModels;

namespace LorsaRo.Interfaces.Repository
{
    public interface IMediaContentRepository
    {
        /// <summary>
        /// This is one of four int-keyed removals: DeleteMediaByID, DeleteMediaWithForeignKeyById,
        /// UpdateDeleteMedia and Delete. Check which one a caller needs before changing any of
        /// them.
        /// </summary>
        Task<int> DeleteMediaByID(int IDMediaContent);
        Task<int> DeleteMediaWithForeignKeyById(int IDMediaContent);
        Task<IEnumerable<SelectDisplayIncludingExceptionsResult>> SelectDisplayIncludingExceptions(int IDFCompte, string LNG, string Jour, DateTime? Date_Exception, DateTime Date_ExceptionMin, DateTime Date_ExceptionMax, int? IDFSite, int IDFDevice, int Statut, int Type);
        Task<IEnumerable<int>> SelectMediaByIDFCategorieContent(int IDFCategorieContent);
        Task<IEnumerable<string>> SelectPathContentByIDMediaContent(int IDMediaContent);
        /// <summary>
        /// The ids are passed as one string, not a collection.
        /// </summary>
        Task<IEnumerable<SelectMediaContentBySeveralIDResult>> SelectMediaContentBySeveralID(string ids_content_to_request);
        /// <summary>
        /// The return type is nullable, so an item without properties can come back as null.
        /// </summary>
        Task<string?> SelectPropertiesByIDMediaContent(int IDMediaContent);
        Task<int> CountMediaByPathContent(string PathContent);
        Task<int> SetOrdering(short? ordering, int IDMediaContent);
        Task<int> UpdateDeleteMedia(int IDMediaContent);

        /// <summary>
        /// Returns strings and takes the played file plus an optional FileID for the device named
        /// by DeviceIdentity.
        /// </summary>
        Task<IEnumerable<string>> FlagMediaPlayed(string DeviceIdentity, string FilePlayed, string Properties, int? FileID);
        Task<int> InsertItemToPL(int? IDFMediaContent, int? IDFCategorieContent, DateTime? Date_MAJ, string Auteur_MAJ, short? Ordering);
        Task<IEnumerable<usp_ItemToPL_SelectResult>> SelectItemToPl(int? IDFCategorieContent, string LNG);
        Task<IEnumerable<usp_SelectPlayMediaExhangeResult>> SelectPlayMediaExchange(int IDCompte);
        Task<IEnumerable<T_MediaContentDataModel>> SelectPlayMyMedia(int IDFCategorieContent);
        Task<int> Delete(int IDMediaContent);
        /// <summary>
        /// IDFMEdiaContent is a nullable reference to another media item. Update takes the same
        /// columns after its IDMediaContent key.
        /// </summary>
        Task<int> Insert(int? IDFMEdiaContent, int? IDFCompte, int? IDFCategorieContent, string PathContent, string? TitleContent, string? TextContent, int? DefaultDuree, short? DefaultVolume, string Properties, string Comments, string MediaType, string LNG, int? TypeContent, int? StatutContent, string Auteur_MAJ, DateTime? Date_MAJ, int? MediaLength, int? MediaExchangeStatus, short? Ordering);
        /// <summary>
        /// Every column is accepted as a filter, mirroring the Insert and Update column list.
        /// </summary>
        Task<IEnumerable<usp_T_MediaContent_SelectResult>> SelectBy(int? IDMediaContent, int? IDFMediaContent, int? IDFCompte, int? IDFCategorieContent, string PathContent, string TitleContent, string TextContent, int? DefaultDuree, short? DefaultVolume, string Properties, string Comments, string MediaType, string LNG, int? TypeContent, int? StatutContent, string Auteur_MAJ, DateTime? Date_MAJ, int? MediaLength, int? MediaExchangeStatus, short? Ordering);
        Task<int> Update(int IDMediaContent, int? IDFMEdiaContent, int? IDFCompte, int? IDFCategorieContent, string PathContent, string TitleContent, string TextContent, int? DefaultDuree, short? DefaultVolume, string Properties, string Comments, string MediaType, string LNG, int? TypeContent, int? StatutContent, string Auteur_MAJ, DateTime? Date_MAJ, int? MediaLength, int? MediaExchangeStatus, short? Ordering);
    }
}
