/*
 * Holds eight nullable doubles, from Temp_attente and Nb_Inscription to Taux_Occupation and
 * nbMinuteDeRef. Even Nb_Inscription and NB_Serveur are doubles, so they can hold fractions.
 */
namespace LorsaRo.Models.QueryResults
{
    public class SelectTempPrevisionnelResult
    {
        public double? Temp_attente { get; set; }
        public double? Nb_Inscription { get; set; }
        public double? NB_Serveur { get; set; }
        public double? Tx_Arrivee { get; set; }
        public double? TempDeService_Serveur { get; set; }
        public double? TaxuDEService { get; set; }
        public double? Taux_Occupation { get; set; }
        public double? nbMinuteDeRef { get; set; }
    }
}
