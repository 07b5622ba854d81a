using System;
using System.Text.Json.Serialization;

namespace VeltaZa.Backend.Startup.Abstractions
{
    /// <summary>
    /// Where the start is: starting, done, or failed (with the boot's code and message, or the exception it failed with).
    /// </summary>
    internal class StartupStateInformation
    {
        [JsonConverter(typeof(JsonStringEnumConverter))]
        public EngineStartupStatus Status { get; set; }

        public int? Code { get; set; }

        public string Message { get; set; }

        [JsonIgnore]
        public Exception Exception { get; set; }

        public string Error => Exception?.Message;
    }
}
