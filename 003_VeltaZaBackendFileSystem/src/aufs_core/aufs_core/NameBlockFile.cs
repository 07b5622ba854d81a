#nullable enable

using System;
using System.IO;
using Microsoft.Win32.SafeHandles;
using System.IO.Enumeration;
using System.Runtime.CompilerServices;

class NameBlockFile : MappedBlockFile
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public unsafe string eval_d(scoped in MainBlockRecord entry) =>
            new((char*)(eval_j + entry.eval_j), 0, (int)entry.eval_i);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public unsafe Span<char> eval_c(scoped in MainBlockRecord entry) =>
        new Span<char>((void*)(eval_j + entry.eval_j), (int)entry.eval_i);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public unsafe char* eval_a(scoped in MainBlockRecord entry) =>
        (char*)(eval_j + entry.eval_j);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public unsafe char* eval_a(scoped in MainBlockRecord* entry) =>
       (char*)(eval_j + entry->eval_j);

    public NameBlockFile(FileInfo info, string library) : base(info, library) { }
    public NameBlockFile(string path, string library, long capacity) : base(path, library, capacity) { }
}
