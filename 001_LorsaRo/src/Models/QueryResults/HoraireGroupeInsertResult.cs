/*
 * Holds the count NbResultCreated and a GroupId string.
 */
namespace LorsaRo.Models.QueryResults
{
    public class HoraireGroupeInsertResult
    {
        public int NbResultCreated { get; set; }
        public string? GroupId { get; set; }
    }
}
