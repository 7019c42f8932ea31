/*
 * Holds a nullable NbInscription, nullable Jour, Mois and Year, a Libelle, and DateQutotidienne
 * kept as text.
 */
using System;

namespace LorsaRo.Models.QueryResults
{
    public class StatUsagerQuotienParSiteResult
    {
        public Nullable<int> NbInscription { get; set; }
        public Nullable<int> Jour { get; set; }
        public Nullable<int> Mois { get; set; }
        public Nullable<int> Year { get; set; }
        public string DateQutotidienne { get; set; }
        public string Libelle { get; set; }
        
    }

}
