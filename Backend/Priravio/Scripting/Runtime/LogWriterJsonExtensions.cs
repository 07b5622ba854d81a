/*
 * Serializes a value to indented JSON, writes that text to the log writer as one line, and returns
 * it; eval_b simply delegates to WriteJson.
 */
using System.Text.Json;

namespace Priravio.Scripting.Runtime;

static class LogWriterJsonExtensions {
    public static string eval_b(this ILogWriter output, object value) {
        return WriteJson(output, value);
    }
    public static string WriteJson(this ILogWriter output, object value) {
        string json; {
            json = ToJson(value);
            output.WriteLine(json);
            return json;
        }
    }
    /// <summary>
    /// New options are built on every call.
    /// </summary>
    public static string ToJson(object value)
         => JsonSerializer.Serialize(value, new JsonSerializerOptions { WriteIndented = true });
}
