/*
 * Holds NbInscription typed as a nullable double with nullable heure, Jour, Mois and Year, and
 * DateQutotidienne as text. It also carries LibSite, a non-nullable IDSite, and IDFTache, Libelle
 * and Code_Tache.
 */
using System;

namespace LorsaRo.Models.QueryResults
{
    public class StatistiquesParTacheResult
    {
        public Nullable<double> NbInscription { get; set; }
        public Nullable<int> heure { get; set; }
        public Nullable<int> Jour { get; set; }
        public Nullable<int> Mois { get; set; }
        public Nullable<int> Year { get; set; }
        public string DateQutotidienne { get; set; }
        public string LibSite { get; set; }
        public int IDFTache { get; set; }
        public string Libelle { get; set; }
        public string Code_Tache { get; set; }
        public int IDSite { get; set; }
        
    }

}
