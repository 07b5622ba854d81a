/*
 * Builds the query vectors for the API and Topic feature types from a content embedding plus one
 * API or topic embedding. Each part is given a relative share, and parts with almost no weight are
 * left out. The result lists the kept vectors with the heaviest first.
 */
using System.Collections.Generic;
using System.Linq;

namespace VeltaZa.Backend.AI.Semantic.Feature.FeatureHandlers;

/// <summary>
///     API/Topic 特征处理器
/// </summary>
public class ApiOrTopicFeatureHandler : IFeatureHandler
{
    /// <inheritdoc />
    public bool CanHandle(FeatureType featureType)
    {
        return featureType == FeatureType.Api || featureType == FeatureType.Topic;
    }

    /// <inheritdoc />
    public FeatureAssemblyResult Assemble(SemanticCompositeResult raw, float? customWeight)
    {
        var totalWeight = raw.ContentWeight + raw.ApiOrTopicWeight;
        // Shares come from the two weights in raw. With ContentWeight 0.6 and ApiOrTopicWeight
        // 0.4, nContent is 0.6 and nApi is 0.4. A customWeight replaces both numerators, so each
        // share becomes customWeight divided by the raw total.
        var nContent = (customWeight ?? raw.ContentWeight) / totalWeight;
        var nApi = (customWeight ?? raw.ApiOrTopicWeight) / totalWeight;

        var indexedItems = new List<(float[] vector, float weight)>();

        // 1. 只添加被选中的那个维度
        if (nContent > 0.01f)
        {
            var cWeight = SimilarityParams.TriVectors.ContentWeight * nContent;
            indexedItems.Add((raw.ContentEmbed, cWeight));
        }

        // A share of 0.01 or less drops that vector entirely.
        if (nApi > 0.01f)
        {
            // API 和 Topic 在这个处理器里是二选一的（互斥）
            // 这里做简单判断：如果有 Topic 文本就优先 Topic，否则 Api
            var useTopic = raw.TopicEmbed is { Length: > 0 };
            var aWeight = useTopic
                ? SimilarityParams.TriVectors.TopicWeight * nApi
                : SimilarityParams.TriVectors.ApiWeight * nApi;

            var v = useTopic ? raw.TopicEmbed : raw.ApiEmbed;
            indexedItems.Add((v, aWeight));
        }

        // Only the order survives this step, because the weights are stripped in the return.
        // Heavier vectors come first.
        var sorted = indexedItems.OrderByDescending(x => x.weight).ToList();

        return new FeatureAssemblyResult
        {
            PositiveVectors = sorted.Select(x => x.vector).ToArray(),
            NegativeVectors = raw.NegativeVectors?.ToArray()
        };
    }
}
