using Lucene.Net.Search;

namespace VeltaZa.Backend.FileSystem.Impl;

/// <summary>A search as the Lucene searcher runs it.</summary>
internal class LuceneSearchRequest
{
    public LuceneSearchRequest(IndexSearchRequest request)
    {
        Query = request.Query;
        Filter = request.Filter;
        Take = request.Take;
    }

    public Query Query { get; }

    public Filter Filter { get; }

    public int Take { get; }
}
