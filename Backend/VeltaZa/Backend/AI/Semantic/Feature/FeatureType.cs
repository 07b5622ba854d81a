namespace VeltaZa.Backend.AI.Semantic.Feature;

/// <summary>
///     特征类型: the kinds of semantic feature a handler assembles (hybrid, content only, API or topic).
/// </summary>
public enum FeatureType
{
    Hybrid = 0,
    Content = 1,
    Api = 2,
    Topic = 3
}
