using System.Diagnostics;
using VeltaZa.Backend;


namespace VeltaZa.Backend;

/// <summary>
/// 根据 Term 来筛选查询结果
/// </summary>
[DebuggerDisplay("Text = {Text}, FieldNames = {FieldNames}, Occur = {Occur} , SearchMode = {SearchMode}, FullMatch = {FullMatch}")]
internal class DatumPrefixTerm : FuncWordBase
{
    /// <summary>
    /// Formatters that honour NonSerialized skip this field. Terms come either from an existing
    /// ISearchTerm or from text, fields, mode and occur passed to the base.
    /// </summary>
    [NonSerialized]
    private string? _string;

    /// <summary>
    /// 构造<see cref="DatumPrefixTerm"/>
    /// </summary>
    /// <param name="term">检索词</param>
    public DatumPrefixTerm(ISearchTerm term) : base(term)
    {
    }
    /// <summary>
    /// 初始化<see cref="DatumPrefixTerm"/>类的新实例。
    /// </summary>
    /// <param name="text">检索文本</param>
    /// <param name="fieldNames">检索字段</param>
    /// <param name="searchMode">搜索模式</param> 
    /// <param name="occur">查询逻辑</param>
    /// <param name="fullMatch">全匹配</param>
    /// <param name="exactMatch">完全匹配</param>
    /// <param name="regexMatch">正则匹配</param>
    public DatumPrefixTerm(string text, string[] fieldNames, QueryMode searchMode = QueryMode.Default,
        Occurs occur = Occurs.Default, bool fullMatch = false, bool exactMatch = false, bool regexMatch = false) : base(text, fieldNames, searchMode, occur)
    {

    }
}
