namespace VeltaZa.Backend.Application.Ref.FileSystem;

/// <summary>
/// A file search query (declared nowhere; written from the NTFS file search app service's calls): the keyword, how it
/// matches, the fields and conditions it searches, the folders it is limited to and the page.
/// </summary>
internal class FileSearchQuery
{
    public string? Keyword { get; set; }

    public FileSearchMatchMode MatchMode { get; set; }

    public SearchField[]? Fields { get; set; }

    public FileSearchCondition[]? Conditions { get; set; }

    public PathScope? Scope { get; set; }

    public Priravio.Collections.Pagination.Pagination Pagination { get; set; } = new(0, 20);
}
