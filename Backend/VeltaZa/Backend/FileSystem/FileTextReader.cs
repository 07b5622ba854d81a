using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using VeltaZa.Backend.FileSystem.Setup;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// Reads the text of a file by its path (FileTextReader): the content provider reads it by the file type of its extension, as
/// the content resolve options ask (empty lines stripped, within the resolve timeout). A file that is gone, a resource-fork
/// file ("._") or an Office lock file ("~$") has no text.
/// </summary>
internal class FileTextReader
{
    private readonly DefaultFileContentProvider _contentProvider;

    public FileTextReader(DefaultFileContentProvider contentProvider)
    {
        _contentProvider = contentProvider;
    }

    public async Task<FileTextReadResult> ReadTextAsync(string path, ContentResolveOptions options)
    {
        if (IsSkipped(path))
        {
            return new FileTextReadResult(null);
        }

        options ??= ContentResolveOptions.Default;
        var file = new SourceFile(new FileInfo(path));
        var text = await _contentProvider.ReadTextAsync(new FileContentRequately(file)).WaitAsync(options.ResolveTimeout);
        if (options.StripEmptyLines && !string.IsNullOrEmpty(text))
        {
            text = string.Join("\r\n", SplitLines(text).Where(line => !string.IsNullOrWhiteSpace(line)));
        }

        return new FileTextReadResult(text);
    }

    /// <summary>The lines of a text, whichever line breaks it has.</summary>
    public static string[] SplitLines(string text)
    {
        return text.Split(new[] { "\r\n", "\n", "\r" }, StringSplitOptions.None);
    }

    private static bool IsSkipped(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            return true;
        }

        var name = Path.GetFileName(path);
        if (name.StartsWith("._", StringComparison.Ordinal) || name.StartsWith("~$", StringComparison.Ordinal))
        {
            return true;
        }

        return !File.Exists(path);
    }
}
