namespace VeltaZa.FileSystem;

internal class HighlightFileContentRequest
{
    public string Path { get; set; }

    public string[] Keywords { get; set; }
}
