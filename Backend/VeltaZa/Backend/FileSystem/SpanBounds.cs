namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// A pair of offsets.
/// </summary>
internal readonly struct SpanBounds {
    public readonly int Start;
    public readonly int End;

    /// <summary>
    /// Values are fixed at construction, and Start is not checked against End.
    /// </summary>
    public SpanBounds(int start, int end) {
        Start = start;
        End = end;
    }
}
