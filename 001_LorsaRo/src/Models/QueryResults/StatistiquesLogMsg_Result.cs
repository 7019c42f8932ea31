/*
 * Holds nullable counts Nb and NbLog, a nullable double Cost, a MessageMean text, nullable Jour,
 * Mois and Year, and a DT text.
 */
using System;

namespace LorsaRo.Models.QueryResults
{
    public class StatistiquesLogMsg_Result
    {
        public Nullable<int> Nb { get; set; }
        public Nullable<int> NbLog { get; set; }
        public Nullable<double> Cost { get; set; }
        public string MessageMean { get; set; }
        public Nullable<int> Jour { get; set; }
        public Nullable<int> Mois { get; set; }
        public Nullable<int> Year { get; set; }
        public string DT { get; set; }
        
    }

}
