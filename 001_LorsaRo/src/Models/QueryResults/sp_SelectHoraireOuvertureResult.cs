/*
 * Holds a nullable intervalStartTime with debut and fin as nullable TimeSpans, but myRange is text
 * rather than a TimeSpan.
 */
using System;

namespace LorsaRo.Models.QueryResults
{
    public class sp_SelectHoraireOuvertureResult
    {
        public Nullable<System.DateTime> intervalStartTime { get; set; }
        public Nullable<System.TimeSpan> debut { get; set; }
        public Nullable<System.TimeSpan> fin { get; set; }
        public string myRange { get; set; }
        
    }

}
