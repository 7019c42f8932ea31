using LorsaRo.Models.QueryResults;

namespace LorsaRo.Interfaces.Repository
{
    /// <summary>
    /// Public API server-side usage rollups (quota and access counters).
    /// </summary>
    public interface IPublicApiUsageRepository : IDisposable
    {
        /// <summary>Read quota counters for a single day.</summary>
        Task<IReadOnlyList<PublicApiQuotaUsageRow>> LoadQuotaDay(DateTime day, CancellationToken ct);

        /// <summary>Write a batch of quota rows.</summary>
        Task WriteQuota(IReadOnlyCollection<PublicApiQuotaUsageRow> rows, CancellationToken ct);

        /// <summary>Write a batch of access rollup rows.</summary>
        Task WriteAccess(IReadOnlyCollection<PublicApiAccessUsageRow> rows, CancellationToken ct);
    }
}
