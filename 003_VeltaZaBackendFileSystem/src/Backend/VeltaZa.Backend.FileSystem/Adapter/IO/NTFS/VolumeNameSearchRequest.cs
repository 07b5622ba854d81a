
namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// A file-name search of a volume index (<see cref="VolumeIndexAccessor"/>): the text the names hold and the page asked for.
/// </summary>
internal class VolumeNameSearchRequest
{
    public VolumeNameSearchRequest(string text, Priravio.Collections.Pagination.Pagination pagination)
    {
        eval_a = text;
        eval_b = pagination;
    }

    public string eval_a { get; }

    public Priravio.Collections.Pagination.Pagination eval_b { get; }

    /// <summary>The directory filters the hits pass (the query service's, <see cref="VolumeQueryService"/>); none: all pass.</summary>
    public SearchDirectoryFilters? eval_c { get; init; }
}
