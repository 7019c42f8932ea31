/*
 * Holds a nullable NbInscription and Year, an integer DateQutotidienne, a Libelle and a
 * StatutInscription text. No site id is carried.
 */
using System;

namespace LorsaRo.Models.QueryResults
{
    public class StatistiquesAbandonStatUsagerIntradayNonServisResult
    {
        public Nullable<int> NbInscription { get; set; }
        public Nullable<int> Year { get; set; }
        public Nullable<int> DateQutotidienne { get; set; }
        public string Libelle { get; set; }
        public string StatutInscription { get; set; }
        
    }

}
