/*
 * Holds NbInscription typed as a nullable double with Jour, Mois and Year, a Libelle, and
 * DateQutotidienne as a nullable DateTime rather than text.
 */
using System;

namespace LorsaRo.Models.QueryResults
{
    public class StatistiquesParSiteStatUsagerQuotienParSiteResult
    {
        public Nullable<double> NbInscription { get; set; }
        public Nullable<int> Jour { get; set; }
        public Nullable<int> Mois { get; set; }
        public Nullable<int> Year { get; set; }
        public Nullable<System.DateTime> DateQutotidienne { get; set; }
        public string Libelle { get; set; }
        
    }

}
