namespace VeltaZa.Common.Utility.Paths;

/// <summary>Paths of the file system.</summary>
internal static class FileSystemPath
{
    /// <summary>Whether the path is on a network share (\\server\share, //server/share).</summary>
    public static bool IsNetworkPath(string path)
    {
        return path != null && path.Length > 2 && (path.StartsWith(@"\\") || path.StartsWith("//"));
    }
}
