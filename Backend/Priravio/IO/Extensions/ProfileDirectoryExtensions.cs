using System.IO;

namespace Priravio.IO.Extensions;

internal static class ProfileDirectoryExtensions
{
    /// <summary>
    /// The profile directory as a full path: surrounding quotes and white space removed, environment variables expanded;
    /// null when nothing is left.
    /// </summary>
    public static string? EnsureProfileDirectory(this string path)
    {
        var trimmed = path.Trim().Trim('"').Trim();
        if (trimmed.Length == 0)
        {
            return null;
        }

        return Path.GetFullPath(Environment.ExpandEnvironmentVariables(trimmed));
    }
}
