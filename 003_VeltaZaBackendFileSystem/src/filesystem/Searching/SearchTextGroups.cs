using System.Linq;

namespace VeltaZa.FileSystem.Searching;

/// <summary>
/// Builds query text groups and reads their time range (gh_eval_a1w).
/// </summary>
internal static class SearchTextGroups
{
    /// <summary>
    /// The time range the texts ask for: the first one that asks for one.
    /// </summary>
    public static gh_eval_jr eval_a(SearchTextItem[] items)
    {
        return items.Select(item => item.TimeRange).FirstOrDefault(range => range != gh_eval_jr.Empty);
    }

    /// <summary>
    /// A group of one text.
    /// </summary>
    public static gh_eval_j3 eval_a(gh_eval_jr timeRange, string query, gh_eval_jv mode)
    {
        return new gh_eval_j3(new[] { new SearchTextItem(query, mode, timeRange) });
    }
}
