/*
 * Holds a nullable double NbInscription with Jour, Mois, Year and a text DateQutotidienne, plus
 * Code_Tache, Libelle and IDFTache.
 */
using System;

namespace LorsaRo.Models.QueryResults
{
    public class StatistiquesParTacheDateQutotidienneStatUsagerHebdomadaireParTacheResult
    {
        public Nullable<double> NbInscription { get; set; }
        public Nullable<int> Jour { get; set; }
        public string DateQutotidienne { get; set; }
        public Nullable<int> Mois { get; set; }
        public Nullable<int> Year { get; set; }
        /// <summary>
        /// LibSite is a nullable int here, while the sibling per-IDFTache classes type LibSite as a
        /// string.
        /// </summary>
        public Nullable<int> LibSite { get; set; }
        public string Code_Tache { get; set; }
        public string Libelle { get; set; }
        public int IDFTache { get; set; }
        
    }

}
