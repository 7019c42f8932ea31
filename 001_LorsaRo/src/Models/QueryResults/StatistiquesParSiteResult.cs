/*
 * Holds NbInscription typed as a nullable double, nullable Jour, Year and Mois, and
 * DateQutotidienne as text. It also carries LibSite, Code_Tache, Libelle and a non-nullable
 * IDFTache.
 */
using System;

namespace LorsaRo.Models.QueryResults
{
    public class StatistiquesParSiteResult
    {
        public Nullable<double> NbInscription { get; set; }
        public Nullable<int> Jour { get; set; }
        public Nullable<int> Year { get; set; }
        public Nullable<int> Mois { get; set; }
        public string DateQutotidienne { get; set; }
        public string LibSite { get; set; }
        public string Code_Tache { get; set; }
        public string Libelle { get; set; }
        public int IDFTache { get; set; }
        
    }

}
