/*
 * Carries a Treated count and a nullable AvgOperationSec, which can be missing while the count is
 * set.
 */
namespace LorsaRo.Models.QueryResults
{
    public class AgentTreatedStatsResult
    {
        public int Treated { get; set; }
        public int? AvgOperationSec { get; set; }
    }
}
