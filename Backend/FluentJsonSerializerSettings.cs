using Newtonsoft.Json;

/// <summary>
/// Json.NET serializer settings that can be built up fluently.
/// </summary>
internal class FluentJsonSerializerSettings : JsonSerializerSettings
{
    /// <summary>
    /// Adds a converter to the settings and returns them.
    /// </summary>
    public FluentJsonSerializerSettings AddConverter(JsonConverter converter)
    {
        Converters.Add(converter);
        return this;
    }
}
