using System.Text.Json;
using System.Text.Json.Serialization;

namespace VeltaZa.Backend.Search.Query;

/// <summary>
/// A query text cut into its keywords: words split at white space, a double-quoted phrase kept whole; each keyword once.
/// In JSON it is the query text itself.
/// </summary>
[JsonConverter(typeof(KeywordGroupJsonConverter))]
internal sealed class KeywordGroup : IKeywordGroup
{
    public KeywordGroup(string text)
    {
        Text = text ?? string.Empty;
        Keywords = Split(Text);
    }

    public string Text { get; }

    public IReadOnlyList<string> Keywords { get; }

    private static string[] Split(string text)
    {
        var keywords = new List<string>();
        var parts = text.Split('"');
        for (var i = 0; i < parts.Length; i++)
        {
            if (i % 2 == 1)
            {
                keywords.Add(parts[i].Trim());
            }
            else
            {
                keywords.AddRange(parts[i].Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
            }
        }

        return keywords.Where(k => k.Length > 0).Distinct(StringComparer.OrdinalIgnoreCase).ToArray();
    }

    public override string ToString() => Text;

    private sealed class KeywordGroupJsonConverter : JsonConverter<KeywordGroup>
    {
        public override KeywordGroup Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) =>
            reader.TokenType == JsonTokenType.Null ? null : new KeywordGroup(reader.GetString());

        public override void Write(Utf8JsonWriter writer, KeywordGroup value, JsonSerializerOptions options) =>
            writer.WriteStringValue(value.Text);
    }
}
