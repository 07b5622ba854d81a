namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// Settings of the NTFS volume index (the volume provider <c>VolumeProvider</c> hands them to each volume's index).
/// </summary>
internal class NtfsIndexSettings
{
}
