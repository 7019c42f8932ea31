/*
 * Holds NbInscription typed as a nullable double with Jour, Month and Year, and DateQutotidienne
 * as text. It also carries LibSite, Code_Tache, Libelle and a non-nullable IDFTache.
 */
using System;

namespace LorsaRo.Models.QueryResults
{
    public class StatistiquesParTacheDateQutotidienneStatUsagerIntradayParTacheResult
    {
        public Nullable<double> NbInscription { get; set; }
        public Nullable<int> Jour { get; set; }
        public Nullable<int> Month { get; set; }
        public Nullable<int> Year { get; set; }
        public string DateQutotidienne { get; set; }
        public string LibSite { get; set; }
        public string Code_Tache { get; set; }
        public string Libelle { get; set; }
        public int IDFTache { get; set; }
        
    }

}
