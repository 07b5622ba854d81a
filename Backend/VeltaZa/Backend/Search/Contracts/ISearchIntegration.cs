using VeltaZa.Backend.asset.lucene_n;
using VeltaZa.Backend.FileSystem.Search.Argument;

namespace VeltaZa.Backend.Search.Contracts;

/// <summary>
/// Runs a search condition over the program's lexical search (the local file index), and resolves its hits to the
/// files still there.
/// </summary>
internal interface ISearchIntegration
{
    Task<LocalSearchDomain> SearchAsync(PagedQuery condition, LocalSearchCursor? cursor);

    Task<IReadOnlyList<LocalSearchHit>> ResolveAsync(LocalSearchDomain result);
}
