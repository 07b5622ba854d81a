#nullable enable

using System.Runtime.InteropServices;
using VeltaZa.Backend.FileSystem.Implementations.Ntfs;

/// <summary>
/// A record of the volume index's main file: the MFT record number, its parent's, the attributes, where its name
/// stands in the name file (byte offset, length in chars), its depth under the root, its times and its size.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
struct MainBlockRecord
{
    public uint NodeIndex;

    public uint ParentNodeIndex;

    public RecordAttributes Attributes;

    public int NameLength;

    public long NameOffset;

    public byte Depth;

    public NtfsRecordTimes Times;

    public ulong Size;
}
