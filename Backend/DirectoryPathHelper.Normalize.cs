using System.IO;

internal static partial class DirectoryPathHelper
{
    /// <summary>The full form of a folder's path, without a separator at its end (as the rows of tz_FileSystem hold it).</summary>
    public static string NormalizeDirectoryPath(string path) => Path.TrimEndingDirectorySeparator(Path.GetFullPath(path));
}
