using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

/// <summary>
/// The shared Json.NET converters of the data layer.
/// </summary>
internal static class DataJsonConverters
{
    /// <summary>
    /// Date and time converters.
    /// </summary>
    internal static class eval_a
    {
        /// <summary>Writes dates as ISO 8601 text and reads them back.</summary>
        public static readonly JsonConverter IsoDateTime = new IsoDateTimeConverter();

        /// <summary>Writes dates as Unix time (seconds since 1970-01-01 UTC) and reads them back.</summary>
        public static readonly JsonConverter UnixDateTime = new UnixDateTimeConverter();
    }
}
