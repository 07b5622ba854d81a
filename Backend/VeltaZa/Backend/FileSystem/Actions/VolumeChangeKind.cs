namespace VeltaZa.Backend.FileSystem.Actions;

/// <summary>
/// What happened to a volume (<see cref="VolumeChanged"/>): <c>Updated</c> only takes over the new status of a known
/// volume; the others add the volume to the state when it is not known yet.
/// </summary>
internal enum VolumeChangeKind
{
    Updated,
    Added,
    Mounted,
    Ready
}
