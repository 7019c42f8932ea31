/*
 * Holds a nullable NbInscription with IDFSite, Code_Site and Libelle, and an integer
 * DateQutotidienne. The status comes as both int and text, plus a nullable IDStatutParent.
 */
using System;

namespace LorsaRo.Models.QueryResults
{
    public class StatistiquesAbandonResult
    {
        public Nullable<int> NbInscription { get; set; }
        public int IDFSite { get; set; }
        public Nullable<int> DateQutotidienne { get; set; }
        public int Statut_Inscription { get; set; }
        public string Code_Site { get; set; }
        public string Libelle { get; set; }
        public string StatutInscription { get; set; }
        public Nullable<int> IDStatutParent { get; set; }
        
    }

}
