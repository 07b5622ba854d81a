/*
 * Chains keyword parsers. The constructor sorts them by Order, highest first, and Parse asks each
 * one in turn. It returns the first non-null query, or null when no parser applies or the list is
 * empty.
 */
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.Search;

namespace VeltaZa.Backend.SearchEngine.Index;

internal class GeneralKeywordToQueryParserOr
{
    private IGeneralKeywordToQueryParser[] array;

    public GeneralKeywordToQueryParserOr(IGeneralKeywordToQueryParser[] generalKeywordToQueryParsers)
    {
        // OrderByDescending is stable, so parsers with equal Order keep the order they were passed
        // in.
        array = generalKeywordToQueryParsers.OrderByDescending(it => it.Order).ToArray();
    }

    public Lucene.Net.Search.Query? Parse(GeneralKeyword? keyword, GeneralSearchQuery query, SearchOptions searchOptions)
    {
        Lucene.Net.Search.Query? queryResult = null;
        var i = 0;
        for (; i < array.Length; i++)
        {
            queryResult = array[i]
                .Parse(keyword, query, searchOptions);
            if (queryResult != null)
            {
                break;
            }
        }

        if (queryResult != null)
        {
            return queryResult;
        }

        return null;
    }
}
