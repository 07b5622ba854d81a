/*
 * Converts a DirectoryInfoMountedDriveDescriptorSet to and from JSON through the private
 * SerializableData shape, which holds RootList, WorkingDirectory and Index. Writing serializes
 * that shape and emits it inline as a JSON object. Reading accepts either an inline object or a
 * string containing JSON, and both paths end in the same string deserialization. The set is
 * rebuilt from RootList and WorkingDirectory, and Index is not used on read.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace VeltaZa.Backend.FileSystem.VirtualFileSystem.MountedDrive;

[Obsolete]
internal class DirectoryInfoMountedDriveDescriptorSetJsonConverter : JsonConverter
{
    public override bool CanConvert(Type objectType) => typeof(DirectoryInfoMountedDriveDescriptorSet).IsAssignableFrom(objectType);

    public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
    {
        if (reader.TokenType == JsonToken.Null)   return null;
        if (reader.TokenType == JsonToken.Undefined) return null;
        // Other tokens without a value, such as StartArray, yield null rather than an error.
        if (reader.Value is null && reader.TokenType != JsonToken.StartObject) return null;
        // An object token is consumed whole and flattened to compact JSON text, so both input
        // forms reach the same string parse; a non-string scalar such as a number fails the check
        // below.
        var raw = reader.TokenType == JsonToken.StartObject ? JToken.ReadFrom(reader).ToString(Formatting.None) : reader.Value;
        if (raw is not string json || string.IsNullOrEmpty(json))
            throw new InvalidOperationException($"Invalid JSON format, could not resolve JSON '{reader}' to {"DirectoryList"}");
        var data = JsonConvert.DeserializeObject<SerializableData>(json);
        if (data is null) return null;
        return new DirectoryInfoMountedDriveDescriptorSet(data.RootList, data.WorkingDirectory);
    }

    public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
    {
        if (value is not DirectoryInfoMountedDriveDescriptorSet list) throw new ArgumentOutOfRangeException(nameof(value));
        // WriteRawValue places the serialized text directly, so the property holds a nested
        // object, not a quoted string.
        writer.WriteRawValue(JsonConvert.SerializeObject(new SerializableData(list.Items, list.WorkingDirectory)));
    }

    private class SerializableData
    {
        private DirectoryInfoMountedDriveDescriptor?               workingDirectory;
        private List<DirectoryInfoMountedDriveDescriptor>?         directoryList;
        private int                                                index;

        public SerializableData() {}

        public SerializableData(List<DirectoryInfoMountedDriveDescriptor>? directoryList, DirectoryInfoMountedDriveDescriptor? workingDirectory)
        {
            RootList         = directoryList;
            WorkingDirectory = workingDirectory;
            // Index records the root count, for example 3 for three descriptors, or 0 when the
            // list is null.
            Index            = directoryList?.Count ?? 0;
        }

        public DirectoryInfoMountedDriveDescriptor? WorkingDirectory
        {
            get => workingDirectory;
            set => workingDirectory = value;
        }

        public List<DirectoryInfoMountedDriveDescriptor>? RootList
        {
            get => directoryList;
            set => directoryList = value;
        }

        public int Index
        {
            get => index;
            set => index = value;
        }
    }
}
