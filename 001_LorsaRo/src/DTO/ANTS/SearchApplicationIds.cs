/*
 * One appointment entry for a meeting point, with its management and cancel links.
 */
using LorsaRo.Converter;
using Newtonsoft.Json;
using System;

namespace LorsaRo.DTO.ANTS
{
    public class SearchApplicationIds
    {
        public string meeting_point { get; set; }

        /// <summary>
        /// Newtonsoft writes this date to the minute, with a literal T and Z and no seconds.
        /// </summary>
        [JsonConverter(typeof(DateFormatConverter), "yyyy-MM-dd\"T\"HH:mmZ")]
        public System.DateTime datetime { get; set; }

        public string management_url { get; set; }

        public string cancel_url { get; set; }
    }
}
