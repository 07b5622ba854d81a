/// <summary>
/// A child list request (<c>gh_eval_a0o</c>): the folder's path and the page asked for.
/// </summary>
internal class gh_eval_a0u
{
    public string eval_l { get; set; }

    public PageRequest PageRequest { get; set; } = new PageRequest();
}
