/*
 * Converts between SearchFields flags and the field names carried by query text, and builds a
 * string cache key from a search query. FileSearchRequest.Create goes through CreateQueryTextGroup
 * to turn flags into names, while GetSearchFields and ToSearchFields turn names back into flags
 * through SearchFieldsParser.
 */
using System.Collections.Generic;
using System.Linq;
using VeltaZa.Backend.FileSystem.Search;
using Lucene.Net.QueryParsers.Flexible.Standard;
using Lucene.Net.QueryParsers.Flexible.Standard.Config;
using VeltaZa.Backend.FileSystem.Fields;
using VeltaZa.Backend.Search;
using VeltaZa.Backend.Search.Models;
using VeltaZa.Backend.FileSystem.Indexing.Models;

namespace VeltaZa.Backend.FileSystem.IndexBase;

/// <summary>
/// 搜索查询构建器
/// </summary>
internal static class SearchQueryBuilder
{
    /// <summary>
    /// 生成查询的缓存键
    /// Build the cache key of a search query
    /// </summary>
    public static string ToCacheKey(this ISearchQuery query)
    {
        var pagination = query.Pagination;
        string extensions = query.AllowExtensions == null ? null : string.Join(",", query.AllowExtensions);
        // A null pagination or a null extension list becomes an empty segment, so a null list and
        // an empty list give the same key.
        return $"{query.QueryTextGroup.ToKeyString()}-{query.GetSearchFields()}-{extensions}-{pagination?.SkipCount}-{pagination?.TakeCount}";
    }

    public static SearchFields ToSearchFields(string[] fieldNames)
    {
        return SearchFieldsParser.Parse((IEnumerable<string>)fieldNames);
    }

    public static SearchFields GetSearchFields(this QueryTextGroup group)
    {
        var fields = ToSearchFields(group.GetFieldNames());
        if (QueryTextGroupHelper.HasExtensionTerm(group))
            fields |= SearchFields.Extension;
        // Besides computing the flags, the method calls EnsureOption with SplitWords whenever
        // Items is non-null.
        if (group.Items != null)
            QueryTextGroupHelper.EnsureOption(group, QueryTextOptions.SplitWords);
        return fields;
    }

    public static SearchFields ToSearchFields(this IEnumerable<QueryTextItem> items)
    {
        return SearchFieldsParser.Parse(items.SelectMany(item => item.FieldNames));
    }

    public static QueryTextGroup CreateQueryTextGroup(SearchFields fields, string text, QueryTextOptions options)
    {
        // Names are added in a fixed order, and flags other than these four, such as Extension,
        // are dropped. For example, Name|Content gives ["Name","Content"].
        var fieldNames = new List<string>();
        if (fields.HasFlag(SearchFields.Name))
            fieldNames.Add("Name");
        if (fields.HasFlag(SearchFields.Path))
            fieldNames.Add("Path");
        if (fields.HasFlag(SearchFields.Content))
            fieldNames.Add("Content");
        if (fields.HasFlag(SearchFields.RecognitionTags))
            fieldNames.Add("RecognitionTags");
        return new QueryTextGroup(new QueryText[] { new QueryText(text, fieldNames.ToArray(), options, QueryTextMode.Default) });
    }
}
