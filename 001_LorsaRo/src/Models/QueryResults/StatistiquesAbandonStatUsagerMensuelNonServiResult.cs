/*
 * Holds a nullable NbInscription per IDFSite with Mois and Year but no Jour, and DateQutotidienne
 * as text. It also carries Code_Site, Libelle, the status as int and text, and a nullable
 * IDStatutParent.
 */
using System;

namespace LorsaRo.Models.QueryResults
{
    public class StatistiquesAbandonStatUsagerMensuelNonServiResult
    {
        public Nullable<int> NbInscription { get; set; }
        public int IDFSite { get; set; }
        public Nullable<int> Mois { get; set; }
        public Nullable<int> Year { get; set; }
        public string DateQutotidienne { get; set; }
        public int Statut_Inscription { get; set; }
        public string Code_Site { get; set; }
        public string Libelle { get; set; }
        public string StatutInscription { get; set; }
        public Nullable<int> IDStatutParent { get; set; }
        
    }

}
