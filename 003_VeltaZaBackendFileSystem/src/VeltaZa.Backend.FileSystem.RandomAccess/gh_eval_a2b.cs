/// <summary>
/// A reference to a node of the volume index by its record (<see cref="gh_eval_a13"/> resolves it).
/// </summary>
internal readonly struct gh_eval_a2b
{
    public readonly gh_eval_ay5 a;

    public gh_eval_a2b(gh_eval_ay5 node)
    {
        a = node;
    }
}
