namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The pattern a line of the volume index is matched with (<see cref="gh_eval_a2g"/>): its text.
/// </summary>
internal sealed class gh_eval_iq
{
    public gh_eval_iq(string text)
    {
        eval_a = text;
    }

    public string eval_a { get; }

    /// <summary>The pattern's length.</summary>
    public int d => eval_a.Length;
}
