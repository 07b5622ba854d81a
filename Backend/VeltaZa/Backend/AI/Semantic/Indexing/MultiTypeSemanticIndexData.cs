namespace VeltaZa.Backend.AI.Semantic.Indexing;

/// <summary>
/// Holds only totals; nothing ties TextLength to SpanCount or rejects negatives.
/// </summary>
public class MultiTypeSemanticIndexData
{
    /// <summary>
    /// 索引数据总大小（字符数）
    /// </summary>
    public int TextLength { get; set; }

    /// <summary>
    /// 片段总数
    /// </summary>
    public int SpanCount { get; set; }
}
