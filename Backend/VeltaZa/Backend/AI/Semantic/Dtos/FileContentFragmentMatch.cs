using System.Collections.Generic;

namespace VeltaZa.Backend.AI.Semantic.Dtos;

/// <summary>
///     文件内容片段的相似度匹配信息
/// </summary>
public class FileContentFragmentMatch
{
    /// <summary>
    ///     块索引（表示文件中的第几个块）
    /// </summary>
    public int ChunkIndex { get; set; }

    /// <summary>
    ///     未归一化的原始欧氏距离（用于调试和分析）
    /// </summary>
    public float? RawDistance { get; set; }

    /// <summary>
    ///     各向量类型的匹配信息
    /// </summary>
    public List<FileContentFragmentTypeMatch> TypeMatches { get; set; }
}
