/*
 * System.Text.Json converter for DateTime: it reads date text as the current culture parses it,
 * and writes a fixed pattern with minute precision.
 */
using System;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace LorsaRo.Converter
{
    public class DateTimeConverter : JsonConverter<DateTime>
    {
        public override DateTime Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // RoundtripKind keeps the kind stated in the text, so a trailing Z reads as UTC.
            return DateTime.Parse(reader.GetString(), CultureInfo.CurrentCulture, DateTimeStyles.RoundtripKind);
        }

        /// <summary>
        /// T and Z are copied as literal characters and the value is not converted first, so
        /// 14:05:59 is written as 14:05Z.
        /// </summary>
        private const string Format = "yyyy-MM-ddTHH:mmZ";
        //https://betterprogramming.pub/difference-between-localdate-utcdate-and-instant-in-java-301b15e04443
        public override void Write(Utf8JsonWriter writer, DateTime value, JsonSerializerOptions options)
        {
            writer.WriteStringValue(value.ToString(Format, CultureInfo.InvariantCulture));
        }
    }
}
