#nullable enable

using System;
using System.IO;
using Microsoft.Win32.SafeHandles;
using System.IO.Enumeration;
using System.Runtime.CompilerServices;

class gh_eval_azj : gh_eval_azl
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public unsafe string eval_d(scoped in gh_eval_ay5 entry) =>
            new((char*)(eval_j + entry.eval_j), 0, (int)entry.eval_i);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public unsafe Span<char> eval_c(scoped in gh_eval_ay5 entry) =>
        new Span<char>((void*)(eval_j + entry.eval_j), (int)entry.eval_i);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public unsafe char* eval_a(scoped in gh_eval_ay5 entry) =>
        (char*)(eval_j + entry.eval_j);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public unsafe char* eval_a(scoped in gh_eval_ay5* entry) =>
       (char*)(eval_j + entry->eval_j);

    public gh_eval_azj(FileInfo info, string library) : base(info, library) { }
    public gh_eval_azj(string path, string library, long capacity) : base(path, library, capacity) { }
}
