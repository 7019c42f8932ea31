/*
 * Holds one interval per IDFAgent: an integer ID, non-nullable Date_Debut and Date_Fin, a
 * NomPrenomMat text and a CustomToolTip text. An unassigned date reads DateTime.MinValue.
 */
using System;

namespace LorsaRo.Models.QueryResults
{
    public class StatistiquesParAffectationReceptionResult
    {
        public int ID { get; set; }
        public int IDFAgent { get; set; }
        public System.DateTime Date_Debut { get; set; }
        public System.DateTime Date_Fin { get; set; }
        public string NomPrenomMat { get; set; }
        public string CustomToolTip { get; set; }
        
    }

}
