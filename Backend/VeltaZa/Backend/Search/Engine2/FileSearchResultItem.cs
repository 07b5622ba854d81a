namespace VeltaZa.Backend.Search.Engine2;

/// <summary>
/// A file a search found: where it is, what the hit shows, the engines that found it and its score.
/// </summary>
internal class FileSearchResultItem
{
    public string Name { get; set; }

    public string Directory { get; set; }

    public string Path { get; set; }

    public FileSearchExcerpts Excerpts { get; set; }

    public string[] From { get; set; }

    public float Score { get; set; }

    public int? LexicalDocumentId { get; set; }
}
