/*
 * Static helpers for volume paths and volume metadata. They classify paths through FilePathHelper
 * and turn drive names into '#'-separated ids. They also build child paths with platform-specific
 * separators, open Windows volume device handles, and copy a DriveInfo into a VolumeInfo snapshot.
 * The elevation check runs once, and its result is cached in a static field that every caller
 * shares.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Logging;
using gh;

namespace VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource;

internal static class VolumeHelper
{
	public const string SimulatedDriveFormat = "Simulated";

	public static readonly Regex DrivePathRegex = FilePathHelper.DriveRootRegex;

	/// <summary>
	/// Evaluated once when the type initializes; IsNetworkVolume and IsWindowsPlatform both read
	/// it.
	/// </summary>
	public static readonly bool IsWindows = RuntimeInformation.IsOSPlatform(OSPlatform.Windows);

	/// <summary>
	/// Null until the first IsElevated call, after which it holds that probe's result for the life
	/// of the process.
	/// </summary>
	private static bool? capabilitySupported;

	public static bool IsSpecialPath(string path)
	{
		return FilePathHelper.IsDriveRooted(path);
	}

	public static bool IsRootedVolumePath(string path)
	{
		return FilePathHelper.IsVolumeRoot(path);
	}

	public static bool IsVirtualVolumePath(string path)
	{
		return FilePathHelper.IsNetworkPath(path);
	}

	public static bool IsSimulated(this VolumeInfo drive)
	{
		return drive.DriveFormat == "Simulated";
	}

	public static bool IsVirtual(this VolumeInfo drive)
	{
		// A simulated volume counts as virtual whatever its name; for any other volume, the name
		// alone decides.
		if (!drive.IsSimulated())
		{
			return IsVirtualVolumePath(drive.Name);
		}
		return true;
	}

	public static IntPtr OpenVolumeHandle(string drive)
	{
		// Trailing backslashes and colons are trimmed first, so "C", "C:" and "C:\" all open the
		// same device; the handle is returned open and is not closed here.
		IntPtr intPtr = VolumeNativeMethods.CreateFile($"\\\\.\\{drive.TrimEnd('\\', ':')}:", 2147483648u, 3u, IntPtr.Zero, 3u, 0u, IntPtr.Zero);
		// CreateFile signals failure with -1, and the Win32 error is read straight away, before
		// any other call can replace it.
		if (intPtr.ToInt32() == -1)
		{
			throw new IOException("Drive returned invalid root handle", new Win32Exception(Marshal.GetLastWin32Error()));
		}
		return intPtr;
	}

	/// <summary>The device path of a volume (\\.\C: for C:\), as <see cref="OpenVolumeHandle(string)"/> opens it.</summary>
	public static string GetVolumeDevicePath(string drive)
	{
		return $"\\\\.\\{drive.TrimEnd('\\', ':')}:";
	}

	public static bool IsWindowsPlatform()
	{
		return IsWindows;
	}

	public static bool IsElevated()
	{
		if (!capabilitySupported.HasValue)
		{
			// The first call probes and stores the result; later calls return the stored value
			// without probing again.
			bool result = DetectCapability();
			capabilitySupported = result;
			return result;
		}
		return capabilitySupported.GetValueOrDefault();
	}

	private static bool DetectCapability()
	{
		try
		{
			return ElevationDetector.IsElevated();
		}
		catch (Exception)
		{
			// Any failure during the probe is reported as not elevated.
			return false;
		}
	}

	public static bool IsNtfs(DriveInfo drive)
	{
		// A null format is treated as empty, and upper-casing lets "ntfs" match as well.
		return (drive.DriveFormat ?? "").ToUpper() == "NTFS";
	}

	public static int GetChildNameOffset(string folderPath, RuntimePlatform bufferRecycler = null)
	{
		RuntimePlatform recycler = bufferRecycler ?? RuntimePlatform.GetCurrent();
		// On Windows, "C:\data" (7 chars) gives 8, leaving room for a separator; a path ending in
		// '/', or any path on Unix, gives its plain length, so "/home" gives 5.
		return folderPath.Length + ((!recycler.IsUnix() && !folderPath.EndsWith('/')) ? 1 : 0);
	}

	public static string CombinePath(string basePath, string name, RuntimePlatform bufferRecycler = null)
	{
		RuntimePlatform recycler = bufferRecycler ?? RuntimePlatform.GetCurrent();
		return BuildPath(GetChildNameOffset(basePath, recycler), name, recycler);
	}

	public static string BuildPath(int extraSpaceCount, string name, RuntimePlatform bufferRecycler)
	{
		// The buffer comes from CreatePathBuffer with the given extra count; on Unix, any
		// backslashes in the result become forward slashes.
		string text = new string(StringSpanExtensions.CreatePathBuffer(name, extraSpaceCount));
		if (bufferRecycler.IsUnix())
		{
			return text.Replace("\\", "/");
		}
		return text;
	}

	public static string GetDriveId(VolumeInfo drive)
	{
		return NormalizeDriveName(drive.Name);
	}

	public static string GetDriveId(string drive)
	{
		return NormalizeDriveName(drive);
	}

	/// <summary>Whether a volume id is that of a network share: its \\server\share root as <see cref="NormalizeDriveName"/> writes it (server#share), on Windows.</summary>
	public static bool IsNetworkVolume(string volumeId)
	{
		// Exactly two non-empty parts are required, so "server#share#sub" and "#share" both fail.
		return IsWindows && volumeId != null && volumeId.Split('#') is { Length: 2 } names && names[0].Length > 0 && names[1].Length > 0;
	}

	public static string NormalizeDriveName(string name)
	{
		if (name == null)
		{
			throw new ArgumentNullException("name");
		}
		// "C:\" trims to "C:" and then to "C"; "\\server\share\" becomes "server\share" and then
		// "server#share".
		return name.Trim('/', '\\').Trim(':').Replace('/', '#')
			.Replace('\\', '#');
	}

	public static VolumeInfo GetVolumeInfo(DirectoryInfo directory, IDiagnostics logger)
	{
		// Uses the directory's root name, so any folder on a volume yields that volume's info.
		return GetVolumeInfo(new DriveInfo(directory.Root.Name), logger);
	}

	public static VolumeInfo GetVolumeInfo(DriveInfo drive, IDiagnostics logger)
	{
		string s = GetDriveId(drive.Name);
		// Name, Id and Drive are set before the try, so they are present even when reading the
		// drive fails.
		VolumeInfo volumeInfo = new VolumeInfo
		{
			Drive = drive,
			Name = drive.Name,
			Id = s
		};
		try
		{
			volumeInfo.DriveType = drive.DriveType;
			// A drive that is not ready keeps the default Status and leaves format, label and
			// sizes unset.
			if (drive.IsReady)
			{
				volumeInfo.DriveFormat = drive.DriveFormat;
				volumeInfo.VolumeLabel = drive.VolumeLabel;
				volumeInfo.AvailableFreeSpace = drive.AvailableFreeSpace;
				volumeInfo.TotalFreeSpace = drive.TotalFreeSpace;
				volumeInfo.TotalSize = drive.TotalSize;
				volumeInfo.Status = VolumeStatus.Valid;
			}
		}
		catch (Exception ex)
		{
			// Any exception from DriveType or from the ready drive's properties marks the snapshot
			// Invalid and keeps the exception; a null logger skips the warning.
			volumeInfo.Status = VolumeStatus.Invalid;
			volumeInfo.StatusException = ex;
			((ILogger)logger)?.LogWarning($"Error get volume DriveFormat: {ex.Message}", ex);
		}
		return volumeInfo;
	}
}
