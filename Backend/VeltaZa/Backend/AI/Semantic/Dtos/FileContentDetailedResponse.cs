using System;
using System.Collections.Generic;
using Onnx = VeltaZa.Backend.AI.Onnx.Contract;
using VectorW = VeltaZa.Backend.AI.Semantic.Feature.SimilarityParams.TriVectors.VectorWeights;

namespace VeltaZa.Backend.AI.Semantic.Dtos;

/// <summary>
///     文件内容相似度详细响应（包含完整的向量匹配信息）
/// </summary>
public class FileContentDetailedResponse
{
    /// <summary>
    ///     文件 ID（sourceid）
    /// </summary>
    public string SourceId { get; set; }

    /// <summary>
    ///     原始向量匹配结果（来自向量数据库）
    /// </summary>
    public Dictionary<Onnx.FileSummaryVectorType, List<RawVectorSearchResult>> RawVectorResults { get; set; }
}

/// <summary>
///     原始向量搜索结果（来自向量数据库的直接查询结果）
/// </summary>
public class RawVectorSearchResult
{
    /// <summary>
    ///     原始向量欧氏距离
    /// </summary>
    public float Distance { get; set; }

    /// <summary>
    ///     文件 ID（sourceid）
    /// </summary>
    public string FileId { get; set; }

    /// <summary>
    ///     块索引
    /// </summary>
    public int ChunkIndex { get; set; }

    /// <summary>
    ///     归一化分数 (用于排序和加权)
    /// </summary>
    public double Score => 1 - Distance;

    /// <summary>
    ///     向量类型
    /// </summary>
    public Onnx.FileSummaryVectorType VectorType { get; set; }

    /// <summary>
    ///     根据欧氏距离获取相似度
    /// </summary>
    /// <remarks>
    ///     向量类型定义 ：
    ///     ● Name    权重 0.10
    ///     ● Path/B 0.05
    ///     ● Metadata   权重 0.03
    ///     ● RawContent            权重 0.25
    ///     ● Summary/Aggregated/FileEntry   权重 0.20
    ///     ● EmbeddingText             权重 0.25
    ///     ● Technical              权重 0.12
    /// </remarks>
    public float Similarity
    {
        // Distance is scaled by a per-type divisor and clamped at 0. Types without a case, such as
        // Name, use 1.41421 (about √2). For example, Distance 0.7 there gives 1 - 0.7/1.41421 ≈
        // 0.505, and any Distance above the divisor gives 0.
        get
        {
            // Metadata shares the Structure divisor and RawContent shares the Content divisor.
            // Summary, Aggregated and FileEntry all use the AggregatedSummary divisor.
            return VectorType switch
            {
                Onnx.FileSummaryVectorType.Metadata or Onnx.FileSummaryVectorType.Structure =>
                    Math.Max(1 - Distance / VectorW.Full.Structure, 0),
                Onnx.FileSummaryVectorType.RawContent or Onnx.FileSummaryVectorType.Content =>
                    Math.Max(1 - Distance / VectorW.Full.Content, 0),
                Onnx.FileSummaryVectorType.Summary or Onnx.FileSummaryVectorType.Aggregated
                    or Onnx.FileSummaryVectorType.FileEntry => Math.Max(
                    1 - Distance / VectorW.Full.AggregatedSummary, 0),
                Onnx.FileSummaryVectorType.EmbeddingText => Math.Max(1 - Distance / VectorW.Full.SemanticDescription, 0),
                _ => Math.Max(1 - Distance / 1.41421f, 0)
            };
        }
    }
}
