/*
 * Declares two asynchronous operations: StatdeRef returns stat rows for an optional IDFSite and
 * IDFCompte with Lng, and UpdateStatsTask returns an int from arguments that are all nullable.
 */
#pragma warning disable CS8604
using LorsaRo.Models.QueryResults;
using LorsaRo.Models.TableModels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LorsaRo.Interfaces.Repository
{
    public interface ITacheStatsRepository
    {
        Task<IEnumerable<usp_Stats_StatdeRefResult>> StatdeRef(int? IDFSite, int? IDFCompte, string Lng);
        Task<int> UpdateStatsTask(DateTime? mindate, int? TopEchantillon, bool? IsFromTrigger, int? CurIDcompte);
    }
}
