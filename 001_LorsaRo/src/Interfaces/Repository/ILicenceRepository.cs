/*
 * Declares the asynchronous contract for a licence count query and a per-account licence update.
 */
using LorsaRo.Models.QueryResults;

namespace LorsaRo.Interfaces.Repository;

public interface ILicenceRepository
{
    Task<IEnumerable<long>> GetCountForInstanceAntipiracy();
    /// <summary>
    /// Each capacity is nullable, and the key is passed as a string.
    /// </summary>
    Task<int> UpdateLicence(int pidcompte, int? pStoragecapacity, int? pDeviceNB, int? psiteNB, string CryptedLicenceKey);
}
