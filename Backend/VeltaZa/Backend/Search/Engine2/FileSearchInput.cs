namespace VeltaZa.Backend.Search.Engine2;

/// <summary>
/// A file search: its keywords, the engines asked and where a paged search left off.
/// </summary>
internal class FileSearchInput : FileSearchInputBase
{
    public string Id { get; set; }

    public QueryTextGroup QueryTextGroup { get; set; }

    public SearchEngineSources[] SearchEngineSources { get; set; }

    public PaginationState PaginationState { get; set; }

    public bool IgnoreTrashBin { get; set; }

    public bool WaitAll { get; set; }
}
