/*
 * Gathers the layout values that the NodeRecord constructors otherwise take as separate arguments.
 * One-byte packing places the fields back to back with no padding. The constructor sets each of
 * the three reserved bytes to zero.
 */
using System.Runtime.InteropServices;

namespace VeltaZa.Backend.FileSystem.Implementations.Ntfs;

/// <summary>
/// Packed set of the layout values that accompany a <see cref="NodeRecord"/>.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal readonly struct NodeRecordArgs
{
    public readonly byte Category;
    public readonly byte Reserved1;
    public readonly int NameStart;
    public readonly int NameCount;
    public readonly byte Depth;
    public readonly int ExtensionStart;
    public readonly byte Reserved2;
    public readonly byte Reserved3;

    public NodeRecordArgs(in byte category, in int nameStart, in int nameCount, in byte depth, in int reserved,
        in int extensionStart)
    {
        Reserved1 = 0;
        Reserved2 = 0;
        Reserved3 = 0;
        Category = category;
        NameStart = nameStart;
        NameCount = nameCount;
        Depth = depth;
        ExtensionStart = extensionStart;
    }
}
