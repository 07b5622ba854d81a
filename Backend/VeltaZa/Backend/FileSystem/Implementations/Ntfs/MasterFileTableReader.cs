using System.Runtime.InteropServices;

namespace VeltaZa.Backend.FileSystem.Implementations.Ntfs;

/// <summary>
/// Reads the master file table of an NTFS volume through a stream over the volume (on Windows the volume device
/// \\.\C: opened with administrator rights; elsewhere an image of a volume): the boot sector gives the geometry and the
/// place of $MFT, whose unnamed data runs give the records; each in-use base record is handed on as a
/// <see cref="RawFileRecord"/>. Disposing it closes the stream.
/// </summary>
internal sealed unsafe class MasterFileTableReader : IDisposable
{
    private const ulong NtfsOemId = 0x202020205346544EUL; // "NTFS    "
    private const int FixupStride = 512;
    private const ushort InUse = 0x1;
    private const ushort IsDirectory = 0x2;
    private const byte DosNameSpace = 2;
    private const int ChunkRecords = 1024;

    private readonly Stream _volume;
    private readonly uint _recordSize;
    private readonly List<(long Offset, long Length)> _extents = new();

    public delegate void RecordHandler(in RawFileRecord record);

    public MasterFileTableReader(Stream volume)
    {
        _volume = volume;
        var bootSector = new byte[512];
        ReadAt(0, bootSector);
        var boot = MemoryMarshal.Read<NtfsBootSector>(bootSector);
        if (boot.OemId != NtfsOemId) throw new InvalidDataException("Not an NTFS volume");

        var clusterSize = (ulong)boot.BytesPerSector * boot.SectorsPerCluster;
        var clustersPerRecord = (sbyte)(byte)boot.ClustersPerMftRecord;
        _recordSize = clustersPerRecord > 0 ? (uint)(clustersPerRecord * (long)clusterSize) : 1u << -clustersPerRecord;

        var first = new byte[_recordSize];
        ReadAt((long)(boot.MftStartLcn * clusterSize), first);
        fixed (byte* record = first)
        {
            if (!ApplyFixups(record)) throw new InvalidDataException("$MFT record is damaged");
            var data = FindAttribute(record, AttributeType.Data);
            if (data == null || data->NonResident == 0) throw new InvalidDataException("$MFT has no non-resident data");
            RecordCount = (uint)(*(ulong*)((byte*)data + 0x30) / _recordSize);
            ReadRuns((byte*)data + *(ushort*)((byte*)data + 0x20), (byte*)data + data->Length, clusterSize);
        }
    }

    /// <summary>Number of records the master file table holds (in use or not).</summary>
    public uint RecordCount { get; }

    public void Dispose() => _volume.Dispose();

    public void Read(RecordHandler handler)
    {
        var buffer = new byte[ChunkRecords * _recordSize];
        uint index = 0;
        foreach (var (offset, length) in _extents)
        {
            for (long done = 0; done < length && index < RecordCount; )
            {
                var count = (int)Math.Min(Math.Min(ChunkRecords, (length - done) / _recordSize), RecordCount - index);
                if (count <= 0) break;
                var span = buffer.AsSpan(0, count * (int)_recordSize);
                ReadAt(offset + done, span);
                fixed (byte* chunk = buffer)
                {
                    for (var i = 0; i < count; i++, index++)
                    {
                        HandOn(chunk + i * _recordSize, index, handler);
                    }
                }

                done += count * _recordSize;
            }
        }
    }

    private void HandOn(byte* record, uint index, RecordHandler handler)
    {
        var header = (FileRecordHeader*)record;
        if (header->Header.Magic != RecordSignature.File || (header->Flags & InUse) == 0) return;
        if (header->BaseFileRecord.SegmentNumberLow != 0 || header->BaseFileRecord.SegmentNumberHigh != 0) return;
        if (!ApplyFixups(record)) return;

        StandardInformation* standardInfo = null;
        FileNameAttribute* fileName = null;
        ulong size = 0;
        var end = record + Math.Min(header->UsedSize, _recordSize);
        for (var attribute = (AttributeHeader*)(record + header->FirstAttributeOffset);
             (byte*)attribute + sizeof(AttributeHeader) <= end && attribute->Type != (AttributeType)uint.MaxValue && attribute->Length > 0;
             attribute = (AttributeHeader*)((byte*)attribute + attribute->Length))
        {
            var content = (byte*)attribute + *(ushort*)((byte*)attribute + 0x14);
            switch (attribute->Type)
            {
                case AttributeType.StandardInformation when attribute->NonResident == 0:
                    standardInfo = (StandardInformation*)content;
                    break;
                case AttributeType.FileName when attribute->NonResident == 0:
                    if (fileName == null || fileName->NameType == DosNameSpace) fileName = (FileNameAttribute*)content;
                    break;
                case AttributeType.Data when attribute->NameLength == 0:
                    size = attribute->NonResident == 0 ? *(uint*)((byte*)attribute + 0x10) : *(ulong*)((byte*)attribute + 0x30);
                    break;
            }
        }

        if (standardInfo == null || fileName == null) return;

        var attributes = (RecordAttributes)(standardInfo->FileAttributes & 0x7FFF);
        if ((header->Flags & IsDirectory) != 0) attributes |= RecordAttributes.Directory;
        var raw = new RawFileRecord(index, fileName->ParentDirectory.SegmentNumberLow, size, attributes, standardInfo, fileName);
        handler(in raw);
    }

    private bool ApplyFixups(byte* record)
    {
        var header = (RecordHeader*)record;
        if (header->Magic != RecordSignature.File) return false;
        var sequence = (ushort*)(record + header->UpdateSequenceOffset);
        for (var i = 1; i < header->UpdateSequenceSize && i * FixupStride <= _recordSize; i++)
        {
            var last = (ushort*)(record + i * FixupStride - 2);
            if (*last != sequence[0]) return false;
            *last = sequence[i];
        }

        return true;
    }

    private AttributeHeader* FindAttribute(byte* record, AttributeType type)
    {
        var header = (FileRecordHeader*)record;
        var end = record + Math.Min(header->UsedSize, _recordSize);
        for (var attribute = (AttributeHeader*)(record + header->FirstAttributeOffset);
             (byte*)attribute + sizeof(AttributeHeader) <= end && attribute->Type != (AttributeType)uint.MaxValue && attribute->Length > 0;
             attribute = (AttributeHeader*)((byte*)attribute + attribute->Length))
        {
            if (attribute->Type == type && attribute->NameLength == 0) return attribute;
        }

        return null;
    }

    private void ReadRuns(byte* run, byte* end, ulong clusterSize)
    {
        long cluster = 0;
        while (run < end && *run != 0)
        {
            int lengthSize = *run & 0xF, offsetSize = *run >> 4;
            long length = 0, offset = 0;
            for (var i = 0; i < lengthSize; i++) length |= (long)run[1 + i] << (8 * i);
            for (var i = 0; i < offsetSize; i++) offset |= (long)run[1 + lengthSize + i] << (8 * i);
            if (offsetSize > 0 && (run[lengthSize + offsetSize] & 0x80) != 0) offset |= -1L << (8 * offsetSize);
            run += 1 + lengthSize + offsetSize;
            if (offsetSize == 0) continue;
            cluster += offset;
            _extents.Add((cluster * (long)clusterSize, length * (long)clusterSize));
        }
    }

    private void ReadAt(long offset, Span<byte> buffer)
    {
        _volume.Position = offset;
        _volume.ReadExactly(buffer);
    }
}
