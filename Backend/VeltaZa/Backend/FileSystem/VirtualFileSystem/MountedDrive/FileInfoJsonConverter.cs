/*
 * Lets Newtonsoft.Json store a FileInfo as one JSON string holding its full path, and rebuild it
 * from that string, the same way the directory converter does.
 */
using Newtonsoft.Json;

namespace VeltaZa.Backend.FileSystem.VirtualFileSystem.MountedDrive;

internal class FileInfoJsonConverter : JsonConverter
{
    public override bool CanConvert(Type objectType) => typeof(FileInfo).IsAssignableFrom(objectType);

    public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
    {
        if (reader.TokenType == JsonToken.Null) return null;
        if (reader.TokenType == JsonToken.Undefined) return null;
        // Tokens that carry no value also read as null instead of raising an error.
        if (reader.Value is null) return null;
        if (reader.Value is not string fullPath) throw new ArgumentOutOfRangeException(nameof(reader));
        return new FileInfo(fullPath);
    }

    public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
    {
        if (value is not FileInfo fileInfo) throw new ArgumentOutOfRangeException(nameof(value));
        // FullName resolves a relative path to an absolute one, so the written text can differ
        // from the path that was read in.
        writer.WriteValue(fileInfo.FullName);
    }
}
