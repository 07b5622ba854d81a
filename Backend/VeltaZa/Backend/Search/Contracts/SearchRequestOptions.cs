namespace VeltaZa.Backend.Search.Contracts;

/// <summary>
/// What a search is kept to: the result preference, the extensions, the folders, and whether the trash is left out.
/// </summary>
internal class SearchRequestOptions
{
    public int? ResultPrefer { get; set; }

    public string[]? AllowExtensions { get; set; }

    public PathFilter[]? DirectoryFilters { get; set; }

    public bool IgnoreTrashBin { get; set; } = true;
}
