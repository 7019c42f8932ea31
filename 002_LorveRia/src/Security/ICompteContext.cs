/*
 * Exposes one asynchronous call that returns a CompteSnapshot.
 */
using System.Threading.Tasks;

namespace LorveRia.Security
{
    public interface ICompteContext
    {
        Task<CompteSnapshot> GetAsync();
    }
}
