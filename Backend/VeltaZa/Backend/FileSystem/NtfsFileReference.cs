using System.Runtime.InteropServices;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The NTFS file reference of a change record (NtfsChangeRecord): the record's number in the master file table and its
/// parent folder's.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal readonly struct NtfsFileReference
{
    public readonly ulong FileReference;

    public readonly ulong ParentFileReference;

    public NtfsFileReference(ulong reference, ulong parentReference)
    {
        FileReference = reference;
        ParentFileReference = parentReference;
    }
}
