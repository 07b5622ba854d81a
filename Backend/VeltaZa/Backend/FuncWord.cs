using System.Diagnostics;

namespace VeltaZa.Backend;

/// <summary>
/// 绑定检索函数的筛选词
/// </summary>
[DebuggerDisplay("Text = {Text}, Occur = {Occur}")]
internal class FuncWord : FuncWordBase, IFuncWord
{
    /// <summary>
    /// 原始筛选词
    /// </summary>
    public readonly FuncWordBase Source;
    /// <summary>
    /// Fixed at construction with no setter, so binding a different function needs a new FuncWord.
    /// </summary>
    private readonly SearchFunction _function;
    [NonSerialized]
    private string? _string;

    /// <summary>
    /// 构造<see cref="FuncWord"/>
    /// </summary>
    /// <param name="word">原始筛选词</param>
    /// <param name="function">检索函数</param>
    public FuncWord(FuncWordBase word, SearchFunction function) : base((ISearchTerm)word)
    {
        // The base receives the same word as an ISearchTerm, and Source keeps that original
        // instance for callers.
        Source = word;
        _function = function;
    }

    /// <summary>
    /// 获取检索函数
    /// </summary>
    public SearchFunction Function
    {
        get { return _function; }
    }
}

/// <summary>
/// 绑定检索函数的前缀筛选词
/// </summary>
[DebuggerDisplay("Text = {Text}, Occur = {Occur}")]
internal class PrefixFuncWord : FuncWord
{
    [NonSerialized]
    private string? _string;

    /// <summary>
    /// 构造<see cref="PrefixFuncWord"/>
    /// </summary>
    /// <param name="word">原始筛选词</param>
    /// <param name="function">检索函数</param>
    public PrefixFuncWord(FuncWordBase word, SearchFunction function) : base(word, function)
    {
    }
}
