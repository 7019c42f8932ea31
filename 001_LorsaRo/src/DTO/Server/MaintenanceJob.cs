/*
 * Plain record of one maintenance command run: what ran, when in UTC, whether it succeeded, how
 * long it took, and any error.
 */
using System;

namespace LorsaRo.DTO.Server
{
    public class MaintenanceJob
    {
        public string Cmd { get; set; }
        public DateTime DateUTC { get; set; }
        public bool OK { get; set; }
        public string Sql { get; set; }
        public string Comments { get; set; }
        public double Duration { get; set; }
        public string ExceptionMessage { get; set; }
    }
}
