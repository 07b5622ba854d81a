#nullable enable

/// <summary>
/// A bucket of a line file (<see cref="ILineSource"/>): the number of line entries a node has and the byte offset of its
/// first, the others following it.
/// </summary>
readonly struct LineBucket
{
    public readonly int Count;

    public readonly uint Offset;

    public LineBucket(int count, uint offset)
    {
        Count = count;
        Offset = offset;
    }
}
