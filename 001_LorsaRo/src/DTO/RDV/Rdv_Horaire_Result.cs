/*
 * Shapes scheduling slots for display. One class describes a device's broadcast slot with its
 * colours, link and content. The other describes an appointment slot with booking counts, task and
 * ticket codes, and online-meeting details. Both are plain settable properties, and values that
 * may be absent are nullable.
 */
using System;

namespace LorsaRo.DTO.RDV
{
    /// <summary>
    /// Classe utilisée pour récupérer les créneaux d'un diffuseur
    /// </summary>
    public class HoraireDeviceResult
    {
        public string id { get; set; }
        public DateTime start { get; set; }
        public DateTime end { get; set; }
        public string borderColor { get; set; }
        public string backgroundColor { get; set; }
        public string title { get; set; }
        public string linkDisplay { get; set; }
        /// <summary>
        /// Null leaves all-day unspecified, which is distinct from false.
        /// </summary>
        public bool? allDay { get; set; }
        public int? iddevice { get; set; }
        public int? idsite { get; set; }
        public string contentname { get; set; }
        public bool hasPreview { get; set; }
        public string className { get; set; }

    }

    public class HoraireRdvResult 
    {
        public long id { get; set; }
        public DateTime start { get; set; }
        public DateTime end { get; set; }
        /// <summary>
        /// Both counts are nullable, so a missing value stays null rather than becoming zero.
        /// </summary>
        public int? NbRDV { get; set; }
        public int? MaxRDV { get; set; }
        public short? isForced { get; set; }
        public string ListTask { get; set; }
        public string codeTask { get; set; }
        public string numTicket { get; set; }
        public string borderColor { get; set; }
        /// <summary>
        /// This flag is not nullable, unlike the counts around it, so it defaults to false.
        /// </summary>
        public Boolean rdvavailable { get; set; }
        public string backgroundColor { get; set; }
        public string title { get; set; }
        public bool? allDay { get; set; }
        public bool? RegisterTeamsMeeting { get; set; }
        public string OnlineMeetingID { get; set; }
        public string OnlineMeetingJoinURL { get; set; }
        public string OnlineMeetingProducer { get; set; }

    }

}
