using VeltaZa.Backend.Search.Contracts.Models;

/// <summary>
/// How a clause of a parsed query joins the others (gh_eval_jq): a must (a, the default), a should or a not.
/// </summary>
internal sealed class gh_eval_jq
{
    public static readonly gh_eval_jq a = new(SearchOccurrence.Must);
    public static readonly gh_eval_jq Should = new(SearchOccurrence.Should);
    public static readonly gh_eval_jq Not = new(SearchOccurrence.Not);

    private gh_eval_jq(SearchOccurrence occur)
    {
        Occur = occur;
    }

    public SearchOccurrence Occur { get; }

    public override string ToString()
    {
        return Occur switch { SearchOccurrence.Should => "OR", SearchOccurrence.Not => "NOT", _ => "AND" };
    }
}
