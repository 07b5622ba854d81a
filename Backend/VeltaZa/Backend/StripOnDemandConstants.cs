/*
 * Extension that returns a storage location's path for the "FileIndex" name at version 3.
 */
namespace VeltaZa.Backend;

internal static class StripOnDemandConstants
{
    public static string EnsureCacheFilePathExtension(this StorageLocation f)
    {
        return f.GetPath("FileIndex", 3d);
    }
}
