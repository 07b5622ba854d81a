using VeltaZa.Backend.FileSystem.Entities;

namespace VeltaZa.Backend.FileSystem.Impl.BackgroundTasks.LastModifier.Models;

/// <summary>
/// A volume's last state (LastModifierVolumeState to the volume index): the version of its NTFS index (tz_NtfsDatabaseInfo row).
/// </summary>
class LastModifierVolumeState
{
    public NtfsDatabaseState Volume { get; set; }

    public NtfsDatabaseState eval_a
    {
        get => Volume;
        set => Volume = value;
    }
}
