using System.Text.Json;
using System.Text.Json.Serialization;

namespace VeltaZa.Backend.Startup;

/// <summary>
/// A structured crash report posted by a client (api/crash/store): its fields as the client sends them.
/// </summary>
public class CrashReport
{
    [JsonExtensionData]
    public Dictionary<string, JsonElement> Values { get; set; } = new();
}
