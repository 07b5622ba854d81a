using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Priravio.Ddd.AppService
{
    /// <summary>
    /// Writes an image model as its short text "extension:modelType" (the model-type columns of tz_FileSystemSource are short).
    /// </summary>
    internal sealed class ImageClassificationTypeJsonConverter : JsonConverter<ImageClassificationType>
    {
        public override ImageClassificationType Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            return reader.TokenType == JsonTokenType.Null ? null : ImageClassificationType.Parse(reader.GetString());
        }

        public override void Write(Utf8JsonWriter writer, ImageClassificationType value, JsonSerializerOptions options)
        {
            writer.WriteStringValue(value.ToString());
        }
    }
}
