#nullable enable

using System.Runtime.InteropServices;

/// <summary>
/// Header of a meta block entry (<c>MetaBlockFile</c>): the length in chars of the text that follows it.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
struct MetaBlockHeader
{
    public static readonly unsafe uint HeaderSize = (uint)sizeof(MetaBlockHeader);

    public uint Id;

    public int Length;

    /// <summary>Size in bytes of the entry: the header and its text.</summary>
    public uint GetEntrySize() => HeaderSize + (uint)Length * sizeof(char);
}
