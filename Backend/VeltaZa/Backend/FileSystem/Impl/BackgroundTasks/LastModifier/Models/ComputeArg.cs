using VeltaZa.Backend.FileSystem.Entities;

namespace VeltaZa.Backend.FileSystem.Impl.BackgroundTasks.LastModifier.Models;

/// <summary>
/// The input of the last-modifier task: the volume's new index version.
/// </summary>
class ComputeArg
{
    public NtfsDatabaseState Volume { get; set; }
}
