/*
 * Declares one asynchronous insert linking a task to an optional affectation and an optional
 * inscription.
 */
using LorsaRo.Models.QueryResults;

namespace LorsaRo.Interfaces.Repository
{
    public interface ILienTacheRepository
    {
        Task<int> Insert(int IDFTache, int? IDFAffectation, long? IDFInscription);
    }
}
