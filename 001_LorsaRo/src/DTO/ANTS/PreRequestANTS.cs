using System;
using System.Collections.Generic;

namespace LorsaRo.DTO.ANTS
{
    // ATTENTION il s'agit ici du résultat de la fonction ANTS SearchApplicationIds
    // un booleen dans l'API de recherche de rendez vous passer interdisait
    // la reservation
    public class PreRequestANTS
    {
        /// <summary>
        /// Status string returned by the search.
        /// </summary>
        public string status { get; set; }

        /// <summary>
        /// Existing appointments found for the searched application ids.
        /// </summary>
        public List<Appointment> appointments { get; set; }
    }

    public class Appointment
    {
        public string management_url { get; set; }

        public string meeting_point { get; set; }

        /// <summary>
        /// Read by the default converter, not the minute format.
        /// </summary>
        public DateTime appointment_date { get; set; }

        /// <summary>
        /// Free comment from the booking editor.
        /// </summary>
        public string editor_comment { get; set; }
    }
}
