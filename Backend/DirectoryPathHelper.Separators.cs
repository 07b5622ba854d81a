/// <summary>
/// 路径与目录操作: the path separators.
/// </summary>
internal static partial class DirectoryPathHelper
{
    /// <summary>Whether <paramref name="c"/> separates the segments of a path.</summary>
    public static bool IsDirectorySeparator(char c) => c == '/' || c == '\\';
}
