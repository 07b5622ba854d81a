/*
 * Pairs a volume file handle and raw pointer with a drive name set internally.
 */
#nullable enable

using System;
using Microsoft.Win32.SafeHandles;
using System.Buffers;

class VolumeMonitor
{
    public SafeFileHandle Handle;
    public IntPtr HandlePointer;

    public string GetDriveName() => stored;
    internal void SetDriveName(string value) => stored = value;

    string? stored;
}
