/*
 * Holds one feed entry's Title and Url with a nullable IDFCompte.
 */
namespace LorsaRo.Models.QueryResults
{
    public class GetRSSListByIDFCompteResult
    {
        public string? Title { get; set; }
        public string? Url { get; set; }
        public int? IDFCompte { get; set; }
    }
}
