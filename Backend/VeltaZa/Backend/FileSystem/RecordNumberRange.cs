namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// A range of MFT record numbers of a volume index, first to last.
/// </summary>
internal readonly struct RecordNumberRange
{
    public readonly int First;

    public readonly int Last;

    public RecordNumberRange(int first, int last)
    {
        First = first;
        Last = last;
    }
}
