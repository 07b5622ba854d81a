/*
 * Converts a storage key to and from one JSON string, via Parse on read and ToKeyString on write.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace VeltaZa.Backend;

internal class StorageKeyJsonConverter : JsonConverter<StorageKey>
{
    public override StorageKey? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        // A JSON null token gives a null string, which returns a null key without calling Parse.
        var text = reader.GetString();
        if (text == null)
        {
            return null;
        }

        return StorageKey.Parse(text);
    }

    public override void Write(Utf8JsonWriter writer, StorageKey value, JsonSerializerOptions options)
    {
        var text = value.ToKeyString();
        writer.WriteStringValue(text);
    }
}
