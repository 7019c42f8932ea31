/*
 * Pairs a TempAttente string with a nullable int WaitingTimeInseconds.
 */
namespace LorsaRo.Models.QueryResults
{
    public class SelectTempPrevisionnelSoldezoType1Result
    {
        public string? TempAttente { get; set; }
        public int? WaitingTimeInseconds { get; set; }
    }
}
