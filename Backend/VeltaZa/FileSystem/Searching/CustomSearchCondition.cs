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

    public static CustomSearchCondition Create(SearchTimeRange timeRange, string query, KeywordMatchOptions mode)
    {
        return new CustomSearchCondition(SearchTextGroups.CreateGroup(timeRange, query, mode));
    }

    /// <summary>
    /// The time range the texts ask for.
    /// </summary>
    public SearchTimeRange GetTimeRange()
    {
        var items = QueryTextGroup?.Items;
        return items == null ? SearchTimeRange.Empty : SearchTextGroups.GetTimeRange(items);
    }
}
