/*
 * Groups the available time slots offered for one site identifier.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace LorsaRo.DTO.ANTS
{
    public class AvailableTimeSlots
    {
        public string SiteID { get; set; }

        public List<Slot> Slots { get; set; }
    }
}
