using System.Collections.Generic;

namespace VeltaZa.Backend.AI.Semantic.Dtos;

/// <summary>
///     文件内容相似度结果
/// </summary>
public class FileContentSimilarity
{
    /// <summary>
    ///     文件 ID（sourceid）
    /// </summary>
    public string SourceId { get; set; }

    /// <summary>
    ///     相似的摘要片段列表
    /// </summary>
    public List<FileContentFragmentMatch> Fragments { get; set; }

    /// <summary>
    ///     最高相似度分数（所有片段中的最高相似度，基于 1 - 欧氏距离归一化）
    /// </summary>
    /// <remarks>
    ///     使用 <see cref="SummarySimilarityCalculator.CalculateSimilarity(float)" /> 计算相似度：
    ///     ● 欧氏距离 0   相似度 1.0（完全相同）
    ///     ● 欧氏距离 ≈ 0.85   相似度 ≈ 0.5（阈值点）
    ///     ● 欧氏距离 ≈ SqrtTwo (~1.414)   相似度 0.0（完全不相似）
    /// </remarks>
    public float MaxSimilarity { get; set; }

    /// <summary>
    ///     摘要向量类型
    /// </summary>
    public Onnx.Contract.FileSummaryVectorType SummaryType { get; set; } =
        Onnx.Contract.FileSummaryVectorType.Any;
}
