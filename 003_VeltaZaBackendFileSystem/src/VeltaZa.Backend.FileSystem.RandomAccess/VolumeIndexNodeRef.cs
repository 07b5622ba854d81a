/// <summary>
/// A reference to a node of the volume index by its record (<see cref="VolumeIndexNodeResolver"/> resolves it).
/// </summary>
internal readonly struct VolumeIndexNodeRef
{
    public readonly MainBlockRecord a;

    public VolumeIndexNodeRef(MainBlockRecord node)
    {
        a = node;
    }
}
