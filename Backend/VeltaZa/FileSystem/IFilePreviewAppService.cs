namespace VeltaZa.FileSystem;

/// <summary>api/app/file-preview: a file's text and a text with its keywords marked.</summary>
internal interface IFilePreviewAppService
{
    Task<string> HighlightFileContent(HighlightFileContentRequest request);

    Task<string> HighlightContentArraySegment(HighlightContentArraySegmentRequest request);

    Task<string> GetFileTextByPath(string path);
}
