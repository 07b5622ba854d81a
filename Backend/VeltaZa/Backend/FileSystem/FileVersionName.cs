using System.IO;
using System.Text.RegularExpressions;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The name a file's versions share: the file name without the marks copies and numbered versions add to it
/// ("report (2).docx", "report - 副本.docx", "report - Copy.docx", "report_copy.docx", "report_v3.docx", "report v1.2.docx"
/// all share "report.docx"). Compared without case.
/// </summary>
internal static class FileVersionName
{
    private static readonly Regex VersionMark = new(
        @"(\s*\(\d+\)|\s*-\s*(副本|copy)|[_\s]+(副本|copy)|[_\-\s]v\d+(\.\d+)*)$",
        RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

    public static string GetBaseName(string path)
    {
        var name = Path.GetFileNameWithoutExtension(path);
        string stripped;
        while ((stripped = VersionMark.Replace(name, string.Empty)) != name && stripped.Length > 0)
        {
            name = stripped;
        }

        return (name + Path.GetExtension(path)).ToLowerInvariant();
    }
}
