namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// A term of a query filter: its kind and its text.
/// </summary>
internal readonly struct gh_eval_lo
{
    public readonly int Kind;

    public readonly string Text;

    public gh_eval_lo(int kind, string text)
    {
        Kind = kind;
        Text = text;
    }
}
