/*
 * Holds a snapshot of one volume's identity, status and space figures, as filled by
 * VolumeHelper.GetVolumeInfo. The live DriveInfo is kept alongside it but excluded from both JSON
 * serializers.
 */
using System;
using System.IO;

namespace VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource;

[System.Diagnostics.DebuggerDisplay("Name={Name},DriveFormat={DriveFormat}")]
internal class VolumeInfo
{
	private DriveInfo drive;

	public string Name { get; set; }

	public VolumeStatus Status { get; set; }

	public Exception StatusException { get; set; }

	public string Id { get; set; }

	public string DriveFormat { get; set; }

	public string VolumeLabel { get; set; }

	public int? FileSystemCount { get; set; }

	public long TotalFreeSpace { get; set; }

	public long TotalSize { get; set; }

	public long AvailableFreeSpace { get; set; }

	public DriveType DriveType { get; set; }

	/// <summary>
	/// Casts the DriveType value directly, so each DriveType maps to the VolumeType with the same
	/// numeric value.
	/// </summary>
	public VolumeType? VolumeType => (VolumeType?)DriveType;

	[System.Text.Json.Serialization.JsonIgnore]
	[Newtonsoft.Json.JsonIgnore]
	public DriveInfo Drive
	{
		get
		{
			return drive;
		}
		set
		{
			drive = value;
		}
	}

	public bool IsReady()
	{
		// True only when the snapshot was Valid, a DriveInfo is attached, and that drive still
		// reports ready at call time.
		if (Status != VolumeStatus.Valid)
		{
			return false;
		}
		if (Drive == null)
		{
			return false;
		}
		return Drive.IsReady;
	}
}
