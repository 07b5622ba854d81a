/*
 * Pairs file-search clauses with an optional path hierarchy query in a stack-only value.
 */
using Lucene.Net.QueryParsers.Classic;

internal ref struct gh_eval_a14
{
    public readonly FileSearchClauses Clauses;

    public readonly PathHierarchyQuery eval_b;

    /// <summary>
    /// Omitting A_1 leaves eval_b null.
    /// </summary>
    public gh_eval_a14(FileSearchClauses A_0, PathHierarchyQuery A_1 = null)
    {
        Clauses = A_0;
        eval_b = A_1;
    }
}
