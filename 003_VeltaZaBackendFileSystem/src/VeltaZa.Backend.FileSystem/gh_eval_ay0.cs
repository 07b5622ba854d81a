using System.Runtime.InteropServices;
using VeltaZa.Backend.FileSystem.Implementations.Ntfs;

namespace VeltaZa.Backend.FileSystem;

[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
internal struct gh_eval_ay0
{
    public const byte
        eval_a = 255;

    public readonly gh_eval_ay2
        eval_b;

    public readonly RecordAttributes
        eval_c;

    public readonly long d;

    public readonly gh_eval_ah
        eval_e;

    public gh_eval_ay0(gh_eval_ay2 reference, gh_eval_awk entry)
    {
        d = ((entry != null) ? entry.Size : 0L);
        eval_b = reference;
        eval_c = ((entry == null) ? 0 : ((entry.FileType == FileEntryType.Directory) ? RecordAttributes.Directory : ((RecordAttributes)128)));
        eval_e = new gh_eval_ah((ulong)((entry != null) ? entry.CreatedAtUtc.ToFileTime() : 0L), (ulong)((entry != null) ? entry.LastWriteAtUtc.ToFileTime() : 0L), (ulong)((entry != null) ? entry.LastAccessAtUtc.ToFileTime() : 0L));
    }
}
