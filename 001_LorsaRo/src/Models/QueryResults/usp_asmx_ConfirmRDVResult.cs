/*
 * Holds two nullable integers, nbticket and TicketID, and nothing else.
 */
using System;

namespace LorsaRo.Models.QueryResults
{
    public class usp_asmx_ConfirmRDVResult
    {
        public Nullable<int> nbticket { get; set; }
        public Nullable<int> TicketID { get; set; }
        
    }

}
