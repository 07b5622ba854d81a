using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lucene.Net.Search;

namespace VeltaZa.Backend.App.Search;

/// <summary>
/// Handles queries that combine metadata filters with content search terms.
/// </summary>
internal class FilteredContentSearchStrategy : ISearchStrategy, IPrioritized
{
    private readonly LuceneQueryBuilder _queryBuilder;

    /// <summary>
    /// Initializes <see cref="FilteredContentSearchStrategy"/>.
    /// </summary>
    /// <param name="queryBuilder">The builder of the full-text query.</param>
    public FilteredContentSearchStrategy(LuceneQueryBuilder queryBuilder)
    {
        _queryBuilder = queryBuilder;
    }

    /// <summary>
    /// The priority of this strategy.
    /// </summary>
    public int Priority => 350;

    /// <summary>
    /// Decide whether the request can be handled by this strategy.
    /// </summary>
    /// <param name="context">The search context.</param>
    public bool CanHandle(SearchContext context)
    {
        if (!QueryNodeHelper.IsSearchable(context.Request)) return false;
        if (!IsSupported(context.Request.Query)) return false;
        if (!TrySplit(context.Request.Query, out var filterNode, out var contentNode)) return false;
        if (!QueryNodeHelper.TryGetConditions(filterNode, out _, out var conditions)) return false;
        // A single filter condition with the Semantic flag rules this strategy out, because only
        // the full-text query is built here.
        if (!conditions.All(condition => !FlagHelper.HasFlag(condition.SearchMode, SearchMode.Semantic))) return false;
        return LuceneQueryBuilder.CanBuild(contentNode);
    }

    /// <summary>
    /// Decide whether the query can be split into a filter part and a content part.
    /// </summary>
    /// <param name="query">The query.</param>
    public static bool IsSupported(QueryNode query)
    {
        if (!TrySplit(query, out var filterNode, out var contentNode)) return false;
        if (!QueryNodeHelper.TryGetConditions(filterNode, out _, out var conditions)) return false;
        // Same rule as in CanHandle: any Semantic condition in the filter part makes the query
        // unsupported.
        if (!conditions.All(condition => !FlagHelper.HasFlag(condition.SearchMode, SearchMode.Semantic))) return false;
        return LuceneQueryBuilder.CanBuild(contentNode);
    }

    /// <summary>
    /// Search with the metadata filter and the full-text query.
    /// </summary>
    /// <param name="context">The search context.</param>
    public async Task<PagedSearchResult<SearchHit>?> SearchAsync(SearchContext context)
    {
        // This assumes CanHandle returned true for the same request, so the split and the
        // condition lookup succeed; their results are not checked again.
        TrySplit(context.Request.Query, out var filterNode, out var contentNode);
        QueryNodeHelper.TryGetConditions(filterNode, out var filterOperator, out var conditions);
        // Only whether secondary conditions exist is passed on to the filter plan.
        var hasSecondaryConditions = QueryNodeHelper.TryGetSecondaryConditions(filterNode, out _, out _);
        var filterPlan = QueryNodeHelper.CreateFilterPlan(context.Request, conditions, filterOperator, hasSecondaryConditions);

        var query = await _queryBuilder.BuildAsync(contentNode);
        // No executor call is made when the full-text query cannot be built.
        if (query is null) return null;

        return await context.Executor(filterPlan, query);
    }

    /// <summary>
    /// Split a conjunction into its filter items and its content items.
    /// </summary>
    /// <param name="query">The query.</param>
    /// <param name="filterNode">The combined filter items.</param>
    /// <param name="contentNode">The combined content items.</param>
    private static bool TrySplit(QueryNode? query, out QueryNode? filterNode, out QueryNode? contentNode)
    {
        filterNode = null;
        contentNode = null;

        if (query is null) return false;
        if (query.Kind != QueryNodeKind.Group) return false;
        // Only a conjunction can be split, because each part must narrow the results on its own.
        if (query.Operator != QueryOperator.And) return false;

        var items = query.Items;
        if (items is null || items.Length == 0) return false;

        var filterItems = new List<QueryNode>();
        var contentItems = new List<QueryNode>();
        foreach (var item in items)
        {
            // An item holding both metadata and content, or neither, fails both tests and rejects
            // the whole query.
            if (IsFilterNode(item))
                filterItems.Add(item);
            else if (IsContentNode(item))
                contentItems.Add(item);
            else
                return false;
        }

        // Both parts must be present; queries with only filters or only content are left to other
        // strategies.
        if (filterItems.Count == 0) return false;
        if (contentItems.Count == 0) return false;

        // For And(m1, c1, m2) the filter is And(m1, m2) and the content is c1.
        filterNode = QueryNodeHelper.Combine(filterItems.ToArray(), QueryOperator.And);
        contentNode = QueryNodeHelper.Combine(contentItems.ToArray(), QueryOperator.And);
        return true;
    }

    /// <summary>
    /// A node is a filter when it holds metadata nodes and no content nodes.
    /// </summary>
    /// <param name="node">The node.</param>
    private static bool IsFilterNode(QueryNode node)
    {
        // The descendants are materialized once, so the two checks below do not enumerate them
        // twice.
        var nodes = node.Descendants().ToArray();
        if (!nodes.Any(descendant => descendant.Kind == QueryNodeKind.Metadata)) return false;
        return nodes.All(descendant => !(descendant.Kind == QueryNodeKind.Content));
    }

    /// <summary>
    /// A node is a content node when it holds content nodes and no metadata nodes.
    /// </summary>
    /// <param name="node">The node.</param>
    private static bool IsContentNode(QueryNode node)
    {
        var nodes = node.Descendants().ToArray();
        if (!nodes.Any(descendant => descendant.Kind == QueryNodeKind.Content)) return false;
        return nodes.All(descendant => !(descendant.Kind == QueryNodeKind.Metadata));
    }
}
