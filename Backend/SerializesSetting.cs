using Newtonsoft.Json;

/// <summary>
/// Json.NET settings for values stored as JSON in database columns.
/// </summary>
internal static class SerializesSetting
{
    /// <summary>
    /// New default settings: reference loops ignored, NHibernate proxies serialized as their entity type, ISO dates.
    /// </summary>
    public static JsonSerializerSettings Default()
    {
        return JsonExtensions.Settings.CreateDefaultSettings();
    }
}
