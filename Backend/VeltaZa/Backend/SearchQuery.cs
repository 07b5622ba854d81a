/*
 * Bundles one parsed query with its paging options, a SearchEngineSource and a ResultPrefer mode,
 * and carries the state of running it: prepared and executed flags, a paging state, a stopwatch,
 * the result and a hit count. Every property except QualityMode is a plain read-write wrapper over
 * its field, so nothing here enforces an order between preparing and executing; callers set those
 * flags themselves.
 */
using Priravio.Collections.Pagination;
using System.Diagnostics;
using VeltaZa.FileSystem.Searching;

namespace VeltaZa.Backend;

/// <summary>
/// The debugger calls GetQueryText and reads the aggregated query's field names whenever it shows
/// this object.
/// </summary>
[System.Diagnostics.DebuggerDisplay("Query = {GetQueryText()}, Fields = {QueryAggregated.GetFieldNames()}")]
internal class SearchQuery(VeltaZa.Common.QueryLanguage.ParsedQuery qlAst, IPagination pagingOptions, SearchEngineSource sortOptions, ResultPrefer qualityMode = ResultPrefer.Precision)
{
    private VeltaZa.Common.QueryLanguage.ParsedQuery queryAggregated = qlAst;
    private SearchEngineSource sorting = sortOptions;
    /// <summary>
    /// This is the one field fixed at construction: QualityMode has no setter, and the mode
    /// defaults to Precision.
    /// </summary>
    private readonly ResultPrefer quality = qualityMode;
    private bool isPrepared;
    private IPagination pagination = pagingOptions;
    private SearchPagingState context;
    private Stopwatch stopwatch = new Stopwatch();
    private global::SortField result;
    private int hitCount;
    private bool isExecuted;

    public VeltaZa.Common.QueryLanguage.ParsedQuery QueryAggregated
    {
        get => queryAggregated;
        set => queryAggregated = value;
    }

    public SearchEngineSource SortOptions
    {
        get => sorting;
        set => sorting = value;
    }

    public ResultPrefer QualityMode => quality;

    public bool IsPrepared
    {
        get => isPrepared;
        set => isPrepared = value;
    }

    public IPagination Pagination
    {
        get => pagination;
        set => pagination = value;
    }

    public SearchPagingState Context
    {
        get => context;
        set => context = value;
    }

    public Stopwatch Stopwatch
    {
        get => stopwatch;
        set => stopwatch = value;
    }

    public global::SortField Result
    {
        get => result;
        set => result = value;
    }

    public int HitCount
    {
        get => hitCount;
        set => hitCount = value;
    }

    public bool IsExecuted
    {
        get => isExecuted;
        set => isExecuted = value;
    }

    public string GetQueryText()
    {
        return QueryAggregated.eval_k();
    }

    public string GetQueryString()
    {
        return QueryAggregated.GetQueryString();
    }
}
