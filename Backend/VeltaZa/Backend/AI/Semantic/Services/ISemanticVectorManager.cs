using VeltaZa.Backend.AI.Semantic.Dtos;
using VeltaZa.Backend.AI.Semantic.Models;
using VeltaZa.Backend.FileSystem;
using VeltaZa.Backend.FileSystem.Contracts;

namespace VeltaZa.Backend.AI.Semantic.Services;

/// <summary>
///     向量管理服务索引修复结果
/// </summary>
public class VectorIndexRepairResult
{
    /// <summary>
    ///     修复的索引数量
    /// </summary>
    public int RepairedCount { get; set; }

    /// <summary>
    ///     修复失败的数量
    /// </summary>
    public int FailedCount { get; set; }

    /// <summary>
    ///     修复耗时（毫秒）
    /// </summary>
    public long ElapsedMilliseconds { get; set; }

    /// <summary>
    ///     是否修复成功
    /// </summary>
    public bool Success { get; set; }

    /// <summary>
    ///     修复后 ReadyForSearch 为 false 数量
    /// </summary>
    public int NotReadyCount { get; set; }

    /// <summary>
    ///     修复后 ReadyForSearch 为 true 数量
    /// </summary>
    public int ReadyCount { get; set; }

    /// <summary>
    ///     修复后总摘要数量
    /// </summary>
    public int TotalSummaryCount { get; set; }
}

/// <summary>
///     向量空间信息
/// </summary>
public class VectorSpaceInfo
{
    /// <summary>
    ///     摘要向量总数
    /// </summary>
    public int SummaryTotal { get; set; }

    /// <summary>
    ///     模板向量总数
    /// </summary>
    public int TemplateTotal { get; set; }

    /// <summary>
    ///     负样本向量总数
    /// </summary>
    public int NegativeTotal { get; set; }

    /// <summary>
    ///     质心向量总数
    /// </summary>
    public int CentroidTotal { get; set; }

    /// <summary>
    ///     实际向量特征数量
    /// </summary>
    public int ActualDimension { get; set; }
}

/// <summary>
///     单个摘要的索引信息
/// </summary>
public class ChunkIndexInfo
{
    /// <summary>
    ///     文件Id
    /// </summary>
    public string FileId { get; set; }

    /// <summary>
    ///     块索引
    /// </summary>
    public int ChunkIndex { get; set; }

    /// <summary>
    ///     是否准备好搜索
    /// </summary>
    public bool ReadyForSearch { get; set; }

    /// <summary>
    ///     总体摘要向量存在
    /// </summary>
    public bool SummaryHasContentVector { get; set; }

    /// <summary>
    ///     模板向量存在
    /// </summary>
    public bool SummaryHasTemplateVector { get; set; }

    /// <summary>
    ///     负样本向量存在
    /// </summary>
    public bool SummaryHasNegativeVector { get; set; }

    /// <summary>
    ///     质心向量存在
    /// </summary>
    public bool SummaryHasCentroidVector { get; set; }

    /// <summary>
    ///     是否完全准备好
    /// </summary>
    public bool FullyReady { get; set; }
}

/// <summary>
///     向量更新结果
/// </summary>
public class VectorUpdateResult
{
    /// <summary>
    ///     更新总数
    /// </summary>
    public int TotalCount { get; set; }
}
