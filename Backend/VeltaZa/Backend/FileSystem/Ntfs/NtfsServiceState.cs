namespace VeltaZa.Backend.FileSystem.Ntfs;

internal record NtfsServiceState(NtfsVolumeState[] Volumes);
