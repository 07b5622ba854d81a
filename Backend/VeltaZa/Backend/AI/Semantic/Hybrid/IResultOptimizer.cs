using System.Collections.Generic;
using VeltaZa.Backend.AI.Onnx.Contract;

namespace VeltaZa.Backend.AI.Semantic.Hybrid;

/// <summary>
///     结果优化器接口
/// </summary>
public interface IResultOptimizer
{
    /// <summary>
    ///     优化搜索结果（去重、排序、标准化）
    /// </summary>
    Dictionary<FileSummaryVectorType, dynamic> Optimize(Dictionary<FileSummaryVectorType, dynamic> results);
}
