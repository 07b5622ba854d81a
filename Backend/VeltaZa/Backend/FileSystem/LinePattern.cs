namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The pattern a line of the volume index is matched with (<see cref="LineMatchQuery"/>): its text.
/// </summary>
internal sealed class LinePattern
{
    public LinePattern(string text)
    {
        Text = text;
    }

    public string Text { get; }

    /// <summary>The pattern's length.</summary>
    public int Length => Text.Length;
}
