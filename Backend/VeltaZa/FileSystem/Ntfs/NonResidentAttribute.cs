/*
 * Byte-exact (Pack = 1) layout of an NTFS non-resident attribute: the common header, the VCN
 * range, the data-run offset, the compression unit and padding, then the four size fields.
 */
using System.Runtime.InteropServices;

namespace VeltaZa.FileSystem.Ntfs;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
unsafe struct NonResidentAttribute
{
	public AttributeHeader Header;
	public ulong           StartingVcn;
	public ulong           LastVcn;
	public ushort          DataRunOffset;
	public byte            CompressionUnit;
	public fixed byte      Padding[5];
	public ulong           AllocatedSize;
	public ulong           DataSize;
	public ulong           InitializedSize;
	public ulong           CompressedSize;
}
