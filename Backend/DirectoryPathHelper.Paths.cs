using System;
using System.IO;

/// <summary>
/// 路径比较：路径是否在目录之内
/// </summary>
internal static partial class DirectoryPathHelper
{
    /// <summary>
    /// Whether <paramref name="path"/> is <paramref name="directory"/> itself or lies inside it (the volume or source a path
    /// is on).
    /// </summary>
    public static bool IsInDirectory(string path, string directory)
    {
        if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(directory))
        {
            return false;
        }

        var comparison = OperatingSystem.IsWindows() ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
        var root = Path.TrimEndingDirectorySeparator(directory);
        var target = Path.TrimEndingDirectorySeparator(path);
        if (target.Equals(root, comparison))
        {
            return true;
        }

        if (Path.EndsInDirectorySeparator(root))
        {
            // a root ("/", "C:\\") keeps its separator
            return target.StartsWith(root, comparison);
        }

        return target.Length > root.Length && target.StartsWith(root, comparison) &&
               (target[root.Length] == Path.DirectorySeparatorChar || target[root.Length] == Path.AltDirectorySeparatorChar);
    }

    /// <summary>
    /// Whether <paramref name="path"/> (a file or folder) is within <paramref name="directory"/> (a filter folder).
    /// </summary>
    public static bool IsInFilterDirectory(string path, string directory)
    {
        return IsInDirectory(path, directory);
    }
}
