/*
 * Reads line entries from a memory-mapped block file. Each entry is a LineEntryHeader at a byte
 * offset from the mapping's base pointer, and its text comes from the base class's GetText. The
 * ILineSource members read headers in place through a pointer, while cai copies one out by value.
 */
#nullable enable

using System;
using System.IO;
using Microsoft.Win32.SafeHandles;
using System.IO.Enumeration;
using System.Runtime.CompilerServices;

class LineBlockFile: MappedBlockFile, ILineSource
{
    public static readonly uint ayy;

    public LineBlockFile(FileInfo info, string library) : base(info, library) { }
    public LineBlockFile(string path, string library, uint capacity): base(path, library, capacity) { }

    /// <summary>
    /// Returns false and leaves result null when the file is missing; otherwise it maps the file
    /// through the base constructor.
    /// </summary>
    public static bool TryOpen(FileInfo info, string lib, out LineBlockFile? result)
    {

        result = null;

        if (!info.Exists)
            return false;

        result = new(info, lib);
        return true;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public unsafe LineEntryHeader* GetEntry(scoped in long offset)
    {
        void* address = BasePointer + offset;
        LineEntryHeader* entry = (LineEntryHeader*)address;
        return entry;
    }

    /// <summary>
    /// Copies ayy bytes, the header's size fixed once by the static constructor, from the mapping
    /// into a local struct. The returned value no longer points into mapped memory.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public unsafe LineEntryHeader cai(scoped in long offset)
    {
        uint size = ayy;
        LineEntryHeader result = default;
        void* x_ptr = Unsafe.AsPointer(ref result);
        long src_offset = offset;
        Buffer.MemoryCopy(BasePointer + src_offset, x_ptr, size, size);

        return result;
    }



    static unsafe LineBlockFile()
    {
        ayy = (uint)sizeof(LineEntryHeader);
    }

    unsafe LineEntryHeader* ILineSource.eval_b(in long position)
        => GetEntry(in position);

    ReadOnlySpan<char> ILineSource.eval_b(in uint content, in int variant)
                => base.GetText(in content, in variant);
}
