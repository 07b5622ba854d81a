/// <summary>
/// A folder move (<c>gh_eval_ayg</c>): the rows under <see cref="gh_eval_axr.Directory"/> (the folder's former path) go
/// to the target folder (<see cref="eval_a"/>).
/// </summary>
internal class gh_eval_axp : gh_eval_axr
{
    private readonly string _target;

    public gh_eval_axp(string from, string to)
        : base(from)
    {
        _target = to;
    }

    /// <summary>The target folder.</summary>
    public string eval_a() => _target;
}
