using System.Text.Json.Serialization;

namespace VeltaZa.Backend.Startup.Abstractions
{
    /// <summary>
    /// The performance mode as the front end reads and sends it.
    /// </summary>
    internal class PerformanceModeModel
    {
        [JsonConverter(typeof(JsonStringEnumConverter))]
        public PerformanceModes Mode { get; set; }
    }
}
