#nullable enable

using System.Runtime.InteropServices;

/// <summary>
/// Header of a line entry: the lengths (in chars) of its leading text, its line and its compact (space-free) form,
/// which follow the header in that order.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
struct LineEntryHeader
{
    public static readonly unsafe uint HeaderSize = (uint)sizeof(LineEntryHeader);

    public uint Id;

    public int PrimaryLength;

    public int ayu;

    public int ayv;

    public LineEntryHeader(uint id, ushort primary, ushort secondary, ushort compact)
    {
        Id = id;
        PrimaryLength = primary;
        ayu = secondary;
        ayv = compact;
    }

    /// <summary>Size in bytes of the leading text.</summary>
    public uint GetPrimarySize() => (uint)PrimaryLength * sizeof(char);

    /// <summary>Size in bytes of the line.</summary>
    public uint GetSecondarySize() => (uint)ayu * sizeof(char);

    /// <summary>Size in bytes of the entry: the header and its three texts.</summary>
    public unsafe uint GetEntrySize() => (uint)(sizeof(LineEntryHeader) + (PrimaryLength + ayu + ayv) * sizeof(char));
}
