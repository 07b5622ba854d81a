using VeltaZa.Backend.Search.Contracts.Models;

/// <summary>
/// How a clause of a parsed query joins the others (ClauseJoinOperator): a must (a, the default), a should or a not.
/// </summary>
internal sealed class ClauseJoinOperator
{
    public static readonly ClauseJoinOperator Must = new(SearchOccurrence.Must);
    public static readonly ClauseJoinOperator Should = new(SearchOccurrence.Should);
    public static readonly ClauseJoinOperator Not = new(SearchOccurrence.Not);

    private ClauseJoinOperator(SearchOccurrence occur)
    {
        Occur = occur;
    }

    public SearchOccurrence Occur { get; }

    public override string ToString()
    {
        return Occur switch { SearchOccurrence.Should => "OR", SearchOccurrence.Not => "NOT", _ => "AND" };
    }
}
