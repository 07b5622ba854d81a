using VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource;

namespace VeltaZa.Backend.FileSystem.Ntfs;

/// <summary>One indexed volume: its name (its root, e.g. <c>C:\</c>) and the volume.</summary>
internal record NtfsVolumeState(VolumeInfo Item)
{
    public string Name => Item.Name;
}
