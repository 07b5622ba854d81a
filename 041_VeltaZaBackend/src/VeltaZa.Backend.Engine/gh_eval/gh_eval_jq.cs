/// <summary>
/// How a clause of a parsed query joins the others (gh_eval_jq): a must (a, the default), a should or a not.
/// </summary>
internal sealed class gh_eval_jq
{
    public static readonly gh_eval_jq a = new(gh_eval_j8.Must);
    public static readonly gh_eval_jq Should = new(gh_eval_j8.Should);
    public static readonly gh_eval_jq Not = new(gh_eval_j8.Not);

    private gh_eval_jq(gh_eval_j8 occur)
    {
        Occur = occur;
    }

    public gh_eval_j8 Occur { get; }

    public override string ToString()
    {
        return Occur switch { gh_eval_j8.Should => "OR", gh_eval_j8.Not => "NOT", _ => "AND" };
    }
}
