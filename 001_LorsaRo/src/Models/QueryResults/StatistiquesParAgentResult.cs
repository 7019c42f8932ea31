/*
 * Holds a nullable double Val alongside a text Val2, with IDTache, Code_Tache, Libelle and a
 * Matricule text.
 */
using System;

namespace LorsaRo.Models.QueryResults
{
    public class StatistiquesParAgentResult
    {
        public Nullable<double> Val { get; set; }
        public string Val2 { get; set; }
        public int IDTache { get; set; }
        public string Code_Tache { get; set; }
        public string Libelle { get; set; }
        public string Matricule { get; set; }
        
    }

}
