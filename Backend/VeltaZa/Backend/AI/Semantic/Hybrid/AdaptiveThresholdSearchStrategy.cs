/*
 * Searches the vector store for files that match a set of query vectors, stepping through one or
 * more score thresholds until enough results come back. SearchAsync takes an upper bound from
 * CalculateDynamicScore and a lower bound from a statistical threshold, then builds a SearchLimit
 * over them. For each threshold it queries the vector manager once per request and groups the hits
 * by vector type. ConvertToSearchResults then keeps each file's best similarity. The first
 * threshold that yields at least MinimumResultRequirement files ends the search; otherwise an
 * empty array is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VeltaZa.Backend.AI.Onnx;
using VeltaZa.Backend.AI.Onnx.Contract;
using VeltaZa.Backend.AI.Semantic.Contracts;
using VeltaZa.Backend.AI.Semantic.Dtos;
using VeltaZa.Backend.AI.Semantic.Services;
using VeltaZa.Common;
using static VeltaZa.Backend.AI.Semantic.Dtos.FrequencyAnalyzer;
using VeltaZa.Backend.AI.Semantic.Feature;
using Microsoft.Extensions.Logging;

namespace VeltaZa.Backend.AI.Semantic.Hybrid;

/// <summary>
///     自适应阈值搜索策略
///     根据向量模式动态计算阈值，支持渐进式阈值搜索
/// </summary>
public class AdaptiveThresholdSearchStrategy : IHybridSearchStrategy
{
    private readonly ILogger<AdaptiveThresholdSearchStrategy> _logger;
    private readonly ISemanticVectorManager _vectorManager;

    public AdaptiveThresholdSearchStrategy(
        ISemanticVectorManager vectorManager,
        ILogger<AdaptiveThresholdSearchStrategy> logger)
    {
        _vectorManager = vectorManager;
        _logger = logger;
    }

    /// <summary>
    ///     执行混合搜索
    /// </summary>
    public async Task<HybridSearchResult[]> SearchAsync(
        HybridSearchRequest[] requests,
        HybridSearchOptions options,
        VectorClassifier classifier,
        string[] candidateIds = null)
    {
        if (requests == null || requests.Length == 0)
            return Array.Empty<HybridSearchResult>();

        // 1. 计算自适应阈值上下限
        var maxError = 0.04f;

        // 应用自定义阈值范围（覆盖默认值）
        // 支持调用方通过 HybridSearchOptions.ConfigureSimilarity 自定义分数和阈值
        // 若 ConfigureSimilarity 未设置，runningParams 为 OperationParameters 的默认值
        var runningParams = options.ConfigureSimilarity;
        var thresholdMax = runningParams.UpperBound;
        var thresholdMin = runningParams.LowerBound;

        // 计算分数上下限
        var upperBound = CalculateDynamicScore(requests,thresholdMax, thresholdMin);
        // Capping at upperBound keeps lowerBound no greater than upperBound, so the iterative step
        // computed below is never negative.
        var lowerBound = Math.Min(StatisticalAnalysis.CalculateThreshold(1 - maxError), upperBound);

        _logger.LogDebug($"渐进式分数范围: [{upperBound}, {lowerBound}]");
        SearchLimit search;
        var baseOptions = new VectorSearchOptions
        {
            SourceFolder = options.SourceFolder,
            PreSearch = () => candidateIds,
        };
        // 渐进式搜索
        if (options.IsIterative)
        {
            // The span is split into IterationInterval equal parts; for example, bounds 0.6 and
            // 0.8 with an interval of 4 give a step of 0.05.
            var step = (upperBound - lowerBound) / runningParams.IterationInterval;
            search = new SearchLimit(lowerBound, step, upperBound);
        }
        else
        {
            runningParams.ApproximateMinimumDistance = Math.Min(runningParams.ApproximateMinimumDistance, 1);
            // Without iteration, only the lower bound is tried, so there is a single search pass.
            search = new SearchLimit([lowerBound]);
        }

        foreach (var threshold in search)
        {
            baseOptions.Threshold = threshold;
            // This is rebuilt for each threshold, so hits from an earlier threshold that failed
            // never mix with the current pass.
            var allVectorResults = new Dictionary<FileSummaryVectorType, List<VectorSearchResult>>();

            // 只遍历实际生成的向量类型
            foreach (var request in requests)
            {
                var type = request.VectorType;
                var hits = await _vectorManager.SearchSimilarVectorsByFileAsync(
                    request.QueryVector, type, options.MaxResults, baseOptions);

                if (hits.Length == 0) continue;

                // Requests that share a vector type append to one list, so the classifier sees all
                // their hits together.
                if (!allVectorResults.TryGetValue(type, out var list))
                    allVectorResults[type] = list = [];

                list.AddRange(hits);
            }

            if (allVectorResults.Count == 0)
                continue;

            var curRes = ConvertToSearchResults(allVectorResults, classifier);
            // The first threshold that reaches the required count wins, and later thresholds are
            // not searched.
            if (curRes.Length >= runningParams.MinimumResultRequirement)
                return curRes;
        }
        _logger.LogDebug($"有效结果不足 {runningParams.MinimumResultRequirement} 条");
        return [];
    }

    /// <summary>
    ///     转换为搜索结果
    /// </summary>
    private HybridSearchResult[] ConvertToSearchResults(
        Dictionary<FileSummaryVectorType, List<VectorSearchResult>> vectorResults,
        VectorClassifier classifier)
    {
        var fileScores = new Dictionary<string, HybridSearchResult>();
        var classifiedResults = classifier.AggregateResultsByType(vectorResults);

        foreach (var (fileId, perVectorTypes) in classifiedResults)
        foreach (var (resourceType, chunks) in perVectorTypes)
        {
            if (chunks is not { Count: > 0 })
                continue;
            // Within one file and vector type, only the nearest chunk counts; similarity is 1
            // minus its distance, so a distance of 0.2 gives 0.8.
            var bestMatch = chunks.MinBy(c => c.Distance);
            var similarity = 1 - (bestMatch?.Distance ?? float.MaxValue);

#pragma warning disable CS0618 // Type or member is obsolete
            var meta = new HybridSearchResult(fileId, similarity, resourceType);

            // Across vector types a file keeps its highest similarity: Content at 0.8 and Summary
            // at 0.9 leaves the Summary entry.
            if (!fileScores.TryGetValue(fileId, out var existing) || existing.Similarity < similarity)
                fileScores[fileId] = meta;
#pragma warning restore CS0618 // Type or member is obsolete
        }

        // 按相似度排序
        return [..fileScores.Values.OrderByDescending(r => r.Similarity)];
    }

    /// <summary>
    ///     计算安全的动态阈值
    ///     根据查询向量的数量进行分布自适应调整，限制最低有效阈值
    /// </summary>
    private float CalculateDynamicScore(HybridSearchRequest[] requests,float customUpperBound, float customLowerBound)
    {
        // An empty request array returns the caller's upper bound unchanged.
        if (requests.Length == 0)
            return customUpperBound;

        // 元数据准确度
        float metaAccuracy = System.Numerics.Vector<float>.Count;

        var scores = requests.Select(request => 
                request.Completion(StatisticalAnalysis.CalculateThreshold(SimilarityParams.RequestCondition.TokenRatio)))
            .ToArray();

        var average = scores.Average();
        // Falls back to SupervisedLearningPeaks when the mode analysis returns null.
        var mode = StatisticalAnalysis.AutomatedModeAnalysis(scores)
            ?? StatisticalAnalysis.SupervisedLearningPeaks(scores);
        // Subtracts one over the float SIMD lane count, for example 1/8 = 0.125 on hardware with
        // eight lanes.
        var min = Math.Min(scores.Min(), mode) - 1 / metaAccuracy;
        var max = Math.Max(scores.Max(), mode);
        var vMax = Math.Max(average, mode);
        var vMin = Math.Max(Math.Min(StatisticalAnalysis.Smooth(min), max), customLowerBound);
        
        // The result never exceeds customUpperBound, but customLowerBound only raises vMin, so a
        // low vMax can still pull the result below it.
        return Math.Min(customUpperBound, Math.Min(vMin, vMax));
    }
}
