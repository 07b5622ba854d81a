namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// A range of MFT record numbers of a volume index, first to last.
/// </summary>
internal readonly struct gh_eval_a2e
{
    public readonly int a;

    public readonly int b;

    public gh_eval_a2e(int first, int last)
    {
        a = first;
        b = last;
    }
}
