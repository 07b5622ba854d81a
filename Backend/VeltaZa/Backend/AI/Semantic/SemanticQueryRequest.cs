/*
 * Holds an immutable semantic query: its items plus an optional filter, context and detail flag.
 * It exposes the query text and the usable embeddings taken from those items.
 */
using System;
using System.Diagnostics;
using System.Linq;

namespace VeltaZa.Backend.AI.Semantic;

/// <summary>
///     语义查询请求
/// </summary>
[DebuggerDisplay("QueryText = {GetQueryText()}")]
public class SemanticQueryRequest
{
    public SemanticQueryRequest(SemanticQueryItem[] items, QueryFilter filter = null, QueryContext context = null,
        bool includeDetails = false)
    {
        // Items must not be null, and an ArgumentNullException is thrown otherwise. Filter and
        // context may be null.
        Items = items ?? throw new ArgumentNullException(nameof(items));
        Filter = filter;
        Context = context;
        IncludeDetails = includeDetails;
    }

    /// <summary>
    ///     查询上下文
    /// </summary>
    public QueryContext Context { get; }

    /// <summary>
    ///     查询过滤条件
    /// </summary>
    public QueryFilter Filter { get; }

    /// <summary>
    ///     查询项列表
    /// </summary>
    public SemanticQueryItem[] Items { get; }

    /// <summary>
    ///     是否返回详细信息
    /// </summary>
    public bool IncludeDetails { get; }

    /// <summary>
    ///     获取查询文本
    /// </summary>
    public string GetQueryText()
    {
        // The debugger display also calls this, so it should stay free of side effects.
        return QueryTextFormatter.Join(Items);
    }

    /// <summary>
    ///     获取所有非空的查询向量
    /// </summary>
    public float[][] GetQueryVectors()
    {
        // Items whose embedding is null or empty are skipped. The result can therefore be shorter
        // than Items, and its positions may not match item positions.
        return Items
            .Where(item => item.Embedding is { Length: > 0 })
            .Select(item => item.Embedding)
            .ToArray();
    }
}
