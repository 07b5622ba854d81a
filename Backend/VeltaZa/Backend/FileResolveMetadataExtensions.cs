namespace VeltaZa.Backend;

internal static class FileResolveMetadataExtensions
{
    /// <summary>The version of the metadata: it changes when a payload is set or grows.</summary>
    public static int GetVersion(this FileResolveMetadata metadata)
    {
        return HashCode.Combine(metadata.GetAll().Count(), metadata.TotalSize);
    }
}
