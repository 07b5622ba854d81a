using System;
using System.Runtime.InteropServices;

/// <summary>Win32 calls of the volume helper (VolumeHelper.OpenVolumeHandle): a volume opened for reading (Windows only).</summary>
internal static class VolumeNativeMethods
{
	[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
	public static extern IntPtr CreateFile(string fileName, uint desiredAccess, uint shareMode, IntPtr securityAttributes, uint creationDisposition, uint flagsAndAttributes, IntPtr templateFile);
}
