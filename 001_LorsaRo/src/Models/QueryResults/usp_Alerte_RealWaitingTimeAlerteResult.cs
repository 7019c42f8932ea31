/*
 * Holds a NumTicket text, a nullable integer realWaitingTime and a Code_Tache.
 */
using System;

namespace LorsaRo.Models.QueryResults
{
    public class usp_Alerte_RealWaitingTimeAlerteResult
    {
        public string NumTicket { get; set; }
        public Nullable<int> realWaitingTime { get; set; }
        public string Code_Tache { get; set; }
        
    }

}
