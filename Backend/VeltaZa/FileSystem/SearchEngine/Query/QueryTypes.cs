using System;

namespace VeltaZa.FileSystem.SearchEngine.Query;

/// <summary>
/// 查询类型
/// </summary>
[Flags]
enum QueryJudgeOptions
{
    /// <summary>
    /// 简易
    /// </summary>
    None = 0,

    /// <summary>
    /// 自动查询类型
    /// </summary>
    Auto = 2,

    /// <summary>
    /// 名称搜索
    /// </summary>
    Name = 4,

    /// <summary>
    /// 路径搜索
    /// </summary>
    Path = 8,

    /// <summary>
    /// 内容搜索
    /// </summary>
    Content = 16,

    /// <summary>
    /// 查询解析
    /// </summary>
    /// <remarks>
    /// 按搜索表达式查询
    /// </remarks>
    UltraQuery = 32,

    /// <summary>
    /// 按搜索字符串查询
    /// </summary>
    [Obsolete]
    LuceneQueryString = 32,

    /// <summary>
    /// 路径或内容匹配
    /// </summary>
    PathOrContent = 24,

    /// <summary>
    /// 拼音匹配
    /// </summary>
    PinyinFull = 1 << 11,

    /// <summary>
    /// 首字母匹配
    /// </summary>
    PinyinAcronym = 1 << 12,

    /// <summary>
    /// 标记匹配
    /// </summary>
    RecognitionTags = 1 << 14
}
