namespace VeltaZa.Backend.AI.Semantic.Dtos;

/// <summary>
///     单个向量类型的详细匹配信息
/// </summary>
public class FileContentFragmentTypeMatch
{
    /// <summary>
    ///     向量类型（Summary, Template, Negative, Centroid）
    /// </summary>
    public Onnx.Contract.FileSummaryVectorType VectorType { get; set; }

    /// <summary>
    ///     归一化欧氏距离（0-1 范围，值越小表示越相似）
    /// </summary>
    public float Distance { get; set; }

    /// <summary>
    ///     计算得到的相似度分数（基于 1 - Distance）
    /// </summary>
    /// <remarks>
    ///     使用 <see cref="SummarySimilarityCalculator.CalculateSimilarity(float)" /> 计算：
    ///     ● 欧氏距离 0（完全相同）相似度 1.0
    ///     ● 欧氏距离 ≈ 0.85   相似度 ≈ 0.5（阈值点）
    ///     ● 欧氏距离 ≈ SqrtTwo (~1.414)（完全不相似）  相似度 0.0
    /// </remarks>
    public float Similarity { get; set; }
}
