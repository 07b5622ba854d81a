using System.Diagnostics;
using VeltaZa.Backend;


namespace VeltaZa.Backend;



/// <summary>
/// 检索词
/// </summary>
[QueryContract, DebuggerDisplay("Text = {Text}, FieldNames = {FieldNames}, Occur = {Occur}")]
internal class DatumWord : PrefixWord
{
    /// <summary>
    /// Skipped by formatters that honour NonSerialized. The text constructor defaults searchMode to
    /// QueryMode.Default, so callers may leave it out.
    /// </summary>
    [NonSerialized]
    private string? _string;
    /// <summary>
    /// 构造<see cref="DatumWord"/>
    /// </summary>
    public DatumWord()
    {
    }

    /// <summary>
    /// 初始化<see cref="DatumWord"/>类的新实例。
    /// </summary>
    /// <param name="text">检索文本</param>
    /// <param name="fieldNames">检索字段</param>
    /// <param name="searchMode">查询类型</param> 
    /// <param name="occur">查询逻辑</param>
    public DatumWord(string text, string[] fieldNames, QueryMode searchMode = QueryMode.Default,
        Occurs occur = Occurs.Default) : base(text, fieldNames, searchMode, occur)
    {

    }
}
