namespace VeltaZa.Backend.AI.Semantic.Hybrid;

/// <summary>
///     向量类型匹配信息
/// </summary>
public class VectorMatchInfo
{
    /// <summary>
    ///     距离值
    /// </summary>
    public float Distance { get; set; }

    /// <summary>
    ///     相似度
    /// </summary>
    public float Similarity { get; set; }
}
