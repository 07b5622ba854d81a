/*
 * Mutable holder for the Lucene top-docs collector and index searcher used by one search, each
 * assigned through its own setter.
 */
using Lucene.Net.Search;

namespace VeltaZa.Backend.Search;

internal class SearchContext : SearchCollectorHandler
{
    public ITopDocsCollector Collector { get; private set; }

    public IndexSearcher Searcher { get; private set; }

    public void SetCollector(ITopDocsCollector collector)
    {
        Collector = collector;
    }

    public void SetSearcher(IndexSearcher searcher)
    {
        Searcher = searcher;
    }

    public void ProcessHits(ScoreDoc[] hits)
    {
    }
}
