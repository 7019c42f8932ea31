/*
 * Pairs one non-nullable DateTime value with a time-zone string in a single row.
 */
using System;

namespace LorsaRo.Models.QueryResults
{
    public class SQLSrvDateTimeAndTimeZoneResult
    {
        public DateTime SQLDateTime { get; set; }
        public string SQLTimeZone { get; set; }
        
    }

}
