/*
 * Holds a nullable NbInscription with Jour, Semaine, Mois and Year, DateQutotidienne as text, and
 * IDFSite with Code_Site. The status comes in three forms: Statut_Inscription as an int, and
 * StatutInscription and StatutInscriptionbis as text.
 */
using System;

namespace LorsaRo.Models.QueryResults
{
    public class StatistiquesAbandonStatUsagerHebdomadaireServiNonServiResult
    {
        public Nullable<int> NbInscription { get; set; }
        public int IDFSite { get; set; }
        public Nullable<int> Jour { get; set; }
        public Nullable<int> Semaine { get; set; }
        public Nullable<int> Mois { get; set; }
        public Nullable<int> Year { get; set; }
        public string DateQutotidienne { get; set; }
        public int Statut_Inscription { get; set; }
        public string Code_Site { get; set; }
        public string Libelle { get; set; }
        public string StatutInscription { get; set; }
        public string StatutInscriptionbis { get; set; }
        /// <summary>
        /// This one is nullable, unlike Statut_Inscription, which reads 0 when never assigned.
        /// </summary>
        public Nullable<int> IDStatutParent { get; set; }
        
    }

}
