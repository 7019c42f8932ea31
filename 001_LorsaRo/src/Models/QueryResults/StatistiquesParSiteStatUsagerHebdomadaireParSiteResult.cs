/*
 * Holds NbInscription typed as a nullable double with Jour, Semaine, Mois and Year,
 * DateQutotidienne as text and a Libelle. Any numeric field may be null.
 */
using System;

namespace LorsaRo.Models.QueryResults
{
    public class StatistiquesParSiteStatUsagerHebdomadaireParSiteResult
    {
        public Nullable<double> NbInscription { get; set; }
        public Nullable<int> Jour { get; set; }
        public Nullable<int> Semaine { get; set; }
        public Nullable<int> Mois { get; set; }
        public Nullable<int> Year { get; set; }
        public string DateQutotidienne { get; set; }
        public string Libelle { get; set; }
        
    }

}
