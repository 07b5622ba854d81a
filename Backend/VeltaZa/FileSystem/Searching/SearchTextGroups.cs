using System.Linq;
using VeltaZa.Backend.Search.Contracts.Models;

namespace VeltaZa.FileSystem.Searching;

/// <summary>
/// Builds query text groups and reads their time range (SearchTextGroups).
/// </summary>
internal static class SearchTextGroups
{
    /// <summary>
    /// The time range the texts ask for: the first one that asks for one.
    /// </summary>
    public static SearchTimeRange GetTimeRange(SearchTextItem[] items)
    {
        return items.Select(item => item.TimeRange).FirstOrDefault(range => range != SearchTimeRange.Empty);
    }

    /// <summary>
    /// A group of one text.
    /// </summary>
    public static SearchTextGroup CreateGroup(SearchTimeRange timeRange, string query, KeywordMatchOptions mode)
    {
        return new SearchTextGroup(new[] { new SearchTextItem(query, mode, timeRange) });
    }
}
