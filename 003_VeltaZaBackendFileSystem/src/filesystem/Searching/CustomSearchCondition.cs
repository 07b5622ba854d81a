using System.Diagnostics.CodeAnalysis;

namespace VeltaZa.FileSystem.Searching;

/// <summary>
/// A search condition made by hand from a text (gh_eval_a1x).
/// </summary>
internal class CustomSearchCondition : BoolSearchCondition
{
    public CustomSearchCondition()
    {
    }

    [SetsRequiredMembers]
    public CustomSearchCondition(gh_eval_j3 queryTextGroup) : base(queryTextGroup)
    {
    }

    public static CustomSearchCondition eval_b(gh_eval_jr timeRange, string query, gh_eval_jv mode)
    {
        return new CustomSearchCondition(gh_eval_a1w.eval_a(timeRange, query, mode));
    }

    /// <summary>
    /// The time range the texts ask for.
    /// </summary>
    public gh_eval_jr eval_b()
    {
        var items = QueryTextGroup?.Items;
        return items == null ? gh_eval_jr.Empty : gh_eval_a1w.eval_a(items);
    }
}
