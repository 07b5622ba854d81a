/*
 * Carries the separate embeddings produced for one query, along with the content and API/topic
 * weights that the feature handlers read to choose and order vectors.
 */
using System.Collections.Generic;

namespace VeltaZa.Backend.AI.Semantic.Feature;

/// <summary>
///     组合编码结果
/// </summary>
public class SemanticCompositeResult
{
    public float[] ContentEmbed { get; set; }
    public float[] ApiEmbed { get; set; }
    public float[] TopicEmbed { get; set; }
    public float[] EventEmbed { get; set; }
    public List<float[]> PositiveVectors { get; set; }
    public List<float[]> NegativeVectors { get; set; }
    public float ContentWeight { get; set; }
    public float ApiOrTopicWeight { get; set; }
}
