using System.Collections.Generic;

namespace VeltaZa.Backend.AI.Semantic.Hybrid;

/// <summary>
///     块匹配详情
/// </summary>
public class ChunkMatchResult
{
    /// <summary>
    ///     块索引
    /// </summary>
    public int ChunkIndex { get; set; }

    /// <summary>
    ///     该块内每个向量类型的最佳匹配
    /// </summary>
    public Dictionary<Onnx.Contract.FileSummaryVectorType, VectorMatchInfo> VectorMatches { get; set; }
}
