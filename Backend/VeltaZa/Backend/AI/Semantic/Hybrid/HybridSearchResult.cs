using System;
using System.Collections.Generic;

namespace VeltaZa.Backend.AI.Semantic.Hybrid;
using Onnx = VeltaZa.Backend.AI.Onnx.Contract;

/// <summary>
///     混合搜索结果
/// </summary>
public class HybridSearchResult
{
    /// <summary>
    /// 因为要复用，所以默认 Content
    /// </summary>
    public HybridSearchResult()
    {
        this.SourceId = string.Empty;
        this.Similarity = 0.0f;
        this.Distance = 0.0f;
        this.VectorType = Onnx.FileSummaryVectorType.Content;
        this.VectorTypeMatches = new();
    }

    /// <summary>
    /// 文件来源 ID
    /// </summary>
    /// <param name="SourceId"></param>
    /// <param name="Similarity"></param>
    /// <param name="SummaryType"></param>
    public HybridSearchResult(string SourceId, float Similarity, Onnx.FileSummaryVectorType SummaryType, Dictionary<Onnx.FileSummaryVectorType, (int Index, VectorMatchInfo Info)> vectorMatches = null)
    {
        this.Similarity = Math.Abs(Similarity);
        this.Distance = 1 - this.Similarity;
        this.SourceId = SourceId;
        this.VectorType = SummaryType;
        this.VectorTypeMatches = vectorMatches;
    }

    /// <summary>
    ///     原始距离分数（0-1，值越小越相似，基于余弦距离的 1 - Distance）
    /// </summary>
    public float Distance { get; set; }

    /// <summary>
    ///     相似度分数（0-1，值越高越相似）
    ///     计算公式：相似度 = 1 - 距离
    ///     对应距离映射：
    ///     距离 1 - 相似度 (1 - d)
    ///     ──── ────────
    ///     0.02 98% (0.02)
    ///     0.10 90% (0.10)
    ///     0.20 80% (0.20)
    ///     0.50 50% (0.50)
    ///     0.80 20% (0.80)
    ///     0.99 1% (0.99) 接近极限
    /// </summary>
    public float Similarity { get; set; }

    /// <summary>
    ///     文件来源 ID（如：7.1、8.2）
    /// </summary>
    public string SourceId { get; set; }

    /// <summary>
    ///     摘要向量类型（向量类型）
    /// </summary>
    /// <remarks>
    ///     向量类型定义：
    ///     ● Content: 内容类型
    ///     ● Summary: 摘要类型
    ///     ● Template: 模板类型
    ///     ● Keyword: 关键词类型
    ///     ● Structure: 结构类型
    /// </remarks>
    public Onnx.FileSummaryVectorType VectorType { get; set; }

    /// <summary>
    ///     各向量类型的匹配详情
    /// 
    ///     只有一种向量类型时，存储源向量类型
    ///     有多种向量类型时，存储当前匹配结果的向量类型
    /// </summary>
    public Dictionary<Onnx.FileSummaryVectorType, (int Index, VectorMatchInfo Info)>? VectorTypeMatches { get; set; }
}
