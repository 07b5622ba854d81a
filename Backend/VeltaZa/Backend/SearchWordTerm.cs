using System.Diagnostics;
using System.Text.Json.Serialization;

namespace VeltaZa.Backend;



/// <summary>
/// 根据关键词来检索，Items是关键词集合
/// </summary>
[DebuggerDisplay("Query = {_queryText}, Fields = {_fieldNames}")]
internal class DemandTermT : DemandBase
{
    private readonly string? _queryText;
    private string[] _fieldNames;
    private readonly string _text;
    private readonly FuncWord[] _funcWords;
    private readonly FuncWordBase[] _items;
    private FormulaQuery? _formula;
    [NonSerialized]
    private string? _string;

    /// <summary>
    /// 获取或设置检索语句文本
    /// </summary>
    public string? QueryText
    {
        get
        {
            return _queryText;
        }
        init
        {
            _queryText = value;
        }
    }

    /// <summary>
    /// 初始化<see cref="DemandTermT"/>的新实例。
    /// </summary>
    /// <param name="items">关键词集合</param>
    /// <param name="queryText">检索语句文本</param>
    public DemandTermT(FuncWordBase[] items, string? queryText = null)
    {
        // Function words are derived once here. GetFormula and GetFirstKey read this array, so
        // later changes to items do not reach them.
        _funcWords = DemandBuilder.CreateFuncWords(items).ToArray();
        _items = items;
        // Fields come from SearchFields, not FieldNames, and each appears once, e.g. [a,b] and
        // [b,c] give a, b and c.
        _fieldNames = items.SelectMany(m => m.SearchFields).Distinct().ToArray();
        // Computed once here; GetText returns this stored value.
        _text = DemandBuilder.JoinText(items);
        QueryText = queryText;
    }

    /// <summary>
    /// 获取查询的检索词集合
    /// </summary>
    public FuncWordBase[] Items
    {
        get
        {
            return _items;
        }
    }

    /// <summary>
    /// 获取绑定检索函数的检索词集合
    /// </summary>
    public FuncWord[] FuncWords
    {
        get
        {
            return _funcWords;
        }
    }

    /// <summary>
    /// 关键词枚举
    /// </summary>
    /// <typeparam name="T">检索词类型</typeparam>
    /// <returns>关键词集合</returns>
    public IEnumerable<T> EnumerateTerms<T>() where T : ISearchTerm
    {
        // Filters by runtime type in item order, and items that are not a T are skipped.
        return Items.OfType<T>();
    }

    /// <summary>
    /// 获取检索词文本
    /// </summary>
    /// <returns>检索词文本</returns>
    public string GetText()
    {
        return _text;
    }

    /// <summary>
    /// 获取第一个检索词的键
    /// </summary>
    /// <returns>第一个检索词的键</returns>
    public string GetFirstKey()
    {
        // Throws InvalidOperationException when FuncWords is empty.
        return FuncWords.First().Key;
    }

    /// <summary>
    /// 获取所有检索字段
    /// </summary>
    /// <returns>检索字段集合</returns>
    public string[] GetFieldNames()
    {
        return _fieldNames;
    }

    /// <summary>
    /// 构建检索语句
    /// </summary>
    /// <returns>检索语句</returns>
    public FormulaQuery GetFormula()
    {
        // Built on the first call and then cached, so later calls return the same instance.
        return _formula ??= DemandBuilder.BuildFormula(_funcWords);
    }

    /// <summary>
    /// 判断是否包含检索字段
    /// </summary>
    /// <param name="fieldName">字段名</param>
    /// <returns>是否包含</returns>
    public bool ContainsField(string fieldName)
    {
        // Uses default string equality, which is ordinal, so names that differ only in case do not
        // match.
        return _fieldNames.AsSpan().Contains(fieldName);
    }
}

/// <summary>
/// 构建查询语句
/// </summary>
[QueryContract]
internal class PrefixWord : ISearchTerm
{
    private readonly string[] _fieldNames;
    private readonly Occurs _occur;
    private readonly QueryMode _searchMode;
    private readonly string _text;
    [NonSerialized]
    private string? _string;

    /// <summary>
    /// 选择的属性字段
    /// </summary>
    public string[] FieldNames
    {
        get
        {
            return _fieldNames;
        }
        // Init-only accessors fix every value after construction. With the parameterless
        // constructor, unset arrays and text stay null.
        init
        {
            _fieldNames = value;
        }
    }

    /// <summary>
    /// 逻辑操作单位
    /// </summary>
    public Occurs Occur
    {
        get { return _occur; }
        init
        {
            _occur = value;
        }
    }

    /// <summary>
    /// 搜索模式
    /// </summary>
    public QueryMode SearchMode
    {
        get { return _searchMode; }
        init
        {
            _searchMode = value;
        }
    }

    /// <summary> 
    /// 是否全匹配
    /// </summary>
    [JsonIgnore]
    public bool FullMatch
    {
        // FullMatch, CaseMatch and RegexMatch read flags from SearchMode and are JsonIgnore, so
        // only SearchMode carries them in JSON.
        get { return EnumHelper.HasFlag(SearchMode, QueryMode.FullMatch); }
    }

    /// <summary>
    /// 是否区分大小写
    /// </summary>
    [JsonIgnore]
    public bool CaseMatch
    {
        get { return EnumHelper.HasFlag(SearchMode, QueryMode.CaseMatch); }
    }

    /// <summary>
    /// 是否正则匹配
    /// </summary>
    [JsonIgnore]
    public bool RegexMatch
    {
        get { return EnumHelper.HasFlag(SearchMode, QueryMode.Regex); }
    }

    /// <summary>
    /// 获取或设置属性
    /// </summary>
    public string Text
    {
        get
        {
            return _text;
        }
        init
        {
            _text = value;
        }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PrefixWord"/> class.
    /// </summary>
    public PrefixWord()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PrefixWord"/> class.
    /// </summary>
    /// <param name="text">检索文本</param>
    /// <param name="fieldNames">检索字段</param>
    /// <param name="searchMode">搜索模式</param>
    /// <param name="occur">查询逻辑</param>
    public PrefixWord(string text, string[] fieldNames, QueryMode searchMode, Occurs occur = Occurs.Default)
    {
        Text = text;
        FieldNames = fieldNames;
        SearchMode = searchMode;
        Occur = occur;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PrefixWord"/> class.
    /// </summary>
    /// <param name="term">检索词</param>
    public PrefixWord(ISearchTerm term)
    {
        // Copies the four values from term. The FieldNames array is shared by reference, not
        // cloned.
        Text = term.Text;
        FieldNames = term.FieldNames;
        SearchMode = term.SearchMode;
        Occur = term.Occur;
    }
}
