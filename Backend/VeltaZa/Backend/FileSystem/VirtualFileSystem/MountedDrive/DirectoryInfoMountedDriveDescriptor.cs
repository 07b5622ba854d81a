/*
 * Describes a mounted directory as its full path plus a listing depth, and serializes it for
 * Newtonsoft.Json as just the path string. The depth is never written, so reading rebuilds the
 * descriptor through the path-only constructor. The depth then comes from the path rather than
 * from any saved value. Null or undefined tokens read as null.
 */
using System.Diagnostics;
using Newtonsoft.Json;

namespace VeltaZa.Backend.FileSystem.VirtualFileSystem.MountedDrive;

[JsonConverter(typeof(DirectoryInfoMountedDriveDescriptorJsonConverter))]
[System.Text.Json.Serialization.JsonConverter(typeof(DirectoryInfoMountedDriveDescriptorSystemTextJsonConverter))]
[DebuggerDisplay($"directory={{{nameof(directoryFullPath)}}}, depth={{{nameof(depth)}}}")]
internal class DirectoryInfoMountedDriveDescriptor
{
    public const int DefaultListingDepth = 0;

    /// <summary>
    /// Sentinel meaning no depth was given; the constructor replaces it with a depth derived from
    /// the path.
    /// </summary>
    private const int             InfiniteDepth = -1;
    internal      DirectoryInfo?  directoryInfo;
    internal      string          directoryFullPath;
    internal readonly int         depth;

    public DirectoryInfo? DirectoryInfo => directoryInfo;

    public string DirectoryFullPath => directoryFullPath;

    public int Depth => depth;

    public DirectoryInfoMountedDriveDescriptor(string directoryFullPath, int depth = InfiniteDepth)
        : this(new DirectoryInfo(directoryFullPath), directoryFullPath, depth)
    {
    }

    public DirectoryInfoMountedDriveDescriptor(DirectoryInfo? directoryInfo, string? directoryFullPath, int depth = InfiniteDepth)
    {
        this.directoryFullPath = directoryFullPath;
        this.directoryInfo     = directoryInfo;
        // A depth of -1, whether passed or defaulted, is replaced by the path's directory depth
        // minus one: if GetDirectoryDepth gives 4, depth becomes 3.
        this.depth             = depth == InfiniteDepth ? directoryFullPath.GetDirectoryDepth() - 1 : depth;
    }

    public override string? ToString()
    {
        // The stored path wins over the DirectoryInfo, which is used only when the path is null.
        return directoryFullPath ?? directoryInfo?.FullName;
    }
}

internal class DirectoryInfoMountedDriveDescriptorJsonConverter : JsonConverter
{
    public override bool CanConvert(Type objectType) => typeof(DirectoryInfoMountedDriveDescriptor).IsAssignableFrom(objectType);

    public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
    {
        switch (reader.TokenType)
        {
            case JsonToken.Null:
                return null;
            case JsonToken.Undefined:
                return null;
            default:
                if (reader.Value is null) return null;
                if (reader.Value is not string fullPath) throw new ArgumentOutOfRangeException(nameof(reader));
                return new DirectoryInfoMountedDriveDescriptor(fullPath);
        }
    }

    public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
    {
        switch (value)
        {
            case DirectoryInfoMountedDriveDescriptor info:
                // Writes the same text ToString returns; Depth is dropped and is derived again
                // from the path on read.
                writer.WriteValue(info.DirectoryFullPath ?? info.DirectoryInfo?.FullName);
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(value));
        }
    }
}
