namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// What a read of a volume index (<see cref="VolumeIndexReadScope"/>) covers: the range of record numbers (all when unset).
/// </summary>
internal class VolumeIndexReadOptions
{
    private RecordNumberRange _range;

    public RecordNumberRange GetRange() => _range;

    public void SetRange(RecordNumberRange range) => _range = range;
}
