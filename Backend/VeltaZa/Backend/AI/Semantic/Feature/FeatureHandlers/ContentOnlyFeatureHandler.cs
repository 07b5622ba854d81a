/*
 * Builds the Content feature type from the content embedding alone. It ignores customWeight and
 * the API and topic embeddings, and copies any negative vectors through unchanged.
 */
using System.Linq;

namespace VeltaZa.Backend.AI.Semantic.Feature.FeatureHandlers;

/// <summary>
///     Content 专用处理器（Content模式完全忽略Api和Topic）
/// </summary>
public class ContentOnlyFeatureHandler : IFeatureHandler
{
    /// <inheritdoc />
    public bool CanHandle(FeatureType featureType)
    {
        return featureType == FeatureType.Content;
    }

    /// <inheritdoc />
    public FeatureAssemblyResult Assemble(SemanticCompositeResult raw, float? customWeight)
    {
        return new FeatureAssemblyResult
        {
            PositiveVectors = new[] { raw.ContentEmbed },
            NegativeVectors = raw.NegativeVectors?.ToArray()
        };
    }
}
