/*
 * Reads and writes headers stored at byte offsets inside a memory-mapped block file, working
 * directly through BasePointer. An entry is a header followed at once by its UTF-16 characters, so
 * a write lays out both in one contiguous span starting at the given offset.
 */
namespace Azi2_Backend_v2_ExternalDependencies;

using System;
using System.IO;
using System.Runtime.CompilerServices;

internal unsafe class MetaBlockFile : MappedBlockFile
{
    public static readonly uint HeaderSize = (uint)sizeof(MetaBlockHeader);

    public MetaBlockFile(FileInfo file, string path) : base(file, path)
    {
    }

    public MetaBlockFile(string filename, string path, uint headerSize) : base(filename, path, headerSize)
    {
    }

    /// <summary>
    /// Succeeds only when the file exists; otherwise rst stays null and false is returned.
    /// </summary>
    public static bool TryOpen(FileInfo file, string path, out MetaBlockFile rst)
    {
        rst = null;
        if (!file.Exists) return false;
        rst = new MetaBlockFile(file, path);
        return true;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public MetaBlockHeader* GetHeaderPointer(in long meta_block_addr)
    {
        // Returns a pointer into the mapping itself, so writes through it change the file's
        // contents.
        return (MetaBlockHeader*)(BasePointer + meta_block_addr);
    }

    public MetaBlockHeader* eval_c(in long meta_block_addr) => GetHeaderPointer(in meta_block_addr);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public MetaBlockHeader ReadHeader(in long meta_block_addr)
    {
        int size = (int)HeaderSize;
        MetaBlockHeader rst = new();
        // Copies the header bytes into a local struct, so the returned value no longer tracks the
        // mapping.
        Buffer.MemoryCopy(BasePointer + meta_block_addr, &rst, size, size);
        return rst;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void WriteEntry(in uint headerOffset, ref MetaBlockHeader head, char* start)
    {
        ThrowIfDisposed();
        uint headSize = MetaBlockHeader.HeaderSize;
        byte* dest = BasePointer + headerOffset;
        // Pinning head gives MemoryCopy a fixed address even when the struct lives on the heap.
        fixed (MetaBlockHeader* headPtr = &head)
        {
            Buffer.MemoryCopy(headPtr, dest, headSize, headSize);
        }
        // Each char is two bytes, so a Length of 5 copies 10 bytes right after the header.
        int length = head.Length * 2;
        Buffer.MemoryCopy(start, dest + headSize, length, length);
    }
}
