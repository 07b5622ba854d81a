/*
 * Defines two search trees that share one pattern: Initialize checks whether the request in a
 * SearchTreeContext suits the tree, and ExecuteAsync then runs it through that context. The AND
 * tree accepts AND queries but always throws when executed. The OR tree splits the query into
 * groups and excluded terms and runs one search over the groups and a second over the merged
 * excluded terms. It then keeps only the items found by both searches, merges each pair, sorts
 * them by score and pages them with the context's pagination.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Priravio.Collections.Pagination;
using VeltaZa.Backend.Search.Contracts;
using VeltaZa.Backend.Search.Contracts.SearchServices;

namespace Model.Search;

internal class AndSearchTree : SearchTree, ISearchTree
{
    public int Precedence => 360;

    public bool Initialize(SearchTreeContext context)
    {
        return SearchTreeCore.IsAndQuery(context.Request.Query);
    }

    public Task<PaginatedResult<AggregatedSearchResult>> ExecuteAsync(SearchTreeContext context)
    {
        throw new InvalidOperationException("当前 SearchTree 不支持跨搜索引擎的 AND 组合，请改用单一搜索类型或拆分查询。");
    }
}

internal class OrSearchTree : SearchTree, ISearchTree
    {
        #region 方法

        public int Precedence => 400;

        public bool Initialize(SearchTreeContext context)
        {
            if (!SearchTreeCore.TryParseQuery(context.Request.Query, out var groups, out _))
                return false;

            if (!SearchTreeCore.HasSemanticSearchMode(context.Request)
                && !SearchTreeCore.HasFullTextSearchMode(context.Request))
                return false;

            // Accepts only when no parsed group carries the semantic intent flag; an empty group
            // list makes All return true.
            return groups.All(group => !EnumHelper.HasFlag(group.SearchMode, SearchMode.Intent_Semantic));
        }

        public async Task<PaginatedResult<AggregatedSearchResult>> ExecuteAsync(SearchTreeContext context)
        {
            // The parse result is not checked here, so this step depends on Initialize having
            // accepted the same query first.
            SearchTreeCore.TryParseQuery(context.Request.Query, out var groups, out var excluded);

            var searchRequest = SearchTreeCore.BuildSearchRequest(context.Request, groups, SearchTreeOperator.And, false);
            searchRequest.Pagination = new Pagination(0, context.CandidateCount, 1000);
            var searchResult = await context.ExecuteSearchAsync(searchRequest);

            var allItems = searchResult?.Items;
            if (allItems is null || allItems.Count <= 0)
                return null;

            var excludedGroup = SearchTreeCore.MergeGroups(excluded, SearchTreeOperator.And);
            var newOrRequest = context.BuildOrSearchRequest(excludedGroup,
                new PageRequest { SkipCount = 0, TakeCount = context.CandidateCount });
            var result = await context.ExecuteOrSearchAsync(newOrRequest);

            var resultItems = result?.Items;
            if (resultItems is null || resultItems.Count <= 0)
                return null;

            // Indexes the second search's hits by id, ignoring case, so the join below matches ids
            // that differ only in letter case; items with blank ids are dropped.
            var dict = resultItems
                .Where(x => !string.IsNullOrWhiteSpace(x.Id))
                .ToDictionary(x => x.Id, StringComparer.OrdinalIgnoreCase);

            var orderedItems = allItems
                .Where(x => !string.IsNullOrWhiteSpace(x.Id) && dict.ContainsKey(x.Id))
                .Select(x => SearchTreeCore.MergeResult(x, dict[x.Id]))
                .OrderByDescending(x => x.Score)
                .ToArray();

            if (orderedItems.Length == 0)
                return null;

            // The total count is the size of the joined list; for example, 30 joined items with
            // skip 10 and take 10 return items 11 to 20.
            return new PaginatedResult<AggregatedSearchResult>(
                new Pagination(context.Pagination.SkipCount, context.Pagination.TakeCount, 1000),
                orderedItems.Length,
                orderedItems.Skip(context.Pagination.SkipCount).Take(context.Pagination.TakeCount)
                    .ToArray());
        }

        #endregion
    }
