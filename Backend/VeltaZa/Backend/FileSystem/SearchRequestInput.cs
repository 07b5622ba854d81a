namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// A search request of api/search: the query (in the query language: words, <c>and</c>/<c>or</c>/<c>not</c>, parentheses,
/// quotes, wildcards), how it is matched, what is searched and which page of hits comes back.
/// </summary>
public class SearchRequestInput
{
    /// <summary>The id of this search, by which it can be cancelled (api/search/cancel).</summary>
    public string? SearchId { get; set; }

    public string? Query { get; set; }

    /// <summary>How the query is matched: Default, or Regex (the query is a regular expression).</summary>
    public string? SearchMode { get; set; }

    /// <summary>Search the files' content (true, the default) or their names and paths only.</summary>
    public bool SearchContent { get; set; } = true;

    /// <summary>Ask the semantic search over the text recognized in images (OCR) as well.</summary>
    public bool UseOcr { get; set; }

    public string[]? AllowExtensions { get; set; }

    public string[]? Directories { get; set; }

    public int SkipCount { get; set; }

    public int TakeCount { get; set; } = 20;
}
