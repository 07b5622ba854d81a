/*
 * Collapses compatible search clauses into combined ones. Merge walks the array in order and
 * groups mergeable clauses by a key built from Occur, SearchMode and sorted field names. Each
 * group of four or more becomes one clause from MergeGroup, placed where its first member was.
 * Other clauses pass through in their original order.
 */
using System.Collections.Generic;
using System.Linq;

namespace VeltaZa.Backend.AI.Semantic.Services;

internal static class SemanticClauseMerger
{
    private const int MinGroupSize = 4;
    private const int MaxMergedParts = 4;

    public static gh_eval_i9[] Merge(
        gh_eval_i9[] clauses,
        System.Func<string, long> textWeight
    )
    {
        // Fewer than four clauses can never form a group, so the input array itself is returned.
        if (clauses.Length < MinGroupSize)
        {
            return clauses;
        }

        var seen = new HashSet<string>();
        var merged = new List<gh_eval_i9>(clauses.Length);

        for (int i = 0; i < clauses.Length; i++)
        {
            var item = clauses[i];
            if (!IsMergeable(item))
            {
                merged.Add(item);
                continue;
            }

            var key = GetGroupKey(item);
            if (seen.Contains(key))
                continue;

            var group = clauses
                .Where(other => IsMergeable(other) && GetGroupKey(other) == key)
                .ToArray();

            if (group.Length >= MinGroupSize)
            {
                // Recording the key makes later members skip. Example: A, B, C and D sharing a
                // key, plus non-mergeable E, give [merged, E].
                seen.Add(key);
                merged.Add(MergeGroup(group, textWeight));
            }
            else
            {
                // A group below four is not recorded, so each member is kept individually when
                // reached.
                merged.Add(item);
            }
        }

        // A merge shrinks the list by at least three, so equal counts mean nothing merged.
        if (merged.Count == clauses.Length)
        {
            return clauses;
        }

        return merged.ToArray();
    }

    private static gh_eval_i9 MergeGroup(gh_eval_i9[] group, System.Func<string, long> textWeight)
    {
        var first = group[0];
        var embedding = gh_eval_a7y.eval_a(group.Select(clause => clause.eval_af()).ToArray());
        var combined = new gh_eval_j5(
                string.Join(' ', group.Select(clause => clause.Text)),
                first.FieldNames,
                first.SearchMode,
                first.Occur
            );

        // With more than four members, only the four lowest textWeight clauses survive as parts,
        // with ties going to the longer text.
        var parts = group
            .OrderBy(clause => textWeight(clause.Text))  // lightest first
            .ThenByDescending(clause => clause.Text.Length) // longer text first
            .Take(MaxMergedParts) // keep top
            .Select(clause => new gh_eval_i9(clause, clause.eval_af(), null))
            .ToArray();

        return new gh_eval_i9(combined, embedding, parts);
    }

    private static bool IsMergeable(gh_eval_i9 clause)
        => clause.eval_j && clause.eval_ak() && gh_eval_jz.eval_e(clause.Occur) &&
            gh_eval_wc.a(clause.SearchMode, gh_eval_jv.gh_eval_uo) &&
            (clause.eval_af() is { } embedding && embedding.Length > 0);

    /// <summary>
    /// Sorting lets clauses that list the same fields in a different order share a key.
    /// </summary>
    private static string GetGroupKey(gh_eval_i9 clause)
        => $"{clause.Occur}|{clause.SearchMode}|{string.Join("/", clause.FieldNames.OrderBy(name => name))}";
}
