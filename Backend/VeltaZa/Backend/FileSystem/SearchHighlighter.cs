/*
 * Runs highlighted text searches against an index. Each call casts the index to LuceneSearchIndex,
 * opens a searcher and sends the search engine a request allowing up to 100 fragments. The array
 * overload shares one searcher across all queries.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

namespace VeltaZa.Backend.FileSystem;

internal class SearchHighlighter : IDisposable
{
    private SearchContext _context;
    private readonly SearchIndex _index;
    private readonly SearchEngine _searchEngine;

    public SearchHighlighter(SearchContext context, SearchIndex index, SearchEngine searchEngine)
    {
        _context = context;
        _index = index;
        _searchEngine = searchEngine;
    }

    public async Task<string> HighlightAsync(string query)
    {
        // The cast throws InvalidCastException unless the index is a LuceneSearchIndex.
        var searcher = ((LuceneSearchIndex)_index).OpenSearcher();
        return await _searchEngine.SearchAsync(
            new SearchRequest("", new TextSearchQuery(query), searcher, new HighlightOptions { MaxNumFragments = 100 }),
            "");
    }

    public async Task<string[]> HighlightAsync(string[] queries)
    {
        var searcher = ((LuceneSearchIndex)_index).OpenSearcher();
        // Task.WhenAll keeps input order, so result i matches queries[i].
        return await Task.WhenAll(queries.Select(async query =>
            await _searchEngine.SearchAsync(
                new SearchRequest("", new TextSearchQuery(query), searcher, new HighlightOptions { MaxNumFragments = 100 }),
                "")));
    }

    public void Dispose()
    {
        // Disposing also disposes the index passed to the constructor.
        _index.Dispose();
    }
}
