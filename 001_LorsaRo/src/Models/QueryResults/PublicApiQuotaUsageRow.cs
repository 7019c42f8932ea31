/*
 * Holds for one account and day the Calls count, the Refused count and an int NotifiedPercent.
 */
namespace LorsaRo.Models.QueryResults
{
    public sealed class PublicApiQuotaUsageRow
    {
        /// <summary>Account the row applies to.</summary>
        public int IdCompte { get; set; }
        /// <summary>Day-level bucket.</summary>
        public System.DateTime Day { get; set; }
        public long Calls { get; set; }
        /// <summary>
        /// A separate long, which this class does not derive from Calls.
        /// </summary>
        public long Refused { get; set; }
        public int NotifiedPercent { get; set; }
    }
}
