using VeltaZa.Backend;



namespace VeltaZa.Backend;

/// <summary>
/// 多字段搜索提问
/// 用于多个字段的检索表达式。
/// </summary>
[QueryContract]
[System.Diagnostics.DebuggerDisplay("Items = {Items}")]
internal class MultiSearchQuery
{
    private PrefixWord[]? _items;
    [NonSerialized]
    private string? _string;

    /// <summary>
    /// 构造<see cref="MultiSearchQuery"/>
    /// </summary>
    public MultiSearchQuery()
    {
    }

    /// <summary>
    /// 构造<see cref="MultiSearchQuery"/>
    /// </summary>
    /// <param name="items">筛选词集合</param>
    public MultiSearchQuery(
        PrefixWord[] items)
    {
        Items = items;
    }

    /// <summary>
    /// 获取所有的筛选词
    /// </summary>
    public PrefixWord[]? Items
    {
        get { return _items; }
        // Stores the array reference as given, so later changes to the caller's array show through
        // Items.
        set { _items = value; }
    }

    /// <summary>
    /// 获取所有筛选词的检索字段
    /// </summary>
    /// <returns>检索字段集合</returns>
    public string[] GetFieldNames()
    {
        // A null Items gives an empty array, not null. Field names are flattened in item order
        // with duplicates kept, e.g. [a,b] and [b] give [a,b,b].
        return Items == null ? Array.Empty<string>() : Items.SelectMany(m => m.FieldNames).ToArray();
    }

    /// <summary>
    /// 获取检索语句的Text
    /// </summary>
    /// <returns>返回检索语句的Text</returns>
    public string GetText()
    {
        // A null Items gives an empty string. Otherwise texts are joined by single spaces, e.g.
        // "foo" and "bar" give "foo bar".
        return Items == null ? "" : string.Join(" ", Items.Select(m => m.Text));
    }
}

/// <summary>
/// 检索关键词进行切分应用
/// </summary>
[QueryContract]
[System.Diagnostics.DebuggerDisplay("Items = {Items}")]
internal class MultiRootQuery : MultiSearchQuery
{
    [NonSerialized]
    private string? _string;

    /// <summary>
    /// 构造<see cref="MultiRootQuery"/>
    /// </summary>
    public MultiRootQuery()
    {
    }
}
