/*
 * Holds the settings for one highlighting search: index name, analyzer and index directory, plus
 * an optional query parser, Lucene query, formatter, highlight option and search context. The four
 * constructors each fill a different subset of these, and any property a constructor does not
 * assign stays null.
 */
using Lucene.Net.Search;

namespace VeltaZa.Backend.Common.Search;

class HighLightSearcher
{
    public HighLightSearcher(string indexName, SearchAnalyzer analyzer, IndexDirectory directory, SearchQueryParser parser, Query query, HighLightFormatter formatter)
    {
        Query = query;
        Analyzer = analyzer;
        Formatter = formatter;
        IndexName = indexName;
        Directory = directory;
        Parser = parser;
    }

    public HighLightSearcher(string indexName, SearchAnalyzer analyzer, IndexDirectory directory, SearchQueryParser parser)
    {
        Analyzer = analyzer;
        IndexName = indexName;
        Directory = directory;
        Parser = parser;
    }

    /// <summary>
    /// This constructor takes no parser, so Parser stays null; it is the only constructor that sets
    /// Option and Context.
    /// </summary>
    public HighLightSearcher(string indexName, SearchAnalyzer analyzer, IndexDirectory directory, Query query, HighLightFormatter formatter, HighLightOption option, SearchContext context)
    {
        Query = query;
        Analyzer = analyzer;
        Formatter = formatter;
        IndexName = indexName;
        Directory = directory;
        Option = option;
        Context = context;
    }

    public HighLightSearcher(string indexName, SearchAnalyzer analyzer, IndexDirectory directory)
    {
        Analyzer = analyzer;
        IndexName = indexName;
        Directory = directory;
    }

    /// <summary>
    /// Query, IndexName, Parser, Analyzer and Formatter are init-only, while Directory, Option and
    /// Context can still be reassigned after construction.
    /// </summary>
    public HighLightFormatter Formatter { get; init; }

    public Query Query { get; init; }

    public string IndexName { get; init; }

    public SearchQueryParser Parser { get; init; }

    public SearchAnalyzer Analyzer { get; init; }

    public IndexDirectory Directory { get; set; }

    public HighLightOption Option { get; set; }

    public SearchContext Context { get; set; }
}
