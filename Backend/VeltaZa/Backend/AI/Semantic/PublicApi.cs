using System;
using System.Diagnostics;
using VeltaZa.Backend.AI.Semantic.Contracts;
using VeltaZa.Backend.FileSystem;
using VeltaZa.Backend.FileSystem.Contracts;
using VeltaZa.Backend.Indexing.Contracts;

namespace VeltaZa.Backend.AI.Semantic;

/// <summary>
///     预筛选搜索选项
/// </summary>
[DebuggerDisplay("Collections = {SourceIds}")]
public class PrefilterSearchOptions
{
    /// <summary>
    /// Mode is get-only, so objects built with this constructor or an initializer always keep the
    /// enum's default Mode.
    /// </summary>
    public PrefilterSearchOptions()
    {
    }

    /// <summary>
    /// This sets only SourceIds, VectorType, Threshold and Mode. Scope, ExcludedSourceIds and
    /// Paging stay null or default until they are assigned.
    /// </summary>
    public PrefilterSearchOptions(string[] sourceIds, FileSummaryVectorType vectorType, float threshold,
        PrefilterMode mode = PrefilterMode.Default)
    {
        // The array is stored by reference, so later changes to the caller's array show through
        // here.
        SourceIds = sourceIds;
        VectorType = vectorType;
        // Threshold is stored as given. A negative value counts as unset under
        // SimilarityThresholds.IsUnset.
        Threshold = threshold;
        // This is the only place Mode can be given a value.
        Mode = mode;
    }

    /// <summary>
    ///     搜索范围
    /// </summary>
    public SearchScope Scope { get; set; }

    /// <summary>
    ///     资源 ID 列表
    /// </summary>
    public string[] SourceIds { get; set; }

    /// <summary>
    ///     排除的资源 ID 列表
    /// </summary>
    public string[] ExcludedSourceIds { get; set; }

    /// <summary>
    ///     相似度阈值
    /// </summary>
    public float Threshold { get; set; }

    /// <summary>
    ///     向量类型
    /// </summary>
    public FileSummaryVectorType VectorType { get; set; }

    /// <summary>
    ///     预筛选模式
    /// </summary>
    public PrefilterMode Mode { get; }

    /// <summary>
    ///     分页信息
    /// </summary>
    public SearchPaging Paging { get; set; }
}

/// <summary>
///     预筛选搜索结果
/// </summary>
public class PrefilterSearchResult
{
    /// <summary>
    ///     资源文件ID
    /// </summary>
    public string SourceId { get; set; }

    /// <summary>
    ///     块索引
    /// </summary>
    public int ChunkIndex { get; set; }
}

/// <summary>
///     向量搜索选项
/// </summary>
public class VectorSearchOptions
{
#nullable enable
    /// <summary>
    ///     源文件夹过滤（允许 null，默认为空）
    /// </summary>
    public string? SourceFolder { get; set; }

    /// <summary>
    ///     按选项的定义返回源文件Id，用于预筛选
    /// </summary>
    public Func<string[]?>? PreSearch { get; set; }
#nullable restore

    /// <summary>
    ///     相似度阈值
    /// </summary>
    public float Threshold { get; set; } = 0.2f;
}

/// <summary>
///     多向量搜索输入
/// </summary>
public class MultiVectorSearchInput
{
    /// <summary>
    ///     查询向量列表
    /// </summary>
    public float[][] QueryVectors { get; set; }

    /// <summary>
    ///     向量类型列表
    /// </summary>
    public FileSummaryVectorType[] VectorTypes { get; set; }

    /// <summary>
    ///     源文件夹过滤（允许 null，默认为空）
    /// </summary>
    public string? SourceFolder { get; set; }

    /// <summary>
    ///     按选项的定义返回源文件Id，用于预筛选
    /// </summary>
    public Func<string[]?>? PreSearch { get; set; }

    /// <summary>
    ///     相似度阈值
    /// </summary>
    public float Threshold { get; set; } = 0.2f;
}

/// <summary>
///     向量搜索结果
/// </summary>
public class VectorSearchResult
{
    /// <summary>
    ///     距离值（余弦距离）
    /// </summary>
    public float Distance { get; set; }

    // 注：相似度分数 = 1 - Distance，下游按需转换以避免冗余计算
    /// <summary>
    ///     块索引
    /// </summary>
    public int ChunkIndex { get; set; }
}

/// <summary>
///     向量更新输入项
/// </summary>
public class VectorUpdateItem
{
    /// <summary>
    ///     摘要片段列表
    /// </summary>
    public FileSummaryFragment[] Fragments { get; set; }

    /// <summary>
    ///     文件信息
    /// </summary>
    public FileEntryHandle File { get; set; }
}

/// <summary>
/// 更新单个资源的向量
/// </summary>
public class UpdateVectorsForResourceInput
{
    /// <summary>
    /// 文件信息
    /// </summary>
    public FileEntryHandle File { get; set; }
    /// <summary>
    /// 摘要向量片段数组，为 null 时只进行归一化
    /// </summary>
    public FileSummaryFragment[]? Fragments { get; set; }
}
