namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// What a read of a volume index (<see cref="VolumeIndexReadScope"/>) covers: the range of record numbers (all when unset).
/// </summary>
internal class VolumeIndexReadOptions
{
    private RecordNumberRange _range;

    public RecordNumberRange eval_b() => _range;

    public void eval_b(RecordNumberRange range) => _range = range;
}
