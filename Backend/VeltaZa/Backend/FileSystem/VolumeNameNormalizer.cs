using System.Globalization;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// Normalizes a search text the way the volume index compares names: compatibility form (full-width letters and digits
/// as their plain forms), and lower case when asked.
/// </summary>
internal static class VolumeNameNormalizer
{
    public static string Normalize(in string text, bool lowerCase)
    {
        if (string.IsNullOrEmpty(text)) return text;
        var normalized = text.Normalize(System.Text.NormalizationForm.FormKC);
        return lowerCase ? normalized.ToLower(CultureInfo.InvariantCulture) : normalized;
    }

    /// <summary>The text as a line of the volume index: its word separators ('-', '_', '.') as spaces.</summary>
    public static string ToIndexLine(string text)
    {
        var line = text.ToCharArray();
        for (var i = 0; i < line.Length; i++)
        {
            if (line[i] is '-' or '_' or '.') line[i] = ' ';
        }

        return new string(line);
    }
}
