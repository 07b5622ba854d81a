using System.Text.Json;
using System.Text.Json.Serialization;

/// <summary>
/// JSON text of objects, for logs and setting files.
/// </summary>
internal static class JsonTextHelper
{
    private static readonly JsonSerializerOptions IndentedOptions = new JsonSerializerOptions
    {
        WriteIndented = true,
        Converters = { new JsonStringEnumConverter() }
    };

    /// <summary>
    /// The indented JSON text of <paramref name="value"/> (enum values by name).
    /// </summary>
    public static string Serialize<T>(T value)
    {
        return JsonSerializer.Serialize(value, IndentedOptions);
    }

    /// <summary>
    /// The JSON text of <paramref name="value"/>, as <see cref="Serialize{T}(T)"/> writes it.
    /// </summary>
    public static string ToJson<T>(T value)
    {
        return JsonSerializer.Serialize(value, IndentedOptions);
    }

    /// <summary>
    /// The object that <paramref name="json"/> describes.
    /// </summary>
    public static T Deserialize<T>(string json)
    {
        return JsonSerializer.Deserialize<T>(json, IndentedOptions);
    }
}
