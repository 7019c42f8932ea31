/*
 * Holds NbInscription typed as a nullable double with Jour, Month and Year, DateQutotidienne as
 * text and a Libelle.
 */
using System;

namespace LorsaRo.Models.QueryResults
{
    public class StatistiquesParSiteStatUsagerIntradayParSiteResult
    {
        public Nullable<double> NbInscription { get; set; }
        public Nullable<int> Jour { get; set; }
        public Nullable<int> Month { get; set; }
        public Nullable<int> Year { get; set; }
        public string DateQutotidienne { get; set; }
        public string Libelle { get; set; }
        
    }

}
