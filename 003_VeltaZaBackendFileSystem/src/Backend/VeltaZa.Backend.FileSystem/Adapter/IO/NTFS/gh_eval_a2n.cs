using System.Globalization;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// Normalizes a search text the way the volume index compares names: compatibility form (full-width letters and digits
/// as their plain forms), and lower case when asked.
/// </summary>
internal static class gh_eval_a2n
{
    public static string eval_a(in string text, bool lowerCase)
    {
        if (string.IsNullOrEmpty(text)) return text;
        var normalized = text.Normalize(System.Text.NormalizationForm.FormKC);
        return lowerCase ? normalized.ToLower(CultureInfo.InvariantCulture) : normalized;
    }
}
