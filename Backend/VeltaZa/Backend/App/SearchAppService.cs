/*
 * Runs keyword searches against a tree index and routes tree-search requests through a pipeline.
 * SearchIndex checks that the query is keyword-based and has searchable keywords, then picks the
 * Path or Name field and its index location. It rewrites the query into a filter, rents a reader
 * and searches it with a per-call ranking scorer. SearchTreeAsync builds a pipeline from the
 * request, handler delegates and a node-search closure, and passes ExecuteSearchTreeAsync back in
 * so the pipeline can start nested searches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lucene.Net.Index;
using Lucene.Net.Search;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Priravio.Collections.Pagination;
using VeltaZa.Backend.App.Helper.Search;
using VeltaZa.Backend.Core;
using VeltaZa.Backend.FileSearch;
using VeltaZa.Backend.SearchManager;
using VeltaZa.Backend.SearchManager.Dto;

namespace VeltaZa.Backend.App;

internal partial class SearchAppService : BackendApplicationServiceBase
{
    /// <summary>
    /// Returns null instead of hits in five cases: the index type is not keyword-based, no keyword
    /// is searchable, no location has the chosen field name, or the search throws.
    /// </summary>
    private TreeIndexSearchHit[] SearchIndex(SearchQuery query)
    {
        var indexTypes = query.GetOptions().GetIndexTypes();
        if (!IsKeywordIndexType(indexTypes))
            return null;

        var keywords = query.GetKeywords().Where(t => t.IsSearchable).ToArray();
        if (keywords.Length == 0)
            return null;

        // Path wins when both flags are set, so a query flagged FileName|Path searches the "Path"
        // field.
        var fieldName = indexTypes.HasFlag(SearchIndexType.Path) ? "Path" : "Name";
        var locations = query.GetIndexLocations();
        var location = locations?.FirstOrDefault(t => t.FieldName == fieldName);
        if (location == null)
            return null;

        // The rewritten query is disposed only when the method returns, after the filter built
        // from it has been used by the search.
        using var rewrittenQuery = li.Rewrite(query, query.GetIndexLocations(),
            new KeywordSet(query.GetKeywords().GetText(), keywords));
        var filter = lb.BuildFilter(rewrittenQuery);
        var options = new TermSearchOptions
        {
            Terms = keywords.Select(t => t.Text).ToArray(),
            Offset = 0,
            FieldName = fieldName
        };
        // The lease keeps the reader rented until the method returns, which covers the search; any
        // search failure is logged and becomes null.
        using var lease = ld.Rent();
        try
        {
            return GetIndexSearcher(lease.Value.GetReader()).Search(options, filter);
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "IndexReader concurrent reload may cause IndexReader Disposed!");
            return null;
        }
    }

    /// <summary>
    /// True if FileName or Path is set, the same flags that choose the field name below.
    /// </summary>
    private static bool IsKeywordIndexType(SearchIndexType indexType)
    {
        if (indexType.HasFlag(SearchIndexType.FileName))
            return true;
        return indexType.HasFlag(SearchIndexType.Path);
    }

    private TreeIndexSearcher GetIndexSearcher(DirectoryReader reader)
    {
        // A new searcher and scorer are built on each call, so the current ranking profile is read
        // for every search; with no profile the scorer gets a null rule array.
        var searcher = new TreeIndexSearcher(ld.GetSchema(), reader);
        searcher.Scorer = new RankingRuleScorer(RankingProfiles.GetCurrent()?.GetRules().ToArray());
        return searcher;
    }

    [HttpPost]
    public async Task<AbpDotNetResult<SearchTreeResultArgument>> SearchTreeAsync(
        [FromBody] SearchTreeArgument argument)
    {
        return await ExecuteSearchTreeAsync(argument);
    }

    private SearchTreePipeline CreateSearchTreePipeline(SearchTreeArgument argument,
        Func<SearchTreeArgument, Task<AbpDotNetResult<SearchTreeResultArgument>>> onSearchFunc)
    {
        var pipeline = new SearchTreePipeline();
        pipeline.Add(argument);
        pipeline.Add(new Func<SearchTreeContext, Task<AbpDotNetResult<SearchTreeResultArgument>>>(eval_ad.SearchAsync));
        pipeline.Add(new Func<SearchTreeContext, Query, Task<AbpDotNetResult<SearchTreeResultArgument>>>(eval_ad.SearchAsync));
        // Passing ExecuteSearchTreeAsync lets the pipeline rerun a full search for a new argument
        // with this same setup.
        pipeline.Add(onSearchFunc);
        pipeline.Add(new Func<TreeSearchSource, TreeSearchOptions, Task<TreeSearchResult>>(
            (source, options) => SearchTreeNodeAsync(argument, source, options)));
        pipeline.Add(new Func<TreeHit[], Task<SearchTreeResultArgument[]>>(eval_ab.MapAsync));
        return pipeline;
    }

    private Task<AbpDotNetResult<SearchTreeResultArgument>> ExecuteSearchTreeAsync(SearchTreeArgument argument)
    {
        return eval_ac.ExecuteAsync(CreateSearchTreePipeline(argument, ExecuteSearchTreeAsync));
    }

    /// <summary>
    /// Keeps the pending searches, pagination and query together as one unit.
    /// </summary>
    private class PagedSearchState
    {
        public readonly List<PendingSearch<PaginatedResult<SearchHit>>> Searches;
        public readonly IPagination Pagination;
        public readonly SearchQuery Query;

        public PagedSearchState(List<PendingSearch<PaginatedResult<SearchHit>>> searches, IPagination pagination,
            SearchQuery query)
        {
            Searches = searches;
            Pagination = pagination;
            Query = query;
        }
    }
}
