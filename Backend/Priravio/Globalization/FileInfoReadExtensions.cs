using System.IO;

namespace Priravio.Globalization;

internal static class FileInfoReadExtensions
{
    /// <summary>
    /// The text of a localization file (UTF-8, with or without a byte order mark).
    /// </summary>
    public static string Read(this FileInfo file)
    {
        return File.ReadAllText(file.FullName);
    }
}
