using Antlr4.Runtime.Tree;
using Lucene.Net.Analysis.TokenAttributes;
using VeltaZa.FileSystem.SearchEngine.Index;
using VeltaZa.FileSystem.SearchEngine.Lexical;
using VeltaZa.FileSystem.SearchEngine.Manage.DTOs;
using VeltaZa.FileSystem.SearchEngine.Query;
using VeltaZa.FileSystem.SearchEngine.Query.Judgers;
using VeltaZa.QueryLanguage.VeltaZa;

namespace VeltaZa.FileSystem.SearchEngine.Options;

/// <summary>
/// 表示索引提供者
/// </summary>
interface IIndexingOptions
{
    /// <summary>
    /// Exposed as an array, so callers can change its elements even though the property has no
    /// setter.
    /// </summary>
    string[] Indices { get; }
    
    /// <summary>
    /// 匹配模式Get
    /// </summary>
    /// <remarks>
    /// 以确定是否应当对匹配后的结果进行排除或包含
    /// </remarks>
    PhraseMatching MatchingPattern { get; }

    /// <summary>
    /// 查询搜索选项
    /// </summary>
    QueryMatchOptions QueryOptions { get; }

    /// <summary>
    /// 不区分大小写？
    /// </summary>
    bool IgnoreCase { get; }

    /// <summary>
    /// 属性化的标识
    /// </summary>
    bool AttributedProvided { get; }

    /// <summary>
    /// A separate switch, independent of MatchingPattern and QueryOptions.
    /// </summary>
    bool EnableHighlight { get; }

    /// <summary>
    /// 表达式
    /// </summary>
    string Expression { get; }
}
