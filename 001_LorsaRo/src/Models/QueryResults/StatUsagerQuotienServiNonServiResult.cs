/*
 * Holds a nullable NbInscription for one IDFSite, nullable Jour, Mois and Year, and
 * DateQutotidienne as a nullable DateTime. The status appears twice: Statut_Inscription as an int
 * and StatutInscription as text.
 */
using System;

namespace LorsaRo.Models.QueryResults
{
    public class StatUsagerQuotienServiNonServiResult
    {
        public Nullable<int> NbInscription { get; set; }
        public int IDFSite { get; set; }
        public Nullable<int> Jour { get; set; }
        public Nullable<int> Mois { get; set; }
        public Nullable<int> Year { get; set; }
        public Nullable<System.DateTime> DateQutotidienne { get; set; }
        public int Statut_Inscription { get; set; }
        public string Code_Site { get; set; }
        public string Libelle { get; set; }
        public string StatutInscription { get; set; }
        
    }

}
