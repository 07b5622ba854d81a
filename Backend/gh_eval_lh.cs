/*
 * Collects what one search against an index needs: the index, the fields, the query, options,
 * context, and pagination taken from the index. The processed query is computed once in the
 * constructor, and CreateQuery pairs it with the current query in an IndexQuery. Result items, a
 * count and an enabled flag are held as mutable state for other code to set.
 */
#region

using System.Collections.Generic;
using Priravio.Collections.Pagination;

#endregion

internal class SearchRequest
{
    private gh_eval_iq query;
    private readonly gh_eval_iq processedQuery;
    private readonly gh_eval_kb options;
    private readonly gh_eval_iz index;
    private readonly IPagination pagination;
    private readonly gh_eval_ke context;
    private bool enabled = true;
    private IndexField[] fields;
    private int count;

    private List<gh_eval_lj> items = [];
    private gh_eval_li helper;

    public SearchRequest(gh_eval_iz index, IndexField[] fields, gh_eval_iq query, gh_eval_kb options = null, gh_eval_ke context = null)
    {
        this.context = context;
        SetFields(fields);
        this.index = index;
        // Taken from the index once at construction and kept, read-only, for the life of the
        // request.
        pagination = index.eval_o();
        this.query = query;
        processedQuery = gh_eval_id.eval_a(query);
        this.options = options;
        // Runs last, so the helper, which is handed this request, is created only after every
        // other field is assigned.
        SetHelper(new gh_eval_li(this));
    }

    public string GetIndexName()
    {
        // Read from the index on each call rather than stored in this request.
        return GetIndex().eval_q();
    }

    public bool IsEnabled()
    {
        return enabled;
    }

    public void SetEnabled(bool value)
    {
        enabled = value;
    }

    public IndexField[] GetFields()
    {
        return fields;
    }

    public void SetFields(IndexField[] value)
    {
        fields = value;
    }

    public IPagination GetPagination()
    {
        return pagination;
    }

    public gh_eval_kb GetOptions()
    {
        return options;
    }

    public gh_eval_iz GetIndex()
    {
        return index;
    }

    public gh_eval_ke GetContext()
    {
        return context;
    }

    public int GetCount()
    {
        return count;
    }

    public void SetCount(int value)
    {
        count = value;
    }

    public gh_eval_li GetHelper()
    {
        return helper;
    }

    protected void SetHelper(gh_eval_li value)
    {
        helper = value;
    }

    public List<gh_eval_lj> GetItems()
    {
        return items;
    }

    public void SetItems(List<gh_eval_lj> value)
    {
        items = value;
    }

    public gh_eval_lf CreateQuery()
    {
        return new IndexQuery(GetIndexName(), query, processedQuery);
    }

    public void ResetQuery()
    {
        // Only the query is replaced; processedQuery keeps its constructor value, so a later
        // CreateQuery pairs the empty query with it.
        query = new gh_eval_iq();
    }
}
