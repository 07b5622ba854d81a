namespace VeltaZa.FileSystem;

internal class HighlightContentArraySegmentRequest
{
    public string Content { get; set; }

    public int Offset { get; set; }

    public int? Count { get; set; }

    public string[] Keywords { get; set; }
}
