using System.IO;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// Reads a path as a file or a folder (<c>FileSystemInfoReader</c>); null when nothing is there (any more). <c>asz</c>: the directory separator.
/// <c>eval_a</c> splits a path into its folder (null for a root) and name.
/// </summary>
internal static class FileSystemInfoReader
{
    public static readonly char asz = Path.DirectorySeparatorChar;

    public static FileSystemInfo? Read(string path)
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

    // the folder of a file row (EntityFileSystem): with its trailing separator, as the rows' folder queries (FileEntryQueries) and the
    // folder move (FolderMoveProcessor) read it
    public static string? GetDirectoryPart(string fullName, string name)
    {
        var directory = fullName.Substring(0, fullName.Length - name.Length);
        return directory.Length == 0 ? null : directory;
    }

    public static void SplitPath(string path, out string? directory, out string name)
    {
        directory = Path.GetDirectoryName(path);
        name = directory == null ? path : Path.GetFileName(path);
    }
}
