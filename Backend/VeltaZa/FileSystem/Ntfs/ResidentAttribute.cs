/*
 * Packed layout of an NTFS resident attribute: the common header, the value length and offset,
 * then the flags.
 */
using System.Runtime.InteropServices;

namespace VeltaZa.FileSystem.Ntfs;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
struct ResidentAttribute
{
	public AttributeHeader Header;
	public uint            ValueLength;
	public ushort          ValueOffset;
	public ushort          Flags;
}
