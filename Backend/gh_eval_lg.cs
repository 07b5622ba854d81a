/*
 * Carries an index name together with an original query and its processed form, and exposes only
 * the name here. Callers either supply both queries ready-made or pass conditions from which the
 * original query is built and optionally processed.
 */
#region

using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Priravio.Collections.Pagination;

#endregion

internal class IndexQuery : gh_eval_lf
{
    private readonly string indexName;
    private readonly gh_eval_iq originalQuery;
    private readonly gh_eval_iq processedQuery;

    public string GetIndexName()
    {
        return indexName;
    }

    public IndexQuery(string indexName, gh_eval_iq originalQuery, gh_eval_iq processedQuery)
    {
        this.indexName = indexName;
        this.originalQuery = originalQuery;
        this.processedQuery = processedQuery;
    }

    public IndexQuery(string indexName, gh_eval_h8[] conditions, bool process = true)
    {
        this.indexName = indexName;
        originalQuery = new gh_eval_iq(indexName, conditions);
        // When process is false, both fields refer to the same gh_eval_iq object.
        var query = process ? gh_eval_id.eval_a(originalQuery) : originalQuery;
        processedQuery = query;
    }
}
