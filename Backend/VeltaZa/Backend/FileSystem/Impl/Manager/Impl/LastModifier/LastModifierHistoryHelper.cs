using VeltaZa.Backend.FileSystem.Entities;

namespace VeltaZa.Backend.FileSystem.Impl.Manager.Impl.LastModifier;

/// <summary>
/// The history row (tz_NtfsDatabaseInfo) of a volume's index version.
/// </summary>
static class LastModifierHistoryHelper
{
    public static NtfsDatabaseInfo Create(NtfsDatabaseState volume) => new()
    {
        Id = volume.Id, VolumeName = volume.VolumeName, Date = volume.Date,
        EntryCount = volume.EntryCount, FileCount = volume.FileCount, DirectoryCount = volume.DirectoryCount
    };
}
