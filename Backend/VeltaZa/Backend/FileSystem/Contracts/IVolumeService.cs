using System.IO;
using VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource;

namespace VeltaZa.Backend.FileSystem.Contracts;

/// <summary>
/// The volumes (drives, mount points) the file system knows: the volume of a path, the NTFS volumes.
/// </summary>
internal interface IVolumeService
{
    VolumeInfo? FindVolume(DirectoryInfo A_0);

    VolumeInfo? FindVolume(string? A_0);

    VolumeInfo[] GetNtfsVolumes();
}
