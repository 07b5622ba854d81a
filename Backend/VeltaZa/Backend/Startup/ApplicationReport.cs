using System.Text.Json;
using System.Text.Json.Serialization;

namespace VeltaZa.Backend.Startup;

/// <summary>
/// A structured application entry posted by a client (api/report/send): its fields as the client sends them.
/// </summary>
public class ApplicationReport
{
    [JsonExtensionData]
    public Dictionary<string, JsonElement> Values { get; set; } = new();
}
