/*
 * Answers search requests whose query parses into semantic tags, provided every tag allows
 * semantic mode. CanExecute gates this by parsing the query and checking the criteria.
 * ExecuteAsync parses the query again and gets an embedding for each tag text from the tags
 * predictor. It then builds a conceptual-similarity query against "RecognitionTags", adds the
 * optional directory and extension filters, and runs the semantic searcher. Hits become SearchHit
 * records with tag evidence, and the request's own ResultConverter turns them into the paged
 * results.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VeltaZa.Backend.Applications.SearchService.Contracts.SearchByContents;
using VeltaZa.Backend.SearchService.Domain.Models;
using VeltaZa.Backend.SearchService.Domain.Models.Criteria.BM25.Requests;
using VeltaZa.Backend.SearchService.Domain.Models.Predicates.QueryParsers;
using VeltaZa.Backend.SearchService.Domain.Services.Predictors;
using VeltaZa.Backend.SearchService.Domain.Services.Searchers;
using VeltaZa.IO;
using Priravio.Collections.Pagination;

namespace VeltaZa.Backend.Applications.SearchService.Requests;

/// <summary>
/// 根据内容检索请求处理器
/// </summary>
internal class SearchByContentsRequestResultExecutor
    : ISearchRequestExecutor, IHasPriority
{
    private readonly ITagsPredictor _tagsPredictor;
    private readonly ISemanticSearcher _semanticSearcher;

    /// <summary>
    /// 构造函数
    /// </summary>
    public SearchByContentsRequestResultExecutor(
        ITagsPredictor tagsPredictor,
        ISemanticSearcher semanticSearcher)
    {
        this._tagsPredictor = tagsPredictor;
        this._semanticSearcher = semanticSearcher;
    }

    /// <inheritdoc />
    public int Priority => 100;

    /// <inheritdoc />
    public bool CanExecute(SearchRequest request)
    {
        // The tags produced by this parse are reused in the final check; if parsing fails, the
        // executor declines.
        if (!SemanticQueryParser.TryParse(request.Criteria.Query, out _, out QueryTag[] tags))
        {
            return false;
        }

        if (!SemanticQueryParser.IsSemanticSearchable(request.Criteria))
        {
            return false;
        }

        // A query that yields no tags passes this check, because All returns true on an empty
        // sequence.
        return tags.All(n => EnumHelper.HasFlag(n.SearchMode, SearchMode.Semantic));
    }

    /// <inheritdoc />
    public async Task<IPaginatedResult<SearchResult>> ExecuteAsync(SearchRequest request)
    {
        // The success flag is not checked here, so this method relies on the request having
        // already passed CanExecute.
        SemanticQueryParser.TryParse(request.Criteria.Query, out SemanticQueryTarget target, out QueryTag[] tags);

        // 给予内容预测相关标签
        List<TagEmbedding> embeddings = await this._tagsPredictor
            .PredictAsync(tags.Select(n => n.Text), true)
            .ToListAsync();

        // The final argument is true only when the parsed target is images.
        QueryInConceptualSimilarity query = new(
            tags.Select(tag =>
                {
                    // First throws if the predictor returned no embedding with this exact text.
                    // When tag texts repeat, every copy reuses the first matching embedding.
                    TagEmbedding embedding = embeddings.First(n => n.Text == tag.Text);
                    return new ConceptualQuery(
                        new QueryInIdiomaticText(tag.Text, new[] { "RecognitionTags" }, tag.SearchMode, IdiomaticTextContentSearchMode.Semantic),
                        embedding.Vector,
                        null);
                })
                .ToArray(),
            null,
            null,
            target == SemanticQueryTarget.Images);

        // Options carry the request's source ids and skip/take, and the search targets files.
        SemanticSearchOptions options = new(
            request.Criteria.SourceIds,
            new Pagination(request.Pagination.SkipCount, request.Pagination.TakeCount, 1000),
            0.2f,
            SemanticSearchTargets.Files);
        options.AddFilter(BuildDirectoryFilter(request.Criteria.DirectoryFilters));
        string[] allowExtensions = request.Criteria.AllowExtensions;
        // Without allowed extensions this passes null, just as BuildDirectoryFilter does when
        // there are no directory criteria.
        options.AddFilter(allowExtensions != null && allowExtensions.Length > 0 ? new ExtensionFilter(allowExtensions) : null);

        // 检索
        ValueHolder<int> totalCount = new();
        IList<SemanticHit> hits = await this._semanticSearcher.SearchAsync(new SemanticSearchRequest(query, options), totalCount);

        int? count = totalCount.Value;
        // A missing or non-positive total returns null rather than an empty page, even if hits
        // exist, so callers must handle null.
        if (!count.HasValue || count.Value <= 0)
        {
            return null;
        }

        // 翻译为检索结果列表
        SearchHit[] searchHits = hits
            .Select(hit => new SearchHit
            {
                FileId = hit.Id,
                Score = hit.FinalScore,
                From = "Semantic",
                Evidences = new[]
                {
                    new SearchEvidence
                    {
                        // Each hit gets one evidence entry listing every query tag, and all of
                        // them carry that hit's scores. Ratio is set to the original score.
                        Kind = SearchEvidenceKind.RecognitionTags,
                        RecognitionTags = tags
                            .Select(tag => new RecognitionTagEvidence
                            {
                                Tag = tag.Text,
                                Ratio = hit.OriginalScore,
                                OriginalScore = hit.OriginalScore,
                                FinalScore = hit.FinalScore,
                            })
                            .ToArray(),
                    },
                },
            })
            .ToArray();

        SearchResult[] results = await request.ResultConverter(searchHits);

        Pagination pagination = new(request.Pagination.SkipCount, request.Pagination.TakeCount, 1000);
        count = totalCount.Value;
        // The result length is used as the total only if the searcher left the total unset.
        return new PaginatedResult<SearchResult>(pagination, count ?? results.Length, results);
    }

    /// <summary>
    /// 构建目录过滤器
    /// </summary>
    /// <param name="filters">目录过滤条件</param>
    /// <returns>返回目录过滤器，无条件时返回 null</returns>
    private static DirectoryFilterGroup BuildDirectoryFilter(DirectoryFilterCriteria[] filters)
    {
        // Null means the search applies no directory restriction.
        if (filters == null || filters.Length == 0)
        {
            return null;
        }

        // Any behavior other than Include maps to Exclude.
        return new DirectoryFilterGroup(filters
            .Select(n => new DirectoryFilter(
                n.SourceId,
                n.Directory,
                n.Behavior == DirectoryFilterBehavior.Include ? DirectoryFilterKind.Include : DirectoryFilterKind.Exclude))
            .ToArray());
    }
}
