/*
 * Holds a redirect string and isfreeaccount, which is held as a nullable double rather than a
 * bool.
 */
namespace LorsaRo.Models.QueryResults
{
    public class PublicScreenToDisplayResult
    {
        public string? redirect { get; set; }
        public double? isfreeaccount { get; set; }
    }
}
