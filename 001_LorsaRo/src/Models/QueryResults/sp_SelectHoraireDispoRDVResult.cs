/*
 * Holds a nullable intervalStartTime, and Debut, fin and myRange as nullable TimeSpans. It also
 * carries NbRDV, MaxRDV, isForced and rate as nullable shorts, and a ListTask text. isForced is a
 * short, not a bool.
 */
using System;

namespace LorsaRo.Models.QueryResults
{
    public class sp_SelectHoraireDispoRDVResult
    {
        public Nullable<System.DateTime> intervalStartTime { get; set; }
        public Nullable<System.TimeSpan> Debut { get; set; }
        public Nullable<System.TimeSpan> fin { get; set; }
        public Nullable<System.TimeSpan> myRange { get; set; }
        public Nullable<short> NbRDV { get; set; }
        public Nullable<short> MaxRDV { get; set; }
        public Nullable<short> isForced { get; set; }
        public string ListTask { get; set; }
        public Nullable<short> rate { get; set; }
        
    }

}
