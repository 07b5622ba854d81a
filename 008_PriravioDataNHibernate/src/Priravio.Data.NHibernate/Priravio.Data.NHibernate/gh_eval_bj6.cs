using Newtonsoft.Json;

/// <summary>
/// Json.NET serializer settings that can be built up fluently.
/// </summary>
internal class gh_eval_bj6 : JsonSerializerSettings
{
    /// <summary>
    /// Adds a converter to the settings and returns them.
    /// </summary>
    public gh_eval_bj6 eval_a(JsonConverter converter)
    {
        Converters.Add(converter);
        return this;
    }
}
