/*
 * Holds two nullable integer counts, Nb_ok and Nb_ko, a nullable double Taux_Abandon and a
 * Libelle. Any numeric field may be null.
 */
using System;

namespace LorsaRo.Models.QueryResults
{
    public class StatTauxDabandonParSiteResult
    {
        public Nullable<int> Nb_ok { get; set; }
        public Nullable<int> Nb_ko { get; set; }
        public Nullable<double> Taux_Abandon { get; set; }
        public string Libelle { get; set; }
        
    }

}
