namespace VeltaZa.Backend.FileSearch.Semantic.Search;

/// <summary>
/// Which page of the files found a semantic query answers.
/// </summary>
internal record SemanticQueryPaging(int SkipCount, int MaxResultCount)
{
    public static readonly SemanticQueryPaging Default = new(0, 20);
}
