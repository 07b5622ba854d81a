using VeltaZa.Backend.FileSearch.Semantic.Search;

namespace VeltaZa.Backend.AI.Semantic.Search;

/// <summary>
/// Finds the stored text spans nearest to a query.
/// </summary>
internal interface ISemanticQueryManager
{
    /// <summary>The spans of the page's files, each file's spans best first; and how many files match in all.</summary>
    Task<(List<ScoredElement> Spans, int TotalCount)> QueryAsync(SemanticSearchQuery query);
}
