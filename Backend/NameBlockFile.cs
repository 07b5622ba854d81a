/*
 * Reads names stored as UTF-16 chars in a memory-mapped block file. A MainBlockRecord locates each
 * name by NameOffset, a byte offset from the mapping base, and NameLength, a count of chars.
 * GetName copies those chars into a new string, while the span and pointer forms read mapped
 * memory in place.
 */
#nullable enable

using System;
using System.IO;
using Microsoft.Win32.SafeHandles;
using System.IO.Enumeration;
using System.Runtime.CompilerServices;

class NameBlockFile : MappedBlockFile
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public unsafe string GetName(scoped in MainBlockRecord entry) =>
            new((char*)(BasePointer + entry.NameOffset), 0, entry.NameLength);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public unsafe Span<char> GetNameSpan(scoped in MainBlockRecord entry) =>
        new Span<char>(BasePointer + entry.NameOffset, entry.NameLength);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public unsafe char* GetNamePointer(scoped in MainBlockRecord entry) =>
        (char*)(BasePointer + entry.NameOffset);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public unsafe char* GetNamePointer(scoped in MainBlockRecord* entry) =>
       (char*)(BasePointer + entry->NameOffset);

    public NameBlockFile(FileInfo info, string library) : base(info, library) { }
    public NameBlockFile(string path, string library, long capacity) : base(path, library, capacity) { }
}
