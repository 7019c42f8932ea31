/*
 * Pairs a database name with its tablesCount, which defaults to 0.
 */
namespace LorsaRo.Models.QueryResults
{
    public class GetNumberOfTableByDBNameResult
    {
        public string? name { get; set; }
        public int tablesCount { get; set; }
    }
}
