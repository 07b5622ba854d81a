namespace VeltaZa.Backend.FileSearch.Semantic.Search;

/// <summary>
/// Which stored elements a semantic query looks at: the elements of the given files (knowledge items), or all.
/// </summary>
internal class SemanticQueryFilter
{
    public string[] ElementIds { get; private set; } = [];

    public SemanticQueryFilter WithElementIds(string[] ids)
    {
        ElementIds = ids ?? [];
        return this;
    }
}
