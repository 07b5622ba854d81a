/*
 * Builds the Hybrid feature type from every available embedding, in a fixed order: content, API,
 * topic, then each positive aspect vector. A part is skipped when its weight is not above zero. A
 * non-null customWeight overrides every individual weight.
 */
using System.Collections.Generic;
using System.Linq;

namespace VeltaZa.Backend.AI.Semantic.Feature.FeatureHandlers;

/// <summary>
///     混合模式特征处理器
/// </summary>
public class HybridFeatureHandler : IFeatureHandler
{
    /// <inheritdoc />
    public bool CanHandle(FeatureType featureType)
    {
        return featureType == FeatureType.Hybrid;
    }

    /// <inheritdoc />
    public FeatureAssemblyResult Assemble(SemanticCompositeResult raw, float? customWeight)
    {
        var indexedItems = new List<(float[] vector, float weight)>();

        // 1. Content (可选)
        var cWeight = customWeight ?? raw.ContentWeight;
        if (cWeight > 0) indexedItems.Add((raw.ContentEmbed, cWeight));

        // 2. API (可选)
        var apiW = customWeight ?? raw.ApiOrTopicWeight;
        // ApiEmbed, TopicEmbed and PositiveVectors are read without null checks, so the caller
        // must supply them as non-null. Empty arrays are allowed and are skipped.
        if (apiW > 0 && raw.ApiEmbed.Length > 0) indexedItems.Add((raw.ApiEmbed, apiW));

        // 3. Topic (可选)
        var topW = customWeight ?? raw.ApiOrTopicWeight;
        if (topW > 0 && raw.TopicEmbed.Length > 0) indexedItems.Add((raw.TopicEmbed, topW));

        // 4. Positive aspects (分档)
        var posWeights = SimilarityParams.TriVectors.Positive;
        for (var i = 0; i < raw.PositiveVectors.Count; i++)
        {
            // Aspect i takes the i-th tiered weight from SimilarityParams. Aspects past the end of
            // that table fall back to 0.05.
            var w = i < posWeights.Length ? posWeights[i] : 0.05f;
            var pW = customWeight ?? w;
            if (pW > 0) indexedItems.Add((raw.PositiveVectors[i], pW));
        }

        // Vectors are returned in insertion order, not sorted by weight, and the weights
        // themselves are dropped.
        return new FeatureAssemblyResult
        {
            PositiveVectors = indexedItems.Select(x => x.vector).ToArray(),
            NegativeVectors = raw.NegativeVectors?.ToArray()
        };
    }
}
