/*
 * Carries one volume together with the kind of change recorded for it.
 */
namespace VeltaZa.Backend.FileSystem.Actions;

internal class VolumeChanged
{
    public Volume Volume { get; set; }

    public VolumeChangeKind Change { get; set; }
}
