using System.Linq;
using Lucene.Net.QueryParsers.Classic;

/// <summary>
/// A keyword query (gh_eval_j9): the words of a text, any of which a file's fields should hold.
/// </summary>
internal class gh_eval_j9
{
    public gh_eval_j9(gh_eval_j4 field, gh_eval_iq terms)
    {
        Field = field;
        Terms = terms;
    }

    public gh_eval_j4 Field { get; }

    public gh_eval_iq Terms { get; }

    /// <summary>
    /// The query text for the lexical index: each word in each field, any of them.
    /// </summary>
    public string ToQueryText()
    {
        var words = Terms.Select(term => term.c).Where(word => !string.IsNullOrWhiteSpace(word)).Distinct()
            .Select(QueryParserBase.Escape).ToArray();
        return string.Join(" OR ", Field.FieldNames.SelectMany(field => words.Select(word => field + ":" + word)));
    }
}
