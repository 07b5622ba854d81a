using System.Diagnostics.CodeAnalysis;
using VeltaZa.Backend.Search.Contracts.Models;

namespace VeltaZa.FileSystem.Searching;

/// <summary>
/// A search condition made by hand from a text (CustomSearchCondition).
/// </summary>
internal class CustomSearchCondition : BoolSearchCondition
{
    public CustomSearchCondition()
    {
    }

    [SetsRequiredMembers]
    public CustomSearchCondition(SearchTextGroup queryTextGroup) : base(queryTextGroup)
    {
    }

    public static CustomSearchCondition eval_b(SearchTimeRange timeRange, string query, KeywordMatchOptions mode)
    {
        return new CustomSearchCondition(SearchTextGroups.eval_a(timeRange, query, mode));
    }

    /// <summary>
    /// The time range the texts ask for.
    /// </summary>
    public SearchTimeRange eval_b()
    {
        var items = QueryTextGroup?.Items;
        return items == null ? SearchTimeRange.Empty : SearchTextGroups.eval_a(items);
    }
}
