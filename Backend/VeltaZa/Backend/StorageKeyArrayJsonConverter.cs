/*
 * Reads a JSON array of strings into parsed storage keys; writing throws, so this converter serves
 * deserialization only.
 */
using System;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace VeltaZa.Backend;

internal class StorageKeyArrayJsonConverter : JsonConverter<StorageKey[]>
{
    public override StorageKey[]? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        // Null options means default settings, so the caller's options do not shape this inner
        // read.
        var texts = JsonSerializer.Deserialize<string[]>(ref reader, (JsonSerializerOptions?)null);
        // A null or empty array both yield null rather than an empty array.
        if (texts == null || texts.Length == 0)
        {
            return null;
        }

        return texts.Select(text => StorageKey.Parse(text)).ToArray();
    }

    public override void Write(Utf8JsonWriter writer, StorageKey[] value, JsonSerializerOptions options)
    {
        throw new NotSupportedException();
    }
}
