#nullable enable

/// <summary>
/// A bucket of a line file (<see cref="gh_eval_azf"/>): the number of line entries a node has and the byte offset of its
/// first, the others following it.
/// </summary>
readonly struct gh_eval_ay4
{
    public readonly int a;

    public readonly uint eval_b;

    public gh_eval_ay4(int count, uint offset)
    {
        a = count;
        eval_b = offset;
    }
}
