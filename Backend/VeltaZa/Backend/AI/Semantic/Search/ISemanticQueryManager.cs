using VeltaZa.Backend.FileSearch.Semantic.Search;

namespace VeltaZa.Backend.AI.Semantic.Search;

/// <summary>
/// Finds the stored text spans nearest to a query.
/// </summary>
internal interface ISemanticQueryManager
{
    /// <summary>The spans of the page's files, each file's spans best first; and how many files match in all.</summary>
    Task<(List<ScoredElement> Spans, int TotalCount)> QueryAsync(SemanticSearchQuery query);

    /// <summary>
    /// The other files nearest to a file (its id or path): each one's span nearest to one of the file's spans, best first;
    /// a file's text spans are compared with text spans, and a file without any by its name.
    /// </summary>
    Task<List<ScoredElement>> QuerySimilarAsync(string file, int maxResultCount);
}
