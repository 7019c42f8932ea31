/*
 * Holds the same fields as StatUsagerQuotienServiNonServiResult plus a nullable IDStatutParent.
 * These are a nullable NbInscription, Jour, Mois and Year, DateQutotidienne as a nullable
 * DateTime, IDFSite, Code_Site, Libelle, and the status as int and text.
 */
using System;

namespace LorsaRo.Models.QueryResults
{
    public class StatistiquesAbandonStatUsagerQuotienServiNonServiResult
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
        public Nullable<int> IDStatutParent { get; set; }
        
    }

}
