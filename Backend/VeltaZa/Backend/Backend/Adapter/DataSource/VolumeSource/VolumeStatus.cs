namespace VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource;

/// <summary>
/// Whether a volume could be read: <see cref="VolumeInfo.IsReady"/> needs <c>Valid</c>; <c>Offline</c>: a source's volume that
/// is not mounted now (FileSystemSourceStateLoader).
/// </summary>
internal enum VolumeStatus
{
	Valid,
	Invalid,
	Offline
}
