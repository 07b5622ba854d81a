
namespace VeltaZa.Backend.Search.Engine2;

/// <summary>
/// A file search and the page asked of it.
/// </summary>
internal class FileSearchRequest
{
    public FileSearchRequest(FileSearchInput input, PaginationRequest pagination)
    {
        Input = input;
        Pagination = pagination;
    }

    public FileSearchInput Input { get; }

    public PaginationRequest Pagination { get; }
}
