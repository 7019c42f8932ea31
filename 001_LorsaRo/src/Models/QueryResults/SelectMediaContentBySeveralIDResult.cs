/*
 * Holds one IDMediaContent with its PathContent, TitleContent and TextContent, and all three text
 * fields are nullable.
 */
namespace LorsaRo.Models.QueryResults
{
    public class SelectMediaContentBySeveralIDResult
    {
        public int IDMediaContent { get; set; }
        public string? PathContent { get; set; }
        public string? TitleContent { get; set; }
        public string? TextContent { get; set; }
    }
}
