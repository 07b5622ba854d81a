using System.Text.Json;
using System.Text.Json.Serialization;

namespace VeltaZa.Backend.AI.Indexing;

/// <summary>
/// The JSON converter of the semantic model API's content (a converter of its options; it converts nothing itself).
/// </summary>
internal class SemanticJsonConverter : JsonConverter<SemanticModel>
{
    public override SemanticModel Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) =>
        throw new NotSupportedException();

    public override void Write(Utf8JsonWriter writer, SemanticModel value, JsonSerializerOptions options) =>
        throw new NotSupportedException();
}
