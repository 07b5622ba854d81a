namespace VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource;

/// <summary>
/// Kind of a volume, cast from <see cref="System.IO.DriveType"/> (same values).
/// </summary>
internal enum VolumeType
{
	Unknown = 0,
	NoRootDirectory = 1,
	Removable = 2,
	Fixed = 3,
	Network = 4,
	CDRom = 5,
	Ram = 6
}
