/*
 * Declares one asynchronous query returning parent ids and labels for a language code.
 */
using LorsaRo.Models.QueryResults;

namespace LorsaRo.Interfaces.Repository
{
    public interface IMetierRepository
    {
        Task<IEnumerable<GetIDMetierParentAndLibelleByLNG>> GetIDMetierParentAndLibelleByLNG(string LNG);
    }
}
