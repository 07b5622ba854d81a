using System.Text;

namespace VeltaZa.Backend.FileSystem.Extract;

/// <summary>
/// Reads the text of a plain text file (UTF-8, or the encoding its byte order mark names); a file that is missing or
/// binary (a NUL byte in its first 8 KB) has none.
/// </summary>
internal class ContentExtractHelper : IContentExtractHelper
{
    private const int ProbeLength = 8192;

    public async Task<ContentResolveResult> ResolveContentTextAsync(VeltaZa.AI.Semantic.FileSystem fileSystem)
    {
        if (string.IsNullOrEmpty(fileSystem.Path) || !File.Exists(fileSystem.Path))
        {
            return new ContentResolveResult(null);
        }

        var bytes = await File.ReadAllBytesAsync(fileSystem.Path);
        var hasBom = bytes.Length >= 2 && (bytes[0] == 0xFF && bytes[1] == 0xFE || bytes[0] == 0xFE && bytes[1] == 0xFF);
        if (!hasBom && Array.IndexOf(bytes, (byte)0, 0, Math.Min(bytes.Length, ProbeLength)) >= 0)
        {
            return new ContentResolveResult(null);
        }

        using var reader = new StreamReader(new MemoryStream(bytes), Encoding.UTF8, detectEncodingFromByteOrderMarks: true);
        return new ContentResolveResult(await reader.ReadToEndAsync());
    }
}
