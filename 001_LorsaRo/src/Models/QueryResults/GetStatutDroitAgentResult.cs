/*
 * Pairs a nullable IDStatutParent with its Libelle text, and both start as null.
 */
namespace LorsaRo.Models.QueryResults
{
    public class GetStatutDroitAgentResult
    {
        public int? IDStatutParent { get; set; }
        public string? Libelle { get; set; }
    }
}
