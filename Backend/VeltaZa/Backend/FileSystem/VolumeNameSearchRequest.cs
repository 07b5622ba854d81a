
namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// A file-name search of a volume index (<see cref="VolumeIndexAccessor"/>): the text the names hold and the page asked for.
/// </summary>
internal class VolumeNameSearchRequest
{
    public VolumeNameSearchRequest(string text, Priravio.Collections.Pagination.Pagination pagination)
    {
        Text = text;
        Pagination = pagination;
    }

    public string Text { get; }

    public Priravio.Collections.Pagination.Pagination Pagination { get; }

    /// <summary>The directory filters the hits pass (the query service's, <see cref="VolumeQueryService"/>); none: all pass.</summary>
    public SearchDirectoryFilters? DirectoryFilters { get; init; }
}
