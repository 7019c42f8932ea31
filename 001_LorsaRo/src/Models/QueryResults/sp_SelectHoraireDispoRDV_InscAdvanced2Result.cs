/*
 * Holds the first six fields of sp_SelectHoraireDispoRDVResult with the same types: a nullable
 * intervalStartTime, three nullable TimeSpans, and nullable short NbRDV and MaxRDV.
 */
using System;

namespace LorsaRo.Models.QueryResults
{
    public class sp_SelectHoraireDispoRDV_InscAdvanced2Result
    {
        public Nullable<System.DateTime> intervalStartTime { get; set; }
        public Nullable<System.TimeSpan> Debut { get; set; }
        public Nullable<System.TimeSpan> fin { get; set; }
        public Nullable<System.TimeSpan> myRange { get; set; }
        public Nullable<short> NbRDV { get; set; }
        public Nullable<short> MaxRDV { get; set; }
        
    }

}
