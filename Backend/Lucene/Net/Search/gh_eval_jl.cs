/*
 * Builds a query for one term through gh_eval_jh, passing false as the second argument.
 */
using Lucene.Net.Index;

namespace Lucene.Net.Search;

internal class PlainTermQuery : gh_eval_jh
{
    public PlainTermQuery(Term term)
        : base(term, false)
    {
    }
}
