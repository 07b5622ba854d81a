using System.Collections.Generic;
using VeltaZa.Backend.AI.Onnx.Contract;

namespace VeltaZa.Backend.AI.Semantic.Hybrid;

/// <summary>
///     结果聚合器接口
///     将搜索结果转换为统一的结果格式
/// </summary>
public interface IResultAggregator
{
    /// <summary>
    ///     聚合搜索结果
    /// </summary>
    HybridSearchResult[] Aggregate(Dictionary<FileSummaryVectorType, dynamic> vectorResults);
}
