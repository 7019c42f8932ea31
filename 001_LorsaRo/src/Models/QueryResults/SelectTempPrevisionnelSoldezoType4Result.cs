/*
 * Pairs the strings DureeAttenteL and DureeOperationL with the nullable ints DureeAttente and
 * DureeOperation for one non-nullable IDFTache, along with lblTache and Code_Tache.
 */
namespace LorsaRo.Models.QueryResults
{
    public class SelectTempPrevisionnelSoldezoType4Result
    {
        public string? DureeAttenteL { get; set; }
        public int? DureeAttente { get; set; }
        public int IDFTache { get; set; }
        public string? lblTache { get; set; }
        public string? Code_Tache { get; set; }
        public string? DureeOperationL { get; set; }
        public int? DureeOperation { get; set; }
    }
}
