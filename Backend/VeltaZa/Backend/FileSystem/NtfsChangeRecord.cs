/*
 * Fixed-layout record of one NTFS change: file reference, attribute flags, size and three
 * timestamps. It is built from a file-system entry, and a null entry gives zero size, flags and
 * times.
 */
using System.Runtime.InteropServices;
using VeltaZa.Backend.FileSystem.Implementations.Ntfs;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// Sequential with Pack = 1, so fields sit back to back with no padding.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
internal struct NtfsChangeRecord
{
    public const byte
        eval_a = 255;

    public readonly NtfsFileReference
        eval_b;

    public readonly RecordAttributes
        eval_c;

    public readonly long Size;

    public readonly NtfsRecordTimes
        eval_e;

    public NtfsChangeRecord(NtfsFileReference reference, EntityFileSystem entry)
    {
        Size = ((entry != null) ? entry.Size : 0L);
        eval_b = reference;
        // Directories get the Directory flag, and every other file type gets the value 128.
        eval_c = ((entry == null) ? 0 : ((entry.FileType == FileEntryType.Directory) ? RecordAttributes.Directory : ((RecordAttributes)128)));
        // Times are converted with ToFileTime and passed in the order created, last write, last
        // access.
        eval_e = new NtfsRecordTimes((ulong)((entry != null) ? entry.CreatedAtUtc.ToFileTime() : 0L), (ulong)((entry != null) ? entry.LastWriteAtUtc.ToFileTime() : 0L), (ulong)((entry != null) ? entry.LastAccessAtUtc.ToFileTime() : 0L));
    }
}
