namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// A range of MFT record numbers of a volume index, first to last.
/// </summary>
internal readonly struct RecordNumberRange
{
    public readonly int a;

    public readonly int b;

    public RecordNumberRange(int first, int last)
    {
        a = first;
        b = last;
    }
}
