
namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// A file-name search of a volume index (<see cref="gh_eval_a2f"/>): the text the names hold and the page asked for.
/// </summary>
internal class gh_eval_aut
{
    public gh_eval_aut(string text, Priravio.Collections.Pagination.Pagination pagination)
    {
        eval_a = text;
        eval_b = pagination;
    }

    public string eval_a { get; }

    public Priravio.Collections.Pagination.Pagination eval_b { get; }

    /// <summary>The directory filters the hits pass (the query service's, <see cref="gh_eval_aq8"/>); none: all pass.</summary>
    public gh_eval_axv? eval_c { get; init; }
}
