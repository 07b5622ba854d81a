using VeltaZa.Backend.FileSystem;

namespace VeltaZa.FileSystem;

/// <summary>
/// api/app/file-preview: a file's text (the built file text reader) and a text with its keywords marked
/// (<c>&lt;em&gt;</c>, case-insensitive).
/// </summary>
internal class FilePreviewAppService(IServiceProvider serviceProvider, FileTextReader fileTextReader) : ApplicationServiceBase(serviceProvider), IFilePreviewAppService
{
    public async Task<string> HighlightFileContent(HighlightFileContentRequest request)
    {
        ArgumentNullException.ThrowIfNull(request);
        var text = await GetFileTextByPath(request.Path);
        return await Highlight(text, request.Keywords);
    }

    public Task<string> HighlightContentArraySegment(HighlightContentArraySegmentRequest request)
    {
        ArgumentNullException.ThrowIfNull(request);
        var content = request.Content ?? string.Empty;
        var offset = Math.Clamp(request.Offset, 0, content.Length);
        var count = Math.Clamp(request.Count ?? content.Length - offset, 0, content.Length - offset);
        return Highlight(content.Substring(offset, count), request.Keywords);
    }

    public async Task<string> GetFileTextByPath(string path)
    {
        var result = await fileTextReader.ReadTextAsync(path, ContentResolveOptions.Default);
        return result.Text;
    }

    /// <summary>The keywords marked by the text highlighter of the span search (TextHighlighter); a text without them as it is.</summary>
    internal static async Task<string> Highlight(string text, string[] keywords)
    {
        using var scope = await new VeltaZa.Backend.Search.Highlight.TextHighlighter().HighlightAsync(
            new VeltaZa.Backend.Search.Query.KeywordGroup(string.Join(" ", keywords ?? [])));
        return await scope.HighlightAsync(text) ?? text;
    }
}
