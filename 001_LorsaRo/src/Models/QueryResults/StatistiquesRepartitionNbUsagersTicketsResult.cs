/*
 * Holds a nullable integer NbInscription and a nullable double Pourcentage, with Code_Tache,
 * Libelle and a non-nullable IDFTache.
 */
using System;

namespace LorsaRo.Models.QueryResults
{
    public class StatistiquesRepartitionNbUsagersTicketsResult
    {
        public Nullable<int> NbInscription { get; set; }
        public string Code_Tache { get; set; }
        public int IDFTache { get; set; }
        public string Libelle { get; set; }
        public Nullable<double> Pourcentage { get; set; }
        
    }

}
