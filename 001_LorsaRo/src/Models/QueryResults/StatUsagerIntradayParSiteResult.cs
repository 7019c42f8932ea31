/*
 * Holds a nullable NbInscription with nullable Jour, Month and Year, an integer DateQutotidienne
 * and a Libelle. Any number may be null.
 */
using System;

namespace LorsaRo.Models.QueryResults
{
    public class StatUsagerIntradayParSiteResult
    {
        public Nullable<int> NbInscription { get; set; }
        public Nullable<int> Jour { get; set; }
        public Nullable<int> Month { get; set; }
        public Nullable<int> Year { get; set; }
        public Nullable<int> DateQutotidienne { get; set; }
        public string Libelle { get; set; }
        
    }

}
