using System.Runtime.InteropServices;

namespace VeltaZa.Backend.FileSystem.Implementations.Ntfs;

/// <summary>
/// Packed reference made of a kind tag and an index.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal readonly struct NodeLink
{
    /// <summary>
    /// Pack = 1 puts Index directly after Kind with no padding, so the struct is 5 bytes instead of
    /// 8.
    /// </summary>
    public readonly byte Kind;
    public readonly uint Index;

    public NodeLink(byte kind, uint index)
    {
        Kind = kind;
        Index = index;
    }
}
