/*
 * Runs one parallel vector search across all query requests and reduces the hits to one ranked
 * result per file. SearchAsync puts the candidate ids and source folder into search options and
 * passes them, with the requests, to SemanticVectorComposite. It copies the per-type hits into a
 * dictionary and hands that to ConvertToSearchResults. There is no threshold loop: whatever the
 * single pass returns is converted and returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VeltaZa.Backend.AI.Onnx;
using VeltaZa.Backend.AI.Onnx.Contract;
using VeltaZa.Backend.AI.Semantic.Services;
using Microsoft.Extensions.Logging;

namespace VeltaZa.Backend.AI.Semantic.Hybrid;

/// <summary>
///     组合搜索策略
///     智能组合多种搜索策略：向量模式 + 多向量搜索
/// </summary>
public class CombinedSearchStrategy : IHybridSearchStrategy
{
    private readonly ILogger<CombinedSearchStrategy> _logger;
    private readonly ISemanticVectorManager _vectorManager;

    public CombinedSearchStrategy(
        ISemanticVectorManager vectorManager,
        ILogger<CombinedSearchStrategy> logger)
    {
        _vectorManager = vectorManager ?? throw new ArgumentNullException(nameof(vectorManager));
        _logger = logger;
    }

    public async Task<HybridSearchResult[]> SearchAsync(
        HybridSearchRequest[] requests,
        HybridSearchOptions options,
        VectorClassifier classifier,
        string[] candidateIds = null)
    {
        if (requests == null || requests.Length == 0)
            return Array.Empty<HybridSearchResult>();


        // PreSearch returns the caller's candidate ids, which are null when none were given.
        var cSearchOptions = new VectorSearchOptions
        {
            SourceFolder = options.SourceFolder,
            PreSearch = () => candidateIds
        };


        // 2. 针对每个分支进行筛选搜索
        var allVectorResults = new Dictionary<FileSummaryVectorType, List<VectorSearchResult>>();

        // 6. 对剩余的所有特征向量进行并行搜索（自动处理 Content, Api, Topic, Event, Others）
        var remainingResults = await SemanticVectorComposite.ExecuteParallelSearchAsync(
            _vectorManager, requests, options.MaxResultsPerType + 1, cSearchOptions);


        // 合并搜索结果
        foreach (var item in remainingResults) allVectorResults[item.Key] = item.Value;
        // The parallel search above is asked for MaxResultsPerType plus one hits per type.
        var result = ConvertToSearchResults(allVectorResults, classifier);

        return result;
    }


    /// <summary>
    ///     转换为搜索结果
    /// </summary>
    private HybridSearchResult[] ConvertToSearchResults(
        Dictionary<FileSummaryVectorType, List<VectorSearchResult>> vectorResults,
        VectorClassifier classifier)
    {
        var fileScores = new Dictionary<string, HybridSearchResult>();

        // The classifier regroups the per-type hits by file id and then by vector type.
        var classifiedResults = classifier.AggregateResultsByType(vectorResults);

        foreach (var (fileId,perVectorTypes) in classifiedResults)
        foreach (var (resourceType, results) in perVectorTypes)
        {
            if (results is not { Count: > 0 })
                continue;

            // Only the nearest chunk of each file and vector type counts, giving a similarity of 1
            // minus its distance.
            var bestMatch = results.MinBy(c => c.Distance);
            var similarity = 1 - (bestMatch?.Distance ?? float.MaxValue);

#pragma warning disable CS0618 // Type or member is obsolete
            var meta = new HybridSearchResult(fileId, similarity, resourceType);

            // The comparison is strictly greater, so a tie keeps the vector type seen first for
            // that file.
            if (!fileScores.TryGetValue(fileId, out var existing) || similarity > existing.Similarity)
                fileScores[fileId] = meta;
#pragma warning restore CS0618 // Type or member is obsolete
        }

        // 按相似度排序
        return [..fileScores.Values.OrderByDescending(r => r.Similarity)];
    }
}
