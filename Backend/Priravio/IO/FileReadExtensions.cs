using System.IO;

namespace Priravio.IO;

internal static class FileReadExtensions
{
    /// <summary>
    ///     The text of the file at <paramref name="path" />, or null where there is no such file.
    /// </summary>
    public static string ReadFileAsString(this string path)
    {
        return File.Exists(path) ? File.ReadAllText(path) : null;
    }
}
