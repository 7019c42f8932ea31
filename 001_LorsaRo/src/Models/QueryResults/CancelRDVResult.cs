/*
 * Carries one row read for a cancellation: the IDFSite, IDFCompte and IDFTache ids, the status and
 * type codes as ints, Date_RDV, and text fields such as TicketTimeZone and Autres_Infos.
 */
using System;

namespace LorsaRo.Models.QueryResults
{
    public class CancelRDVResult
    {
        public int IDFSite { get; set; }
        public int Statut_Inscription { get; set; }
        public int Type_Inscription { get; set; }
        public string UserLNG { get; set; }
        public string Autres_Infos { get; set; }
        public string TicketTimeZone { get; set; }
        public int IDFCompte { get; set; }
        public string RefExterne { get; set; }
        public DateTime Date_RDV { get; set; }
        public int IDFTache { get; set; }
    }
}
