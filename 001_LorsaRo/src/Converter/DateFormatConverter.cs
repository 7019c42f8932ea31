/*
 * Newtonsoft ISO date converter whose text format is given per attribute usage.
 */
using Newtonsoft.Json.Converters;

namespace LorsaRo.Converter
{
    public class DateFormatConverter : IsoDateTimeConverter
    {
        public DateFormatConverter(string format)
        {
            this.DateTimeFormat = format;
        }
    }
}
