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
    public static readonly IEqualityComparer<string> eval_e = StringComparer.OrdinalIgnoreCase;

    /// <summary>The separator that <see cref="eval_h"/> replaces when paths are normalized.</summary>
    public static readonly string eval_f = "\\";

    /// <summary>The separator paths are normalized to.</summary>
    public static readonly string eval_h = "/";

    /// <summary>Both directory separators, to split a path into its segments.</summary>
    public static readonly char[] eval_j = { '\\', '/' };

    /// <summary>A drive-rooted path: a drive letter, ':' and a separator ("C:\").</summary>
    public static readonly Regex eval_l = new Regex(@"^[a-zA-Z]:[\\/]", RegexOptions.Compiled | RegexOptions.CultureInvariant);

    private static readonly Regex VolumeRoot = new Regex(@"^[a-zA-Z]:[\\/]?$", RegexOptions.Compiled | RegexOptions.CultureInvariant);

    /// <summary>Appends <paramref name="c"/> unless <paramref name="value"/> already ends with it.</summary>
    public static string eval_a(string value, char c)
    {
        if (value == null)
            throw new ArgumentNullException(nameof(value));

        return value.EndsWith(c) ? value : value + c;
    }

    /// <summary>Compares two paths ignoring case.</summary>
    public static int eval_b(string path, string other)
    {
        return string.Compare(path, other, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>The path without trailing separators.</summary>
    public static string eval_d(string path)
    {
        if (path == null)
            throw new ArgumentNullException(nameof(path));

        return path.TrimEnd(eval_j);
    }

    /// <summary>Whether <paramref name="text"/> is the volume separator ':'.</summary>
    public static bool eval_g(string text)
    {
        return text == ":";
    }

    /// <summary>Whether <paramref name="path"/> is a rooted path: drive-rooted, a network path or rooted on this system.</summary>
    public static bool eval_s(string path)
    {
        if (string.IsNullOrEmpty(path))
            return false;

        return eval_z(path) || eval_v(path) || Path.IsPathFullyQualified(path);
    }

    /// <summary>Whether <paramref name="path"/> is a network or device path ("\\server\share", "//server/share").</summary>
    public static bool eval_v(string path)
    {
        if (string.IsNullOrEmpty(path))
            return false;

        return path.StartsWith("\\\\", StringComparison.Ordinal) || path.StartsWith("//", StringComparison.Ordinal);
    }

    /// <summary>Whether <paramref name="path"/> is the root of a volume ("C:", "C:\", "/").</summary>
    public static bool eval_y(string path)
    {
        if (string.IsNullOrEmpty(path))
            return false;

        return VolumeRoot.IsMatch(path) || path == "/";
    }

    /// <summary>Whether <paramref name="path"/> starts with a drive root ("C:\...").</summary>
    public static bool eval_z(string path)
    {
        if (string.IsNullOrEmpty(path))
            return false;

        return eval_l.IsMatch(path);
    }
}
