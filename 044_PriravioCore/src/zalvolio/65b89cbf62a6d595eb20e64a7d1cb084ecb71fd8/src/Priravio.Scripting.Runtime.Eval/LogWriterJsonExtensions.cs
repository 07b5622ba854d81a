using System.Text.Json;

namespace Priravio.Scripting.Runtime;

static class LogWriterJsonExtensions {
    public static string eval_b(this ILogWriter output, object value) {
        return eval_a(output, value);
    }
    public static string eval_a(this ILogWriter output, object value) {
        string json; {
            json = eval_a(value);
            output.eval_fz(json);
            return json;
        }
    }
    public static string eval_a(object value)
         => JsonSerializer.Serialize(value, new JsonSerializerOptions { WriteIndented = true });
}
