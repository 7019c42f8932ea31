/*
 * A bookable time with its callback link, dated in the same minute-precision pattern.
 */
using LorsaRo.Converter;
using Newtonsoft.Json;
using System;

namespace LorsaRo.DTO.ANTS
{
    public class Slot
    {
        /// <summary>
        /// A public constant used by the attribute below, so the pattern is written once.
        /// </summary>
        public const string JsonDateFormat = "yyyy-MM-dd\"T\"HH:mmZ";

        [JsonConverter(typeof(DateFormatConverter), JsonDateFormat)]
        public System.DateTime datetime { get; set; }

        public string callback_url { get; set; }
    }
}
