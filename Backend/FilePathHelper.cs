using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

/// <summary>
/// Path and string helpers: drive-rooted, network and volume-root paths (Windows forms, and rooted paths of this system),
/// separators, and case-insensitive path comparison.
/// </summary>
internal static class FilePathHelper
{
    /// <summary>Compares paths (and path names) ignoring case.</summary>
    public static readonly IEqualityComparer<string> PathComparer = StringComparer.OrdinalIgnoreCase;

    /// <summary>The separator that <see cref="Separator"/> replaces when paths are normalized.</summary>
    public static readonly string AltSeparator = "\\";

    /// <summary>The separator paths are normalized to.</summary>
    public static readonly string Separator = "/";

    /// <summary>Both directory separators, to split a path into its segments.</summary>
    public static readonly char[] DirectorySeparators = { '\\', '/' };

    /// <summary>A drive-rooted path: a drive letter, ':' and a separator ("C:\").</summary>
    public static readonly Regex DriveRootRegex = new Regex(@"^[a-zA-Z]:[\\/]", RegexOptions.Compiled | RegexOptions.CultureInvariant);

    private static readonly Regex VolumeRoot = new Regex(@"^[a-zA-Z]:[\\/]?$", RegexOptions.Compiled | RegexOptions.CultureInvariant);

    /// <summary>Appends <paramref name="c"/> unless <paramref name="value"/> already ends with it.</summary>
    public static string EnsureEndsWith(string value, char c)
    {
        if (value == null)
            throw new ArgumentNullException(nameof(value));

        return value.EndsWith(c) ? value : value + c;
    }

    /// <summary>Compares two paths ignoring case.</summary>
    public static int ComparePaths(string path, string other)
    {
        return string.Compare(path, other, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>The path without trailing separators.</summary>
    public static string TrimEndSeparators(string path)
    {
        if (path == null)
            throw new ArgumentNullException(nameof(path));

        return path.TrimEnd(DirectorySeparators);
    }

    /// <summary>Whether <paramref name="text"/> is the volume separator ':'.</summary>
    public static bool IsVolumeSeparator(string text)
    {
        return text == ":";
    }

    /// <summary>Whether <paramref name="path"/> is a rooted path: drive-rooted, a network path or rooted on this system.</summary>
    public static bool IsRootedPath(string path)
    {
        if (string.IsNullOrEmpty(path))
            return false;

        return IsDriveRooted(path) || IsNetworkPath(path) || Path.IsPathFullyQualified(path);
    }

    /// <summary>Whether <paramref name="path"/> is a network or device path ("\\server\share", "//server/share").</summary>
    public static bool IsNetworkPath(string path)
    {
        if (string.IsNullOrEmpty(path))
            return false;

        return path.StartsWith("\\\\", StringComparison.Ordinal) || path.StartsWith("//", StringComparison.Ordinal);
    }

    /// <summary>Whether <paramref name="path"/> is the root of a volume ("C:", "C:\", "/").</summary>
    public static bool IsVolumeRoot(string path)
    {
        if (string.IsNullOrEmpty(path))
            return false;

        return VolumeRoot.IsMatch(path) || path == "/";
    }

    /// <summary>Whether <paramref name="path"/> starts with a drive root ("C:\...").</summary>
    public static bool IsDriveRooted(string path)
    {
        if (string.IsNullOrEmpty(path))
            return false;

        return DriveRootRegex.IsMatch(path);
    }
}
