using System.IO;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// Reads a path as a file or a folder (<c>gh_eval_oe</c>); null when nothing is there (any more). <c>asz</c>: the directory separator.
/// </summary>
internal static class FileSystemInfoReader
{
    public static readonly char asz = Path.DirectorySeparatorChar;

    public static FileSystemInfo? eval_b(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }

        var file = new FileInfo(path);
        if (file.Exists)
        {
            return file;
        }

        var directory = new DirectoryInfo(path);
        return directory.Exists ? directory : null;
    }
}
