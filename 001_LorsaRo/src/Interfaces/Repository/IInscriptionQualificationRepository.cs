/*
 * Declares the asynchronous contract for storing and reading qualifications attached to an
 * inscription, split by a short QualificationType and a site. Records are created, updated and
 * deleted one at a time or as a tag list, and are read back by inscription, by site over a UTC
 * range, or as aggregated customer reviews.
 */
using LorsaRo.Models.QueryResults;
using LorsaRo.Models.TableModels;

namespace LorsaRo.Interfaces.Repository
{
    public interface IInscriptionQualificationRepository
    {
        /// <summary>
        /// Passes the whole set as one Tags string for a single inscription and qualification type.
        /// </summary>
        Task<int> UpdateList(long IDFInscription, string Tags, short QualificationType);
        /// <summary>
        /// IDFInscription is nullable here but required in Update, and Qualification is a float in
        /// both.
        /// </summary>
        Task<int> Insert(long? IDFInscription, int IDFSite, float Qualification, short QualificationType, string? QualificationText);
        Task<int> Update(long IDInscriptionQualification, long IDFInscription, int IDFSite, float Qualification, short QualificationType, string? QualificationText);
        /// <summary>
        /// This overload deletes by the inscription, type and site triple. The overload below it
        /// deletes one row by its own long key.
        /// </summary>
        Task<int> Delete(long IDFInscription, short QualificationType, int IDFSite);
        Task<int> Delete(long IDInscriptionQualification);
        Task<IEnumerable<T_InscriptionQualificationModel>> SelectByIDInscription(long IDFInscription, short QualificationType);
        /// <summary>
        /// The date bounds are named as UTC, so callers must convert local times before passing
        /// them.
        /// </summary>
        Task<IEnumerable<T_InscriptionQualificationModel>> SelectBySite(int IDFsite, short QualificationType, DateTime DateStartUTC, DateTime DateEndUTC);
        Task<IEnumerable<usp_SelectAvisClientResult>> SelectAvisClient(int IDFCompte, int? IDFSite, DateTime? DateDebut, DateTime? DateFin, short? Source, string? Taches);
    }
}
