/*
 * Holds a nullable double Val and a text Val2 keyed by IDFGuichet and IDTache, with Code_guichet,
 * Code_Tache and a Libelle.
 */
using System;

namespace LorsaRo.Models.QueryResults
{
    public class StatistiquesParGuichetResult
    {
        public Nullable<double> Val { get; set; }
        public string Val2 { get; set; }
        public string Code_Tache { get; set; }
        public string Libelle { get; set; }
        public int IDFGuichet { get; set; }
        public string Code_guichet { get; set; }
        public int IDTache { get; set; }
        
    }

}
