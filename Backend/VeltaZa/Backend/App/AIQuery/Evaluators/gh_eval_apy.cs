/*
 * Two evaluators decide whether a request can be served without any content-flagged index and, if
 * so, build a query executor and pass it to the context's result callback. Each first matches the
 * query (content match versus index match), then checks the request mode, then rejects any matched
 * index carrying the ContentIndex flag. InitiateSearch repeats the match to recover the expression
 * and indexes, so it expects IsSearchable to have returned true.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using VeltaZa.Backend.App.AIQuery.Executors;
using VeltaZa.Backend.App.Extensions;
using VeltaZa.Backend.Search.Contracts;
using VeltaZa.Backend.Search.Contracts.Results;

// ReSharper disable once CheckNamespace
namespace VeltaZa.Backend.App.AIQuery.Evaluators;

internal class EntityNameEvaluator : BaseEvaluator, IBaseEvaluator
{
    public int Priority => 200;

    public bool IsSearchable(EvaluationContext context)
    {
        if (!EvaluatorHelper.TryMatchContent(context.Request.Query, out var expr,
            out var indexes))
            return false;
        if (!EvaluatorHelper.IsExactQuery(context.Request))
            return false;
        // All is true on an empty sequence, so a match yielding no indexes passes this check.
        return indexes.All(x => !BitOperationExtensions.HasFlag(x.SearchMode, SearchModeFlag.ContentIndex));
    }

    public Task<List<AggregatedSearchResult<SearchResult>>> InitiateSearch(EvaluationContext context)
    {
        // The match result is ignored here, so a failed match would leave expr and indexes
        // unchecked.
        EvaluatorHelper.TryMatchContent(context.Request.Query, out var expr,
            out var indexes);

        var plan = EvaluatorHelper.CreateQueryExecutor(context.Request, indexes, expr, true);
        return context.OnResult(plan);
    }
}

internal class LiteralContentEvaluator : BaseEvaluator, IBaseEvaluator
{
    public int Priority => 300;

    public bool IsSearchable(EvaluationContext context)
    {
        if (!EvaluatorHelper.TryMatchIndex(context.Request.Query, out var expr,
            out var indexes))
            return false;
        // Accepts either exact or literal requests, wider than the exact-only check in
        // EntityNameEvaluator.
        if (!EvaluatorHelper.IsExactQuery(context.Request) && !EvaluatorHelper.IsLiteralQuery(context.Request))
            return false;
        return indexes.All(x => !BitOperationExtensions.HasFlag(x.SearchMode, SearchModeFlag.ContentIndex));
    }

    public Task<List<AggregatedSearchResult<SearchResult>>> InitiateSearch(EvaluationContext context)
    {
        EvaluatorHelper.TryMatchIndex(context.Request.Query, out var expr,
            out var indexes);

        var plan = EvaluatorHelper.CreateQueryExecutor(context.Request, indexes, expr, false);
        return context.OnResult(plan);
    }
}
