#nullable enable

using System.Runtime.InteropServices;

/// <summary>
/// Header of a line entry: the lengths (in chars) of its leading text, its line and its compact (space-free) form,
/// which follow the header in that order.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
struct LineEntryHeader
{
    public static readonly unsafe uint eval_b = (uint)sizeof(LineEntryHeader);

    public uint eval_a;

    public int eval_d;

    public int ayu;

    public int ayv;

    public LineEntryHeader(uint id, ushort primary, ushort secondary, ushort compact)
    {
        eval_a = id;
        eval_d = primary;
        ayu = secondary;
        ayv = compact;
    }

    /// <summary>Size in bytes of the leading text.</summary>
    public uint eval_g() => (uint)eval_d * sizeof(char);

    /// <summary>Size in bytes of the line.</summary>
    public uint eval_f() => (uint)ayu * sizeof(char);

    /// <summary>Size in bytes of the entry: the header and its three texts.</summary>
    public unsafe uint eval_h() => (uint)(sizeof(LineEntryHeader) + (eval_d + ayu + ayv) * sizeof(char));
}
