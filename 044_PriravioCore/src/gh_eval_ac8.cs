using System.Text.Json;
using System.Text.Json.Serialization;

/// <summary>
/// JSON text of objects, for logs and setting files.
/// </summary>
internal static class gh_eval_ac8
{
    private static readonly JsonSerializerOptions IndentedOptions = new JsonSerializerOptions
    {
        WriteIndented = true,
        Converters = { new JsonStringEnumConverter() }
    };

    /// <summary>
    /// The indented JSON text of <paramref name="value"/> (enum values by name).
    /// </summary>
    public static string eval_a<T>(T value)
    {
        return JsonSerializer.Serialize(value, IndentedOptions);
    }
}
