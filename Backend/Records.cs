/*
 * Describes a packed bitmap header. Its fixed size is read once and added to sizes derived from
 * its dimensions to give a total file size.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
[DebuggerDisplay("Index = {Index}, Length = {TrimedLength}")]
internal readonly struct BitMapHeader {
    public const bool DeleteExisting = false;
    public static readonly uint BitMapHeaderTypeSize;
    internal readonly byte BitsPerPixel;
    internal readonly ushort Width;
    internal readonly ushort Height;
    internal readonly ushort Pitch;

    /// <summary>
    /// Height and Pitch stay zero, so only DataSize adds to BitMapFileSize beyond the header.
    /// </summary>
    public BitMapHeader(byte bitsPerPixel, ushort width) {
        Height = 0;
        Pitch = 0;
        BitsPerPixel = bitsPerPixel;
        Width = width;
    }

    public BitMapHeader(byte bitsPerPixel, ushort width, ushort height, ushort pitch) {
        BitsPerPixel = bitsPerPixel;
        Width = width;
        Height = height;
        Pitch = pitch;
    }

    /// <summary>
    /// For example, width 10, height 3 and pitch 4 give 7 + 20 + 6 + 8 = 41, since Pack = 1 leaves
    /// the four fields at 7 bytes.
    /// </summary>
    public uint BitMapFileSize
        => BitMapHeaderTypeSize + DataSize + ColorTableSize + ExtraFieldSize;

    public uint DataSize {
        get => Width * 2u;
    }

    public uint ColorTableSize {
        get => Height * 2u;
    }

    public uint ExtraFieldSize {
        get => Pitch * 2u;
    }

    /// <summary>
    /// sizeof follows the Pack = 1 layout, so no padding is counted in the header size.
    /// </summary>
    static unsafe BitMapHeader() {
        BitMapHeaderTypeSize = (uint)sizeof(BitMapHeader);
    }
}
