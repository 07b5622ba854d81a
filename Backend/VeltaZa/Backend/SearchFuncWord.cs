namespace VeltaZa.Backend;

/// <summary>
/// 检索词（必须指定搜索模式）
/// </summary>
[QueryContract]
internal class DatumWordTerm : PrefixWord
{
    /// <summary>
    /// Skipped by formatters that honour NonSerialized. Unlike DatumWord, the text constructor here
    /// requires an explicit search mode.
    /// </summary>
    [NonSerialized]
    private string? _string;

    /// <summary>
    /// 构造<see cref="DatumWordTerm"/>
    /// </summary>
    public DatumWordTerm()
    {
    }

    /// <summary>
    /// 初始化<see cref="DatumWordTerm"/>类的新实例。
    /// </summary>
    /// <param name="text">检索文本</param>
    /// <param name="fieldNames">检索字段</param>
    /// <param name="searchMode">查询类型</param>
    /// <param name="occur">查询逻辑</param>
    public DatumWordTerm(string text, string[] fieldNames, QueryMode searchMode,
        Occurs occur = Occurs.Default) : base(text, fieldNames, searchMode, occur)
    {
    }
}
