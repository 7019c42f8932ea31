/*
 * Records a call count for one combination of account, day, Route and Status.
 */
namespace LorsaRo.Models.QueryResults
{
    public sealed class PublicApiAccessUsageRow
    {
        /// <summary>Account the row applies to.</summary>
        public int IdCompte { get; set; }
        /// <summary>Day-level bucket.</summary>
        public System.DateTime Day { get; set; }
        public string? Route { get; set; }
        public int Status { get; set; }
        /// <summary>
        /// Held as a long, so counts above 2,147,483,647 fit.
        /// </summary>
        public long Calls { get; set; }
    }
}
