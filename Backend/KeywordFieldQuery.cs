using System.Linq;
using Lucene.Net.QueryParsers.Classic;

/// <summary>
/// A keyword query (KeywordFieldQuery): the words of a text, any of which a file's fields should hold.
/// </summary>
internal class KeywordFieldQuery
{
    public KeywordFieldQuery(SearchFieldExpr field, NamedItemList terms)
    {
        Field = field;
        Terms = terms;
    }

    public SearchFieldExpr Field { get; }

    public NamedItemList Terms { get; }

    /// <summary>
    /// The query text for the lexical index: each word in each field, any of them.
    /// </summary>
    public string ToQueryText()
    {
        var words = Terms.Select(term => term.Word).Where(word => !string.IsNullOrWhiteSpace(word)).Distinct()
            .Select(QueryParserBase.Escape).ToArray();
        return string.Join(" OR ", Field.FieldNames.SelectMany(field => words.Select(word => field + ":" + word)));
    }
}
