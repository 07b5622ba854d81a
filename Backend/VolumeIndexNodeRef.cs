/// <summary>
/// A reference to a node of the volume index by its record (<see cref="VolumeIndexNodeResolver"/> resolves it).
/// </summary>
internal readonly struct VolumeIndexNodeRef
{
    public readonly MainBlockRecord Record;

    public VolumeIndexNodeRef(MainBlockRecord node)
    {
        Record = node;
    }
}
