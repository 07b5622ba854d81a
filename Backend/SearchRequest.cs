/*
 * Bundles a Lucene query with required pagination and optional filter, sort and similarity for one
 * search; the constructor rejects a null pagination, while GetQuery and SetQuery read and replace
 * the same Query property.
 */
using System;
using System.Diagnostics;
using Lucene.Net.Search;
using Lucene.Net.Search.Similarities;
using Priravio.Collections.Pagination;

[DebuggerDisplay("Query = {Query}, Pagination = {Pagination}, Filter = {Filter}")]
internal class SearchRequest
{
    public Similarity Similarity { get; set; }

    public Query Query { get; set; }

    public Filter Filter { get; set; }

    public Sort Sort { get; set; }

    public IPagination Pagination { get; set; }

    public SearchRequest(Query query, IPagination pagination, Filter filter = null)
    {
        Query = query;
        Pagination = pagination ?? throw new ArgumentNullException("pagination");
        Filter = filter;
    }

    public Query GetQuery()
    {
        return Query;
    }

    public void SetQuery(Query query)
    {
        Query = query;
    }

    public string ToDisplayString()
    {
        string text = Query.ToString() + " ";
        Filter obj = Filter;
        // With a null Filter the result is the query text followed by a single trailing space.
        return text + ((obj != null) ? obj.ToString() : null);
    }
}
