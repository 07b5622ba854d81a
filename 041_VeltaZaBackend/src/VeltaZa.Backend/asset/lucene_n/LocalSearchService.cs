using Lucene.Net.Index;
using Lucene.Net.QueryParsers.Classic;
using Lucene.Net.Search;
using Lucene.Net.Util;

namespace VeltaZa.Backend.asset.lucene_n;

/// <summary>
/// Searches the local file index (the writer host's near-real-time reader) for one query text: the text is parsed over the
/// file's name, path, content and image tag (RecognitionTags) fields with the search engine's Chinese analyzer, and one page of hits is returned.
/// </summary>
internal class LocalSearchService
{
    private static readonly string[] Fields = { "Name", "Path", "Content", "RecognitionTags" };

    private readonly gh_eval_pa _index;
    private readonly DictionaryAnalyzer _analyzer;

    public LocalSearchService(gh_eval_pa index, gh_eval_ku engine)
    {
        _index = index;
        _analyzer = new DictionaryAnalyzer(engine.Segmenter);
    }

    public LocalSearchDomain SearchDomain(string searchText, SearchRequestContext context, LocalSearchCursor? cursor)
    {
        if (string.IsNullOrWhiteSpace(searchText))
            return new LocalSearchDomain(searchText, 0, Array.Empty<LocalSearchHit>(), null);

        var parser = new MultiFieldQueryParser(LuceneVersion.LUCENE_48, context.Fields ?? Fields, _analyzer) { DefaultOperator = Operator.AND };
        Query query;
        try
        {
            query = parser.Parse(searchText);
        }
        catch (ParseException)
        {
            query = parser.Parse(QueryParserBase.Escape(searchText));
        }

        using DirectoryReader reader = _index.OpenNewReader();
        var searcher = new IndexSearcher(reader);
        TopDocs top = cursor?.After is { } after
            ? searcher.SearchAfter(after, query, context.PageSize)
            : searcher.Search(query, context.PageSize);

        var hits = top.ScoreDocs
            .Select(scoreDoc =>
            {
                var document = searcher.Doc(scoreDoc.Doc);
                return new LocalSearchHit(document.Get("Id"), document.Get("Path"), scoreDoc.Score);
            })
            .ToArray();
        var next = top.ScoreDocs.Length == context.PageSize ? new LocalSearchCursor(top.ScoreDocs[^1]) : null;
        return new LocalSearchDomain(searchText, top.TotalHits, hits, next);
    }
}
