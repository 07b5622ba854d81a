using Lucene.Net.Search;

namespace VeltaZa.Backend.FileSystem.Impl;

/// <summary>A search of the index: its query, filter and how many hits.</summary>
internal class IndexSearchRequest
{
    public IndexSearchRequest(Query query, int take)
    {
        Query = query;
        Take = take;
    }

    public Query Query { get; }

    public int Take { get; }

    public Filter Filter { get; private set; }

    public void SetFilter(Filter filter) => Filter = filter;
}
