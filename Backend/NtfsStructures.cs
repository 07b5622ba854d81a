/*
 * Describes NTFS on-disk and volume structures as byte-packed structs, so raw sector and record
 * buffers can be read by overlaying them, alongside an interface for the volume geometry a reader
 * needs. Pack = 1 removes padding, so each field offset is the sum of the sizes before it. The
 * enums give the record signature and the attribute type codes used by AttributeHeader and
 * AttributeListEntry.
 */
using System.Runtime.InteropServices;

/// <summary>
/// The first eight members repeat NtfsBootSector fields; BytesPerCluster, BytesPerMftRecord and
/// MftOffset have no field there, so each implementer supplies them.
/// </summary>
internal interface IVolumeGeometry
{
    ushort BytesPerSector { get; }

    byte SectorsPerCluster { get; }

    ulong TotalSectors { get; }

    ulong MftStartLcn { get; }

    ulong MftMirrorStartLcn { get; }

    uint ClustersPerMftRecord { get; }

    uint ClustersPerIndexBlock { get; }

    ulong BytesPerCluster { get; }

    ulong BytesPerMftRecord { get; }

    ulong MftOffset { get; }
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal unsafe struct NtfsBootSector
{
    private fixed byte _jump[3];
    public ulong OemId;
    public ushort BytesPerSector;
    public byte SectorsPerCluster;
    /// <summary>
    /// The 3 jump bytes plus OemId (8), BytesPerSector (2), SectorsPerCluster (1) and these 26
    /// reserved bytes place TotalSectors at offset 40, MftStartLcn at 48, MftMirrorStartLcn at 56,
    /// ClustersPerMftRecord at 64 and ClustersPerIndexBlock at 68.
    /// </summary>
    private fixed byte _reserved[26];
    public ulong TotalSectors;
    public ulong MftStartLcn;
    public ulong MftMirrorStartLcn;
    public uint ClustersPerMftRecord;
    public uint ClustersPerIndexBlock;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal struct NtfsVolumeData
{
    public ulong VolumeSerialNumber;
    public ulong NumberSectors;
    public ulong TotalClusters;
    public ulong FreeClusters;
    public ulong TotalReserved;
    public uint BytesPerSector;
    public uint BytesPerCluster;
    public uint BytesPerFileRecordSegment;
    public uint ClustersPerFileRecordSegment;
    public ulong MftValidDataLength;
    public ulong MftStartLcn;
    public ulong MftMirrorStartLcn;
    public ulong MftZoneStart;
    public ulong MftZoneEnd;
}

internal enum RecordSignature : uint
{
    File = 0x454C4946u,
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal struct RecordHeader
{
    public RecordSignature Magic;
    public ushort UpdateSequenceOffset;
    public ushort UpdateSequenceSize;
    /// <summary>
    /// The 4-byte signature, two ushorts and this ulong make the header 16 bytes.
    /// </summary>
    public ulong LogSequenceNumber;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal struct FileReference
{
    /// <summary>
    /// The struct is 8 bytes in all: a 32-bit low part, a 16-bit high part and a 16-bit sequence
    /// number.
    /// </summary>
    public uint SegmentNumberLow;
    public ushort SegmentNumberHigh;
    public ushort SequenceNumber;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal struct FileRecordHeader
{
    public RecordHeader Header;
    /// <summary>
    /// Follows the 16-byte header at offset 16; with the 8-byte BaseFileRecord at 32,
    /// MftRecordNumber lands at 44 and the struct totals 50 bytes.
    /// </summary>
    public ushort SequenceNumber;
    public ushort HardLinkCount;
    public ushort FirstAttributeOffset;
    public ushort Flags;
    public uint UsedSize;
    public uint AllocatedSize;
    public FileReference BaseFileRecord;
    public ushort NextAttributeId;
    public ushort Alignment;
    public uint MftRecordNumber;
    public ushort UpdateSequenceNumber;
}

internal enum AttributeType : uint
{
    None = 0x00u,
    StandardInformation = 0x10u,
    AttributeList = 0x20u,
    FileName = 0x30u,
    ObjectId = 0x40u,
    SecurityDescriptor = 0x50u,
    VolumeName = 0x60u,
    VolumeInformation = 0x70u,
    Data = 0x80u,
    IndexRoot = 0x90u,
    IndexAllocation = 0xA0u,
    Bitmap = 0xB0u,
    ReparsePoint = 0xC0u,
    EaInformation = 0xD0u,
    Ea = 0xE0u,
    PropertySet = 0xF0u,
    LoggedUtilityStream = 0x100u,
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal struct AttributeHeader
{
    /// <summary>
    /// Common 16-byte header: 4 + 4 + 1 + 1 + 2 + 2 + 2.
    /// </summary>
    public AttributeType Type;
    public uint Length;
    public byte NonResident;
    public byte NameLength;
    public ushort NameOffset;
    public ushort Flags;
    public ushort AttributeId;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal unsafe struct AttributeListEntry
{
    public AttributeType Type;
    public ushort RecordLength;
    public byte NameLength;
    public byte NameOffset;
    public ulong LowestVcn;
    public FileReference BaseRecord;
    public ushort AttributeId;
    public fixed ushort Alignment[3];
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal struct FileNameAttribute
{
    public FileReference ParentDirectory;
    public ulong CreationTime;
    public ulong ChangeTime;
    public ulong LastWriteTime;
    public ulong LastAccessTime;
    public ulong AllocatedSize;
    public ulong DataSize;
    public uint FileAttributes;
    public uint ReparseTag;
    public byte NameLength;
    public byte NameType;
    /// <summary>
    /// A single char at offset 74 (8 + 4×8 + 2×8 + 4 + 4 + 1 + 1), so the struct holds one
    /// character and a longer name extends past its size.
    /// </summary>
    public char Name;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal struct StandardInformation
{
    public ulong CreationTime;
    public ulong ChangeTime;
    public ulong LastWriteTime;
    public ulong LastAccessTime;
    public uint FileAttributes;
    public uint MaximumVersions;
    public uint VersionNumber;
    public uint ClassId;
    public uint OwnerId;
    public uint SecurityId;
    public ulong QuotaCharged;
    public ulong UpdateSequenceNumber;

    /// <summary>
    /// this() zeroes every field first, so ChangeTime and the fields after LastAccessTime stay 0.
    /// </summary>
    public StandardInformation(ulong creationTime, ulong modificationTime, ulong accessTime) : this()
    {
        CreationTime = creationTime;
        LastWriteTime = modificationTime;
        LastAccessTime = accessTime;
    }

    /// <summary>
    /// Read-only aliases of LastWriteTime and LastAccessTime that match the constructor's parameter
    /// names.
    /// </summary>
    public readonly ulong ModificationTime => LastWriteTime;

    public readonly ulong AccessTime => LastAccessTime;
}
