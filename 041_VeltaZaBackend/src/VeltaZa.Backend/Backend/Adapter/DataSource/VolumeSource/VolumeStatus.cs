namespace VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource;

/// <summary>
/// Whether a volume could be read: <see cref="VolumeInfo.IsReady"/> needs <c>Valid</c>.
/// </summary>
internal enum VolumeStatus
{
	Valid,
	Invalid
}
