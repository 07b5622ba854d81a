#nullable enable

using System;
using System.IO;
using Microsoft.Win32.SafeHandles;
using System.IO.Enumeration;
using System.Runtime.CompilerServices;

class gh_eval_azh: gh_eval_azl, gh_eval_azf
{
    public static readonly uint ayy;

    public gh_eval_azh(FileInfo info, string library) : base(info, library) { }
    public gh_eval_azh(string path, string library, uint capacity): base(path, library, capacity) { }

    public static bool eval_a(FileInfo info, string lib, out gh_eval_azh? result)
    {

        result = null;

        if (!info.Exists)
            return false;

        result = new(info, lib);
        return true;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public unsafe gh_eval_aze* eval_c(scoped in long offset)
    {
        void* address = ((byte*)eval_j) + offset;
        gh_eval_aze* entry = (gh_eval_aze*)address;
        return entry;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public unsafe gh_eval_aze cai(scoped in long offset)
    {
        uint size = ayy;
        gh_eval_aze result = default;
        void* x_ptr = Unsafe.AsPointer(ref result);
        long src_offset = offset;
        Buffer.MemoryCopy((byte*)eval_j + src_offset, x_ptr, size, size);

        return result;
    }



    static unsafe gh_eval_azh()
    {
        ayy = (uint)sizeof(gh_eval_aze);
    }

    unsafe gh_eval_aze* gh_eval_azf.eval_b(in long position)
        => eval_c(in position);

    ReadOnlySpan<char> gh_eval_azf.eval_b(in uint content, in int variant)
                => base.eval_a(in content, in variant);
}
