using System;
using System.Globalization;
using Newtonsoft.Json;

namespace Telnenia.Norrevan.Api.Extension.ConverterModule
{
    /// <summary>
    /// Writes dates as "yyyy-MM-ddTHH:mm:ss" and reads them back, null staying null.
    /// </summary>
    public class CustomDateConverter : JsonConverter
    {
        private const string FORMAT = "yyyy-MM-ddTHH:mm:ss";

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(DateTime) || objectType == typeof(DateTime?);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A JSON null reads as null, even for a DateTime target.
            if (reader.Value == null)
                return null;
            // Json.NET may already have parsed an ISO string into a DateTime; that value passes
            // through.
            if (reader.Value is DateTime)
                return reader.Value;
            // RoundtripKind makes a trailing Z Utc and an offset Local; without either the Kind is
            // Unspecified.
            return DateTime.Parse(reader.Value.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // No offset or fraction is written, so milliseconds and Kind are lost.
            writer.WriteValue(((DateTime)value).ToString(FORMAT, CultureInfo.InvariantCulture));
        }
    }
}
