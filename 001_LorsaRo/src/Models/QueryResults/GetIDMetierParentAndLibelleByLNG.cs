/*
 * Pairs a nullable IDMetierParent with a nullable Libelle string, and both start as null.
 */
namespace LorsaRo.Models.QueryResults
{
    public class GetIDMetierParentAndLibelleByLNG
    {
        public int? IDMetierParent { get; set; }
        public string? Libelle { get; set; }
    }
}
