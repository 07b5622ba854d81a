namespace VeltaZa.Backend.FileSystem.Implementations.Ntfs;

/// <summary>
/// One in-use base record of the master file table as read from the volume: its index, its parent folder's index, the
/// size of its unnamed data stream and pointers to its $STANDARD_INFORMATION and $FILE_NAME attributes (valid only while
/// the reader hands the record on).
/// </summary>
internal readonly unsafe struct RawFileRecord
{
    public readonly uint NodeIndex;
    public readonly uint ParentNodeIndex;
    public readonly ulong Size;
    public readonly RecordAttributes Attributes;
    public readonly StandardInformation* StandardInfo;
    public readonly FileNameAttribute* FileName;

    public RawFileRecord(uint nodeIndex, uint parentNodeIndex, ulong size, RecordAttributes attributes,
        StandardInformation* standardInfo, FileNameAttribute* fileName)
    {
        NodeIndex = nodeIndex;
        ParentNodeIndex = parentNodeIndex;
        Size = size;
        Attributes = attributes;
        StandardInfo = standardInfo;
        FileName = fileName;
    }

    /// <summary>The record's long (Win32) file name.</summary>
    public ReadOnlySpan<char> Name => new(&FileName->Name, FileName->NameLength);
}
